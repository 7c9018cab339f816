namespace Knee
{
    using UnityEngine;

    using TELSALIA;
    using TELSALIA.Events;
    using TELSALIA.Utils;

    using Knee.Events;

    /// <summary>
    /// The KNEE project: holds the view buttons in bar order, gives each its index and keeps which
    /// one is selected (the first at start).
    /// </summary>
    public class GameManager_K : Project_G
    {
        [SerializeField]
        private ViewButton_K[] m_viewButtons;

        protected override Project Project => Project.KNEE;

        public int NumberOfTransition => m_viewButtons.Length;

        public ViewButton_K CurrentSelectedViewButton => GetView(CurrentSelectedIndex);

        private int CurrentSelectedIndex { get; set; }

        public ViewButton_K GetView(int _index) => m_viewButtons[_index];

        protected override void Awake()
        {
            base.Awake();
            Utils.Utils.GameManager = this;
            Singleton_G<EventSystem_G<UpdateTargetButton_Evt>>.Instance.RegisterListener(UpdateTargetButton_Rcv);
        }

        /// <summary>
        /// In Start, once every button listens (they register in Awake).
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < m_viewButtons.Length; i++)
            {
                EventSystem_G.FireEvent(new UpdateButton_Evt(m_viewButtons[i], i));
            }

            EventSystem_G.FireEvent(new SelectViewButton_Evt(CurrentSelectedViewButton));
        }

        protected override void OnDestroy()
        {
            Singleton_G<EventSystem_G<UpdateTargetButton_Evt>>.Instance.UnregisterListener(UpdateTargetButton_Rcv);
            if (Utils.Utils.GameManager == this)
            {
                Utils.Utils.GameManager = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Taken at once, so the select event fired right after reads the new button.
        /// </summary>
        private void UpdateTargetButton_Rcv(UpdateTargetButton_Evt _updateTargetButtonEvt)
        {
            CurrentSelectedIndex = _updateTargetButtonEvt.Index;
        }
    }
}
