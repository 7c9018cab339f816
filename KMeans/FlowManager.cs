/*
 * Runs an interactive k-means demo: it spawns data points and centroids inside a square, then
 * repeatedly assigns each point to its nearest centroid and moves the centroids, pausing between
 * stages according to the speed mode held by InputListener. A staged coroutine with pauses and a
 * continuous coroutine carry the algorithm, and StartAlgorithm keeps only one of them running; a
 * third coroutine feeds centroid positions and colors to the Voronoi shader every frame. The
 * Points and Barycenters lists are the shared state, and each coroutine generates a list only when
 * it is empty, so emptying them forces a fresh run. The manager registers itself as
 * IFlowManagerService in Awake, which points look up when they start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELSALIA;
using TELSALIA.Camera.API;
using TELSALIA.Events;
using TELSALIA.Service;
using TELSALIA.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;
using Coroutine = TELSALIA.Utils.Coroutine_G;

namespace KMeans
{
    public class FlowManager : Project_G, IFlowManagerService
    {
        //
        // Fields
        //

        [field: SerializeField] private float m_centroidMovePrecision = 0.1f;
        
        /// <summary>
        /// Source of the speed mode, point and centroid counts, the freeze toggle and the on-screen
        /// prompts.
        /// </summary>
        [SerializeField] private InputListener m_inputListener = default;
        
        [Header("Points")]
        
        [FormerlySerializedAs("m_pointsRoot")]
        [SerializeField] private Transform m_dataRoot = default;
        
        [FormerlySerializedAs("m_pointTemplate")]
        [SerializeField] private Point m_dataTemplate = default;

        [Header("Barycenter")]
        
        [SerializeField] private Transform m_barycentersRoot = default;
        
        [SerializeField] private Barycenter m_barycenterTemplate = default;
        
        [Space]

        [SerializeField, Tooltip("Bound max on X")] private int m_boundX = 10;

        /// <summary>
        /// Same half-extent, used for each point's Z coordinate.
        /// </summary>
        [SerializeField, Tooltip("Bound max on Y")] private int m_boundZ = 10;

        [Space]

        [SerializeField] private MeshRenderer m_meshRenderer = default;

        /// <summary>
        /// One color per centroid, indexed by creation order, so it must hold at least as many
        /// entries as centroids generated.
        /// </summary>
        [SerializeField] private Color[] m_colors = default;
        
        //
        // Properties
        //

        public List<Type> Dependencies { get; } = new List<Type>();

        protected override Project Project => Project.K_MEANS;

        private List<Point> Points { get; } = new List<Point>();

        private List<Barycenter> Barycenters { get; } = new List<Barycenter>();

        public bool CanDataMove => m_inputListener.CanMove;

        public bool CanBarycenterMove { get; set; } = false;

        public float CentroidMovePrecision => m_centroidMovePrecision;

        private Coroutine_G AlgorithmCoroutine { get; set; } = default;

        private Coroutine_G AlgorithmContinuousCoroutine { get; set; } = default;

        private Coroutine_G UpdateShaderCoroutine { get; set; } = default;

        private Action PauseNextStepListener { get; set; } = default;

        //
        // Methods
        //

        protected override void Awake()
        {
            base.Awake();
            
            // The coroutine wrappers are built once and reused, so later code only starts and
            // stops them. The shader coroutine starts here and runs until destroy, whether or not
            // a project is loaded.
            this.AlgorithmCoroutine = new Coroutine_G(this.AlgorithmAsync);
            this.AlgorithmContinuousCoroutine = new Coroutine_G(this.AlgorithmContinuousAsync);
            this.UpdateShaderCoroutine = new Coroutine_G(this.UpdateShaderAsync);
            this.UpdateShaderCoroutine.StartCoroutine();
            
            Services_G.Add<IFlowManagerService>(this);
        }

        protected override void OnDestroy()
        {
            Services_G.Remove<IFlowManagerService>(this);
            
            this.UpdateShaderCoroutine.Dispose();
            
            this.AlgorithmContinuousCoroutine.Dispose();
            
            this.AlgorithmCoroutine.Dispose();

            // Drops the listener of a pause that was stopped before it could unregister itself.
            Singleton_G<EventSystem_G<NextStep_Evt>>.Instance.UnregisterListener(this.PauseNextStepListener, true);
            
            base.OnDestroy();
        }

        protected override void LoadProject()
        {
            base.LoadProject();
            
            // Places the static camera 32 units up and 32 back, tilted 52 degrees down on X, over
            // the generation square around the origin.
            API_Camera.Camera.SetCameraPosition(new Vector3(0, 32, -32), "CAMERA_STATIC");
            API_Camera.Camera.SetCameraRotation(Quaternion.Euler(52, 0, 0), "CAMERA_STATIC");
            API_Camera.Camera.ShowCamera("CAMERA_STATIC");
        }

        protected override void LoadProjectAfterExplanation()
        {
            base.LoadProjectAfterExplanation();

            // The cursor is freed so points can be dragged with the mouse; UnloadProject locks it
            // again.
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            
            // Restart and speed events are fired by InputListener key handlers; UnloadProject
            // removes both listeners.
            Singleton_G<EventSystem_G<RestartAlgorithm_Evt>>.Instance.RegisterListener(this.RestartAlgorithm_Rcv);
            Singleton_G<EventSystem_G<AlgorithmSpeedUpdated_Evt>>.Instance.RegisterListener(this.AlgorithmSpeedUpdated_Rcv);
            
            this.m_inputListener.EnableInputs();
            // Starts the staged coroutine whatever the selected speed; under CONTINUOUS its pauses
            // return without waiting.
            this.AlgorithmCoroutine.StartCoroutine();
        }

        protected override void UnloadProject()
        {
            base.UnloadProject();
            
            this.AlgorithmCoroutine.StopCoroutine();
            this.m_inputListener.DisableInputs();
            
            Singleton_G<EventSystem_G<AlgorithmSpeedUpdated_Evt>>.Instance.UnregisterListener(this.AlgorithmSpeedUpdated_Rcv, true);
            Singleton_G<EventSystem_G<RestartAlgorithm_Evt>>.Instance.UnregisterListener(this.RestartAlgorithm_Rcv, false);

            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

        /// <summary>
        /// A speed change only swaps coroutines when it crosses between CONTINUOUS and the two
        /// paused modes.
        /// </summary>
        private void AlgorithmSpeedUpdated_Rcv()
        {
            this.StartAlgorithm();
        }
        
        private void RestartAlgorithm_Rcv()
        {
            // Both coroutines stop before Clear so neither touches the destroyed objects; the
            // emptied lists then make the restarted coroutine regenerate points and centroids.
            this.AlgorithmContinuousCoroutine.StopCoroutine();
            this.AlgorithmCoroutine.StopCoroutine();
            this.Clear();
            
            this.StartAlgorithm();
        }

        private void StartAlgorithm()
        {
            var speed = this.m_inputListener.AlgorithmSpeed;
            // WAIT_FOR_CLICK and STEP_BY_STEP share the staged coroutine because Pause reads the
            // speed every frame. The IsRunning checks leave a running coroutine alone when
            // switching between those two. Example: going from CONTINUOUS to STEP_BY_STEP stops
            // the continuous loop and each centroid's move coroutine, then resumes staging with
            // the existing points.
            if ((speed == AlgorithmSpeed.WAIT_FOR_CLICK || speed == AlgorithmSpeed.STEP_BY_STEP) && this.AlgorithmCoroutine.IsRunning == false)
            {
                this.AlgorithmContinuousCoroutine.StopCoroutine();
                this.Barycenters.ForEach(_x => _x.StopMoveCoroutine());
                this.AlgorithmCoroutine.StartCoroutine();
            }
            else if (speed == AlgorithmSpeed.CONTINUOUS && this.AlgorithmContinuousCoroutine.IsRunning == false)
            {
                this.AlgorithmCoroutine.StopCoroutine();
                this.AlgorithmContinuousCoroutine.StartCoroutine();
            }
        }
        
        private IEnumerator AlgorithmAsync()
        {
            // firstLoop selects the first-time assignment prompt. It is set when either list was
            // generated in this run and cleared after the first full iteration.
            var firstLoop = false;
            if (this.Points.Count == 0)
            {
                this.m_inputListener.UpdateStep(AlgorithmStep.GENERATE_DATA);
                yield return this.Pause();
                
                this.GeneratePoints();
                firstLoop = true;
            }

            if (Barycenters.Count == 0)
            {
                this.m_inputListener.UpdateStep(AlgorithmStep.GENERATE_BARYCENTERS);
                yield return this.Pause();
                
                this.GenerateBarycenter();
                firstLoop = true;
            }

            // Each iteration assigns the points, then stops at END_OF_ALGORITHM if none changed,
            // or else moves the centroids and repeats. After the END_OF_ALGORITHM pause it loops
            // back to assignment, so points dragged or unfrozen in the meantime are reassigned.
            while (true)
            {
                var barycenterDataChanged = false;
                this.m_inputListener.UpdateStep(firstLoop ? AlgorithmStep.AFFECT_DATA_TO_BARYCENTERS_FIRST_TIME : AlgorithmStep.AFFECT_DATA_TO_BARYCENTERS);
                yield return this.Pause();
                
                // The callback fires only if at least one point switched centroid in this pass.
                this.UpdateData(() => 
                {
                    barycenterDataChanged = true; 
                }); 
                
                if (barycenterDataChanged == false)
                {
                    this.m_inputListener.UpdateStep(AlgorithmStep.END_OF_ALGORITHM);
                    yield return this.Pause();
                    
                    continue;
                }

                this.m_inputListener.UpdateStep(AlgorithmStep.MOVE_BARYCENTERS);
                yield return this.Pause();

                this.m_inputListener.ClearText();
                
                // If the speed reads CONTINUOUS here, this pass moves no centroid; in continuous
                // mode they are moved from AlgorithmContinuousAsync instead.
                if (this.m_inputListener.AlgorithmSpeed != AlgorithmSpeed.CONTINUOUS)
                {
                    foreach (var barycenter in Barycenters)
                    {
                        barycenter.StartMoveCoroutine();
                    }
                    // Waits until no centroid reports IsMoving, so the next assignment never runs
                    // against centroids still in transit.
                    yield return new WaitWhile(() => Barycenters.Exists(_x => _x.IsMoving));
                }

                // Ensures at least one frame passes between iterations of the assignment and move
                // cycle.
                yield return null;

                firstLoop = false;
            }
        }

        /// <summary>
        /// Generates whatever is missing with no pauses or prompts and starts each centroid's
        /// permanent movement once. It then reassigns every point every frame, so no change
        /// callback is needed.
        /// </summary>
        private IEnumerator AlgorithmContinuousAsync()
        {
            if (this.Points.Count == 0)
            {
                this.GeneratePoints();
            }

            if (this.Barycenters.Count == 0)
            {
                this.GenerateBarycenter();
            }

            this.Barycenters.ForEach(_x => _x.StartMovePermanentCoroutine());
            while (true)
            {
                this.UpdateData(null);
                yield return null;
            }
        }
        
        /// <summary>
        /// Destroys the GameObjects of all points and centroids and empties both lists. Unity
        /// defers Destroy to the end of the frame, so the lists are empty at once while the objects
        /// disappear later.
        /// </summary>
        private void Clear()
        {
            Debug.Log("KMeansAlgorithm > Clear >> Begin");
            foreach (var point in this.Points)
            {
                Destroy(point.gameObject);
            }
            this.Points.Clear();

            foreach (var baryCenter in this.Barycenters)
            {
                Destroy(baryCenter.gameObject);
            }
            this.Barycenters.Clear();
            
            Debug.Log("KMeansAlgorithm > Clear >> End");
        }
        
        private void GeneratePoints()
        {
            Debug.Log("KMeansAlgorithm > GenerateCloud >> Begin");
            
            // Each point lands on integer X and Z coordinates within the bounds, with Y fixed at
            // 0, and is parented under m_dataRoot.
            for (var i = 0; i < this.m_inputListener.DataNumber; i++)
            {
                var position = new Vector3(Random.Range(-m_boundX, m_boundX), 0, Random.Range(-m_boundZ, m_boundZ));
                var point = Instantiate(m_dataTemplate, position, Quaternion.identity, m_dataRoot);
                Points.Add(point);
            }

            Debug.Log("KMeansAlgorithm > GenerateCloud >> End");
        }

        private void GenerateBarycenter()
        {
            Debug.Log("KMeansAlgorithm > GenerateBarycenter >> Begin");
            
            var indexes = new HashSet<int>();
            // Clamped to the data count so the distinct-index loop below can finish. Example: 10
            // centroids and 4 points give 4 indexes, and 0 points give none.
            var barycenterNumber = Mathf.Min(m_inputListener.BarycenterNumber, this.m_inputListener.DataNumber);
            // The HashSet drops repeated draws, so the loop keeps going until that many distinct
            // indexes are picked. The indexes are drawn against DataNumber, which requires Points
            // to hold that many entries.
            while (indexes.Count != barycenterNumber)
            {
                indexes.Add(Random.Range(0, this.m_inputListener.DataNumber));
            }
                
            foreach (var index in indexes)
            {
                // Each centroid starts on a randomly chosen point's position. Its name suffix and
                // its color slot both come from the number of centroids already in the list.
                var barycenter = Instantiate(m_barycenterTemplate, Points[index].transform.position, Quaternion.identity, m_barycentersRoot);
                barycenter.name += $"_{Barycenters.Count}";
                barycenter.Color = m_colors[Barycenters.Count];
                Barycenters.Add(barycenter);
            }
            
            Debug.Log("KMeansAlgorithm > GenerateBarycenter >> End");
        }

        private IEnumerator UpdateShaderAsync()
        {
            while (true)
            {
                // Rebuilt each frame from the current centroids, with matching indexes so each
                // position pairs with its color; with no centroids both lists are empty. Writing
                // to sharedMaterial affects every renderer that uses that material.
                var positions = new List<Vector3>();
                var colors = new List<Color>();
                foreach (var bary in this.Barycenters)
                {
                    positions.Add(bary.transform.position);
                    colors.Add(bary.Color);
                }
                Voronoi.VoronoiShader.UpdateShader(m_meshRenderer.sharedMaterial, positions, colors);    
                yield return null;
            }

            // ReSharper disable once IteratorNeverReturns
        }

        private void UpdateData(Action _hasChangedAction)
        {
            // GetNearestBarycenter reads the first element, so an empty list has to be skipped.
            if (this.Barycenters.Count == 0)
            {
                return;
            }

            // Counts the points that switched centroid in this pass. Points already on their
            // nearest centroid are skipped, so a pass with no change leaves the count at 0.
            var count = 0;
            foreach (var data in this.Points)
            {
                var newBarycenter = data.GetNearestBarycenter(Barycenters);
                if (data.CurrentBarycenter == newBarycenter)
                {
                    continue;
                }

                ++count;
                if (data.CurrentBarycenter != null)
                {
                    // The old group is left before the new one is joined, so every switch pairs a
                    // RemovePoint with an AddPoint.
                    data.CurrentBarycenter.RemovePoint(data);
                }

                data.CurrentBarycenter = newBarycenter;
                if (data.CurrentBarycenter != null)
                {
                    data.CurrentBarycenter.AddPoint(data);
                }
            }
            
            if(count > 0)
            {
                _hasChangedAction?.Invoke();
            }
        }

        /// <summary>
        /// Waits between stages according to the speed, checked every frame. WAIT_FOR_CLICK waits
        /// for a NextStep event plus one frame, STEP_BY_STEP waits 0.5 seconds of frame time, and
        /// CONTINUOUS returns without waiting. A mode switch during a pause takes effect on the
        /// next frame.
        /// </summary>
        private IEnumerator Pause()
        {
            var next = false;
            void SetNextToTrue() => next = true; 
            
            // The listener is local to this call and unregistered at the end, so a key press
            // before the pause starts is not counted. A pause stopped midway never reaches its
            // end, so its listener is kept here and unregistered by the next pause or at destroy.
            Singleton_G<EventSystem_G<NextStep_Evt>>.Instance.UnregisterListener(this.PauseNextStepListener, true);
            this.PauseNextStepListener = SetNextToTrue;
            Singleton_G<EventSystem_G<NextStep_Evt>>.Instance.RegisterListener(SetNextToTrue);

            var elapsedTime = 0f;
            // elapsedTime grows only in STEP_BY_STEP, so a WAIT_FOR_CLICK pause can last
            // indefinitely. Example: at 60 fps about 30 frames pass before 0.5 is reached.
            while (elapsedTime < 0.5f)
            {
                if (this.m_inputListener.AlgorithmSpeed == AlgorithmSpeed.WAIT_FOR_CLICK)
                {
                    if (next)
                    {
                        yield return null;
                        break; // pas besoin d'attendre 0.5s
                    }

                    yield return null;
                    continue;
                }
                else if (this.m_inputListener.AlgorithmSpeed == AlgorithmSpeed.CONTINUOUS)
                {
                    break;
                }

                yield return null;
                
                elapsedTime += Time.deltaTime;
            }
            
            Singleton_G<EventSystem_G<NextStep_Evt>>.Instance.UnregisterListener(SetNextToTrue, true);
        }
    }
}
