/*
 * Reads keyboard actions for the k-means demo and turns them into state and events: a speed mode
 * stepped up or down, a freeze toggle for data movement, and Next and Restart events fired on the
 * event system. It also owns the on-screen texts, showing the current mode and, in WAIT_FOR_CLICK
 * mode only, a prompt for the step that FlowManager last reported through UpdateStep. FlowManager
 * reads the data and centroid counts from here and enables or disables the action map as the
 * project loads and unloads.
 */
using TELSALIA;
using TELSALIA.Events;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace KMeans
{
    public class InputListener : MonoBehaviour, KmeansInputActions.IKMeansActions
    {
        [SerializeField] private AlgorithmSpeed m_algorithmSpeed = default;

        [SerializeField, Range(0, 400), Tooltip("Number of data")] 
        private int m_dataNumber = 100;

        [SerializeField, Range(0, 20), Tooltip("Number of groups")]
        private int m_barycenterNumber = 10;

        [SerializeField] private TextMeshProUGUI m_modeText = default;
        [SerializeField] private TextMeshProUGUI m_commandText = default;

        public AlgorithmStep CurrentStep { get; private set; } = default;
        /// <summary>
        /// The setter also refreshes the mode label, so every speed change goes through it to keep
        /// the text in step.
        /// </summary>
        public AlgorithmSpeed AlgorithmSpeed
        {
            get => this.m_algorithmSpeed;
            private set
            {
                this.m_algorithmSpeed = value;
                this.m_modeText.text = $"Mode: {this.AlgorithmSpeed.ToString().ToNormalCase()}";
            }
        }
        public int DataNumber => this.m_dataNumber;
        public int BarycenterNumber => this.m_barycenterNumber;
        /// <summary>
        /// Created in Awake and disposed in OnDestroy; its KMeans map stays disabled until
        /// EnableInputs.
        /// </summary>
        private KmeansInputActions KMeansInputActions { get; set; } = default;
        /// <summary>
        /// Toggled by the freeze key and false at start; points read it through
        /// FlowManager.CanDataMove and wander only while it is true.
        /// </summary>
        public bool CanMove { get; set; } = false;

        private void Awake()
        {
            this.KMeansInputActions = new KmeansInputActions();
            this.KMeansInputActions.KMeans.SetCallbacks(this);

            // Assigning the serialized value to itself runs the setter once, so the mode label
            // shows the inspector value from the start.
            this.AlgorithmSpeed = this.m_algorithmSpeed;
        }

        private void OnDestroy()
        {
            this.KMeansInputActions.Dispose();
            this.KMeansInputActions = null;
        }
        
        public void EnableInputs()
        {
            this.KMeansInputActions.KMeans.Enable();
        }

        public void DisableInputs()
        {
            this.KMeansInputActions.KMeans.Disable();
        }

        public void UpdateStep(AlgorithmStep _step)
        {
            this.CurrentStep = _step;
            // Outside WAIT_FOR_CLICK the prompt is blanked because those modes advance without a
            // key press. CurrentStep is still recorded, so switching back later shows the right
            // prompt.
            if (this.AlgorithmSpeed != AlgorithmSpeed.WAIT_FOR_CLICK)
            {
                this.m_commandText.text = string.Empty;
                return;
            }

            this.m_commandText.text = this.CurrentStep switch
            {
                AlgorithmStep.GENERATE_DATA => $"-> Press 'Space' to generate {this.m_dataNumber} data <-",
                AlgorithmStep.GENERATE_BARYCENTERS => $"Population has been set\n-> Press 'Space' to generate {this.m_barycenterNumber} centroids randomly. <-",
                AlgorithmStep.AFFECT_DATA_TO_BARYCENTERS_FIRST_TIME => "Centroids have been set randomly\n-> Press 'Space' to affect each data to the closest centroid. <-",
                AlgorithmStep.AFFECT_DATA_TO_BARYCENTERS => "Centroids moved.\n-> Press 'Space' to affect each data to the closest centroid. <-",
                AlgorithmStep.MOVE_BARYCENTERS => "At least one data has been affected to a new centroid. Repeat the algorithm.\n-> Press 'Space' to move centroids to their barycenter's group <-",
                AlgorithmStep.END_OF_ALGORITHM => "No data has been affected to a new centroid. Algorithm is finished.\n-> Press 'Space' in case you moved data manually or unfroze it<-",
            };
        }

        public void ClearText()
        {
            this.m_commandText.text = string.Empty;
        }

        /// <summary>
        /// Next and Previous clamp at the ends: CONTINUOUS stays CONTINUOUS going up, and
        /// WAIT_FOR_CLICK stays WAIT_FOR_CLICK going down.
        /// </summary>
        private AlgorithmSpeed Next(AlgorithmSpeed _algorithmSpeed)
        {
            return _algorithmSpeed switch
            {
                AlgorithmSpeed.WAIT_FOR_CLICK => AlgorithmSpeed.STEP_BY_STEP,
                AlgorithmSpeed.STEP_BY_STEP => AlgorithmSpeed.CONTINUOUS,
                AlgorithmSpeed.CONTINUOUS => AlgorithmSpeed.CONTINUOUS,
                _ => throw new ShouldNotHappenedException()
            };
        }

        private AlgorithmSpeed Previous(AlgorithmSpeed _algorithmSpeed)
        {
            return _algorithmSpeed switch
            {
                AlgorithmSpeed.WAIT_FOR_CLICK => AlgorithmSpeed.WAIT_FOR_CLICK,
                AlgorithmSpeed.STEP_BY_STEP => AlgorithmSpeed.WAIT_FOR_CLICK,
                AlgorithmSpeed.CONTINUOUS => AlgorithmSpeed.STEP_BY_STEP,
                _ => throw new ShouldNotHappenedException()
            };
        }

        void KmeansInputActions.IKMeansActions.OnModeAlgorithmModifier(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            // Only the started phase counts, so one key press triggers once and not again on
            // performed or canceled.
            if (_context.started == false)
            {
                return;
            }
            
            // The sign of the axis value picks the direction: positive steps up, zero or negative
            // steps down. UpdateStep then redraws the prompt for the new mode, and the event lets
            // FlowManager swap coroutines if needed.
            var y = _context.ReadValue<float>();
            if (0 < y)
            {
                this.AlgorithmSpeed = this.Next(this.AlgorithmSpeed);
                this.UpdateStep(this.CurrentStep);
            }
            else
            {
                this.AlgorithmSpeed = this.Previous(this.AlgorithmSpeed);
                this.UpdateStep(this.CurrentStep);
            }
            EventSystem_G.FireEvent<AlgorithmSpeedUpdated_Evt>(null, true);
        }

        void KmeansInputActions.IKMeansActions.OnRestartAlgorithm(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            if (_context.started == false)
            {
                return;
            }
            
            EventSystem_G.FireEvent<RestartAlgorithm_Evt>(null, true);
        }

        void KmeansInputActions.IKMeansActions.OnNext(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            if (_context.started == false)
            {
                return;
            }
            
            EventSystem_G.FireEvent<NextStep_Evt>(null, true);
        }

        void KmeansInputActions.IKMeansActions.OnFreezeData(UnityEngine.InputSystem.InputAction.CallbackContext _context)
        {
            if (_context.started == false)
            {
                return;
            }

            // Flips the flag on each press.
            this.CanMove = this.CanMove == false;
        }
    }
}
