/*
 * Turns keyboard and pointer input into hover and selection events for the row of view buttons.
 * Pointer events from the buttons and the arrow and Return key callbacks all end in
 * ChangeHoverIndex or SelectCurrentHover. These fire hover-out, hover-in, unselect, target-update
 * and select events through EventSystem_G rather than calling buttons directly. CurrentHoverIndex
 * is the shared state, and the game manager's CurrentSelectedViewButton is compared against it so
 * the active button is not reselected. Arrow keys also start a timer that selects the hovered
 * button after m_durationBeforeSelected seconds unless other input cancels it.
 */
namespace Knee
{
    using System.Collections;

    using UnityEngine;

    using TELSALIA.Events;
    using TELSALIA.Input;
    using TELSALIA.Utils;

    using Knee.Events;
    using Knee.Utils;

    public class ButtonManager_K : MonoBehaviour
    {
        /// <summary>
        /// Seconds an arrow-key hover must stay on one button before that button is selected
        /// automatically.
        /// </summary>
        [SerializeField]
        private float m_durationBeforeSelected;

        /// <summary>
        /// Index of the hovered button. It starts at 0, so the first button is hovered in Start,
        /// and -1 is treated as no hover, for which no hover events are fired.
        /// </summary>
        private int CurrentHoverIndex { get; set; }

        /// <summary>
        /// Handle of the pending auto-select timer, or null when none is running; starting a new
        /// timer always stops the old one first.
        /// </summary>
        private Coroutine selectButtonOverTimeCoroutine;

        private CombinaisonsController_G InputStateController { get; } = new CombinaisonsController_G(nameof(ButtonManager_K));

        private void Awake()
        {
            Singleton_G<EventSystem_G<PointerClick_Evt>>.Instance.RegisterListener(PointerClick_Rcv);
            Singleton_G<EventSystem_G<PointerEnter_Evt>>.Instance.RegisterListener(PointerEnter_Rcv);
            Singleton_G<EventSystem_G<PointerExit_Evt>>.Instance.RegisterListener(PointerExit_Rcv);
        }

        private void Start()
        {
            // Highlights the button at the initial index 0 directly, because ChangeHoverIndex(0,
            // ...) would return early since the index already equals 0.
            EventSystem_G.FireEvent(new HoverInViewButton_Evt(Utils.Utils.GameManager.GetView(CurrentHoverIndex)));

            InputStateController.RegisterOnStart(KeyCode.LeftArrow, ChangeHoverToLeft);
            InputStateController.RegisterOnStart(KeyCode.RightArrow, ChangeHoverToRight);
            InputStateController.RegisterOnStart(KeyCode.Return, SelectCurrentHover);
            // Key callbacks are registered before listening starts so that no key press arrives
            // without a handler.
            InputStateController.StartListening();
        }

        private void OnDestroy()
        {
            // Removes the handlers registered in Awake so the singleton event systems no longer
            // call into this destroyed component.
            InputStateController.StopListening();
            Singleton_G<EventSystem_G<PointerClick_Evt>>.Instance.UnregisterListener(PointerClick_Rcv);
            Singleton_G<EventSystem_G<PointerEnter_Evt>>.Instance.UnregisterListener(PointerEnter_Rcv);
            Singleton_G<EventSystem_G<PointerExit_Evt>>.Instance.UnregisterListener(PointerExit_Rcv);
        }

        private void PointerClick_Rcv(PointerClick_Evt _pointerClickEvt)
        {
            SelectCurrentHover();
        }

        private void PointerEnter_Rcv(PointerEnter_Evt _pointerEnterEvt)
        {
            // A pointer hover cancels any pending keyboard auto-select and, by passing false,
            // never starts a new one.
            StopSelectButtonOverTimeCoroutine();
            ChangeHoverIndex(_pointerEnterEvt.ViewButton.IndexOrder, false);
        }

        private void PointerExit_Rcv(PointerExit_Evt _pointerExitEvt)
        {
            // Leaving a button moves the hover back to the selected button, so the highlight falls
            // back to it.
            ChangeHoverIndex(Utils.Utils.GameManager.CurrentSelectedViewButton.IndexOrder, false);
        }

        private void ChangeHoverToLeft(CombinationData_G _data)
        {
            // Clamped at 0: from index 0 the target stays 0, and ChangeHoverIndex returns without
            // firing any events.
            ChangeHoverIndex(Mathf.Max(0, CurrentHoverIndex - 1), true);
        }

        private void ChangeHoverToRight(CombinationData_G _data)
        {
            // Clamped to the last transition: with NumberOfTransition 3, index 2 gives Min(3, 2) =
            // 2, so nothing changes.
            ChangeHoverIndex(Mathf.Min(CurrentHoverIndex + 1, Utils.Utils.GameManager.NumberOfTransition - 1), true);
        }

        private void ChangeHoverIndex(int _hoverIndex, bool _allowSelectionOverTime)
        {
            if (CurrentHoverIndex == _hoverIndex)
            {
                return;
            }

            if (CurrentHoverIndex != -1)
            {
                EventSystem_G.FireEvent(new HoverOutViewButton_Evt(Utils.Utils.GameManager.GetView(CurrentHoverIndex)));
            }

            CurrentHoverIndex = _hoverIndex;

            if (CurrentHoverIndex != -1)
            {
                EventSystem_G.FireEvent(new HoverInViewButton_Evt(Utils.Utils.GameManager.GetView(CurrentHoverIndex)));
            }

            // Only keyboard moves onto a button other than the selected one start the timer.
            if (_allowSelectionOverTime && CurrentHoverIndex != Utils.Utils.GameManager.CurrentSelectedViewButton.IndexOrder)
            {
                StartSelectButtonOverTimeCoroutine();
            }
        }

        private void StartSelectButtonOverTimeCoroutine()
        {
            // Replacing any running timer means each arrow press restarts the full delay.
            StopSelectButtonOverTimeCoroutine();
            selectButtonOverTimeCoroutine = StartCoroutine(SelectButtonOverTimeCoroutine());
        }

        private void StopSelectButtonOverTimeCoroutine()
        {
            if (selectButtonOverTimeCoroutine != null)
            {
                StopCoroutine(selectButtonOverTimeCoroutine);
                selectButtonOverTimeCoroutine = null;
            }
        }

        private IEnumerator SelectButtonOverTimeCoroutine()
        {
            yield return new WaitForSeconds(m_durationBeforeSelected);
            SelectCurrentHoveredButton();
            // Clearing the handle once the coroutine finishes stops a later Stop call from acting
            // on a completed coroutine.
            selectButtonOverTimeCoroutine = null;
        }

        /// <summary>
        /// The optional parameter lets this method serve both as a key callback and as the click
        /// handler. Any pending timer is cancelled first, and choosing the already selected button
        /// does nothing.
        /// </summary>
        private void SelectCurrentHover(CombinationData_G _data = null)
        {
            StopSelectButtonOverTimeCoroutine();

            if (CurrentHoverIndex == Utils.Utils.GameManager.CurrentSelectedViewButton.IndexOrder)
            {
                return;
            }

            SelectCurrentHoveredButton();
        }

        private void SelectCurrentHoveredButton()
        {
            // This skips the already-selected check, so the timer path relies on ChangeHoverIndex
            // having made it. CurrentSelectedViewButton is read again after UpdateTargetButton_Evt
            // fires, so the select event goes to whichever button that property returns once the
            // update has been handled.
            EventSystem_G.FireEvent(new UnselectViewButton_Evt(Utils.Utils.GameManager.CurrentSelectedViewButton));
            EventSystem_G.FireEvent(new UpdateTargetButton_Evt(CurrentHoverIndex));
            EventSystem_G.FireEvent(new SelectViewButton_Evt(Utils.Utils.GameManager.CurrentSelectedViewButton));
        }
    }
}
