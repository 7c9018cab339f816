/*
 * Moves this object toward the mean position of a set of registered Points using smoothed motion.
 * It has two modes, each run by a Coroutine_G built in Awake. One mode takes the mean once and
 * stops when close enough. The other keeps following the mean every frame. Starting either mode
 * stops the other, and both are stopped when the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELSALIA.Service;
using TELSALIA.Utils;

namespace KMeans
{
    public class Barycenter : MonoBehaviour
    {
        #region Fields
        [SerializeField] private Renderer m_renderer = null;
        [SerializeField] private Transform m_lineRendererHook = null;
        /// <summary>
        /// Used as SmoothDamp's smooth time, so smaller values close the gap to the target faster.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float m_smooth = 0.1f;

        /// <summary>
        /// Carried between SmoothDamp calls by ref and shared by both modes, so switching modes
        /// keeps the current speed.
        /// </summary>
        private Vector3 velocity = Vector3.zero;
        private Color color;
        #endregion

        #region Properties
        public Vector3 LineRendererHook 
        {
            get => m_lineRendererHook.position;
        }

        public Color Color
        {
            get => color;
            set
            {
                color = value;
                m_renderer.material.color = color;
            }
        }

        /// <summary>
        /// A HashSet, so adding the same point twice has no effect and each point counts once in
        /// the mean.
        /// </summary>
        private HashSet<Point> Points { get; } = new HashSet<Point>();
        private Coroutine_G MoveCoroutine { get; set; } = null;
        private Coroutine_G MovePermanentCoroutine { get; set; } = null;
        /// <summary>
        /// Reads both wrappers, so it is only valid after Awake has created them.
        /// </summary>
        public bool IsMoving => MoveCoroutine.IsRunning || MovePermanentCoroutine.IsRunning;
        #endregion

        #region MonoBehavior Methods
        private void Awake()
        {
            MoveCoroutine = new Coroutine_G(MoveAsync);
            MovePermanentCoroutine = new Coroutine_G(MovePermanentAsync);
        }

        private void OnDestroy()
        {
            MoveCoroutine.StopCoroutine();
            MovePermanentCoroutine.StopCoroutine();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Stopping the other mode first keeps two loops from calling SmoothMove on the same
        /// velocity in one frame.
        /// </summary>
        public void StartMoveCoroutine()
        {
            MovePermanentCoroutine.StopCoroutine();
            MoveCoroutine.StartCoroutine();
        }

        public void StartMovePermanentCoroutine()
        {
            MoveCoroutine.StopCoroutine();
            MovePermanentCoroutine.StartCoroutine();
        }

        public void StopMoveCoroutine()
        {
            MoveCoroutine.StopCoroutine();
            MovePermanentCoroutine.StopCoroutine();
        }

        /// <summary>
        /// The target is fixed when the move starts, so points that move later do not change it.
        /// Example: points at (0,0,0) and (2,0,4) give the target (1,0,2).
        /// </summary>
        private IEnumerator MoveAsync()
        {
            Vector3 target = Vector3.zero;

            foreach (var point in Points)
            {
                target += point.transform.position;
            }

            target /= Points.Count;

            var flowManagerService = Services_G.Get<IFlowManagerService>();

            // Keeps moving until the distance to the target is no more than the flow manager's
            // CentroidMovePrecision.
            while (flowManagerService.CentroidMovePrecision < Vector3.Distance(transform.position, target))
            {
                SmoothMove(target);
                yield return null;
            }

            // A move already at its target ends inside StartCoroutine, before its handle is kept;
            // one frame here lets the stop below clear that handle, or IsMoving stays true.
            yield return null;
            MoveCoroutine.StopCoroutine();
        }

        /// <summary>
        /// Takes the mean again every frame, so it tracks moving points. With no points it waits in
        /// place, and it runs until it is stopped.
        /// </summary>
        private IEnumerator MovePermanentAsync()
        {
            while (true)
            {
                if (Points.Count == 0)
                {
                    yield return null;
                    continue;
                }

                Vector3 target = Vector3.zero;
                foreach (var point in Points)
                {
                    target += point.transform.position;
                }

                target /= Points.Count;

                SmoothMove(target);
                yield return null;
            }
        }

        private void SmoothMove(Vector3 _destination)
            => transform.position = Vector3.SmoothDamp(transform.position, _destination, ref velocity, m_smooth);

        /// <summary>
        /// Adding or removing a point takes effect on the next mean computation.
        /// </summary>
        public void AddPoint(Point _point) => Points.Add(_point);
        public void RemovePoint(Point _point) => Points.Remove(_point);
        #endregion
    }
}
