/*
 * Drives an Animator for UI hover, select and click. Hover and select are kept as local flags and
 * pushed to the Animator as bool parameters, while Click fires a trigger. Select, Unselect and
 * SwitchSelect also fire the click trigger unless _click is false.
 */
using TELSALIA.UI;
using UnityEngine;

namespace TELSALIA
{
    public class AnimatorInteractibleUI_G : AbstractInteractibleUI_G
	{
		#region Constants and Static

		/// <summary>
		/// These strings must match the parameter names defined in the assigned Animator
		/// controller.
		/// </summary>
		public const string HOVER_KEY = "Hover";
        public const string SELECT_KEY = "Select";
        public const string CLICK_KEY = "Click";

        #endregion

        #region Private API

        protected virtual void Awake()
        {
        }

        #endregion

        #region Public API

        /// <summary>
        /// Flips the local flag rather than reading the Animator, so the two agree only while every
        /// hover change goes through this class.
        /// </summary>
        public void SwitchHover()
        {
            isHovered = !isHovered;
            UpdateHover();
        }

        public void HoverIn()
        {
            isHovered = true;
            UpdateHover();
        }

        public void HoverOut()
        {
            isHovered = false;
            UpdateHover();
        }

        void UpdateHover()
        {
            m_animator.SetBool(HOVER_KEY, isHovered);
        }

        /// <summary>
        /// Passing false changes the selection without firing the Click trigger.
        /// </summary>
        public void SwitchSelect(bool _click = true)
        {
            isSelected = !isSelected;
            UpdateSelect();

            if (_click == true)
            {
                Click();
            }
        }

        public void Select(bool _click = true)
        {
            isSelected = true;
            UpdateSelect();

            if (_click == true)
            {
                Click();
            }
        }

        public void Unselect(bool _click = true)
        {
            isSelected = false;
            UpdateSelect();

            if (_click == true)
            {
                Click();
            }
        }

        void UpdateSelect()
        {
            m_animator.SetBool(SELECT_KEY, isSelected);
        }

        public void Click()
        {
            m_animator.SetTrigger(CLICK_KEY);
        }
        #endregion

        #region Variables

        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// Both flags start false, and the Animator receives nothing until the first hover or
        /// select call.
        /// </summary>
        bool isHovered;
        bool isSelected;

        #endregion

    }
}
