/*
 * Clickable element that toggles a details object: each click flips isActive and sets
 * m_contentDetails active to match. Awake applies the Inspector value once.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TELSALIA.UI
{
    public class ShowHideButton_G : AbstractInteractibleUI_G
    {
        [SerializeField] private bool isActive;

        [SerializeField] private GameObject m_contentDetails;

        private void Awake()
        {
            SetActive(isActive);
        }

        // Action

        public override void OnPointerClick(PointerEventData eventData)
        {
            // The base call keeps the debug log.
            base.OnPointerClick(eventData);

            SetActive(!isActive);
        }

        // Private Methods

        private void SetActive(bool _isActive)
        {
            isActive = _isActive;

            m_contentDetails.SetActive(isActive);
        }
    }
}
