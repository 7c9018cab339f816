/*
 * A clickable view button that reports pointer activity as events and changes its own visual state
 * only in response to events. Pointer enter, exit and left click are broadcast with the button
 * itself as payload. Select, unselect, hover and index-update events reach every button, and each
 * instance ignores those that name another button. Its place in the row, IndexOrder, is assigned
 * through UpdateButton_Evt rather than set directly.
 */
namespace Knee
{
    using TMPro;

    using UnityEngine;
    using UnityEngine.EventSystems;

    using TELSALIA;
    using TELSALIA.Events;
    using TELSALIA.Utils;

    using Knee.Events;

    public class ViewButton_K : AnimatorInteractibleUI_G
    {
        /// <summary>
        /// Position of this button in the row; it stays -1 until an UpdateButton_Evt naming this
        /// button arrives.
        /// </summary>
        public int IndexOrder { get; private set; } = -1;

        [SerializeField]
        private TextMeshProUGUI m_text;

        protected override void Awake()
        {
            // The base Awake runs first, then the five listeners are registered; OnDestroy removes
            // the same five.
            base.Awake();

            Singleton_G<EventSystem_G<SelectViewButton_Evt>>.Instance.RegisterListener(SelectViewButton_Rcv);
            Singleton_G<EventSystem_G<UnselectViewButton_Evt>>.Instance.RegisterListener(UnselectViewButton_Rcv);
            Singleton_G<EventSystem_G<HoverInViewButton_Evt>>.Instance.RegisterListener(HoverInViewButton_Rcv);
            Singleton_G<EventSystem_G<HoverOutViewButton_Evt>>.Instance.RegisterListener(HoverOutViewButton_Rcv);

            Singleton_G<EventSystem_G<UpdateButton_Evt>>.Instance.RegisterListener(UpdateButton_Rcv);
        }

        private void OnDestroy()
        {
            Singleton_G<EventSystem_G<SelectViewButton_Evt>>.Instance.UnregisterListener(SelectViewButton_Rcv);
            Singleton_G<EventSystem_G<UnselectViewButton_Evt>>.Instance.UnregisterListener(UnselectViewButton_Rcv);
            Singleton_G<EventSystem_G<HoverInViewButton_Evt>>.Instance.UnregisterListener(HoverInViewButton_Rcv);
            Singleton_G<EventSystem_G<HoverOutViewButton_Evt>>.Instance.UnregisterListener(HoverOutViewButton_Rcv);

            Singleton_G<EventSystem_G<UpdateButton_Evt>>.Instance.UnregisterListener(UpdateButton_Rcv);
        }

        public override void OnPointerEnter(PointerEventData _eventData)
        {
            base.OnPointerEnter(_eventData);
            // The base handler runs first, then this event lets the manager move the hover onto
            // this button.
            EventSystem_G.FireEvent(new PointerEnter_Evt(this));
        }

        public override void OnPointerExit(PointerEventData _eventData)
        {
            base.OnPointerExit(_eventData);
            EventSystem_G.FireEvent(new PointerExit_Evt(this));
        }

        public override void OnPointerClick(PointerEventData _eventData)
        {
            base.OnPointerClick(_eventData);

            // Unity's EventSystem uses pointerId -1 for the left mouse button, so right and middle
            // clicks get only the base behaviour and no selection.
            if (_eventData.pointerId != -1)
            {
                return;
            }

            EventSystem_G.FireEvent(new PointerClick_Evt(this));
        }

        private void UpdateButton_Rcv(UpdateButton_Evt _updateButton)
        {
            // Every button receives every update, and the reference check keeps only the one meant
            // for this button.
            if (_updateButton.ViewButton != this)
            {
                return;
            }

            IndexOrder = _updateButton.Index;
        }

        private void SelectViewButton_Rcv(SelectViewButton_Evt _selectViewButtonEvt)
        {
            if (_selectViewButtonEvt.ViewButton != this)
            {
                return;
            }

            // Select, Unselect, HoverIn and HoverOut come from the base class, and each handler
            // applies the same reference filter before calling them.
            Select(true);
        }

        private void UnselectViewButton_Rcv(UnselectViewButton_Evt _unselectViewButtonEvt)
        {
            if (_unselectViewButtonEvt.ViewButton != this)
            {
                return;
            }

            Unselect(true);
        }

        private void HoverInViewButton_Rcv(HoverInViewButton_Evt _hoverInViewButtonEvt)
        {
            if (_hoverInViewButtonEvt.ViewButton != this)
            {
                return;
            }

            HoverIn();
        }

        private void HoverOutViewButton_Rcv(HoverOutViewButton_Evt _hoverOutViewButtonEvt)
        {
            if (_hoverOutViewButtonEvt.ViewButton != this)
            {
                return;
            }

            HoverOut();
        }
    }
}
