namespace Knee.Events
{
    using TELSALIA.Events;

    /// <summary>
    /// Base of the events naming one view button; every button hears them and checks the name.
    /// </summary>
    public abstract class ViewButton_Evt : EventInfo_G
    {
        public ViewButton_K ViewButton { get; }

        protected ViewButton_Evt(ViewButton_K _viewButton) : base(null)
        {
            ViewButton = _viewButton;
        }
    }

    // Pointer input forwarded by the buttons

    public class PointerEnter_Evt : ViewButton_Evt { public PointerEnter_Evt(ViewButton_K _viewButton) : base(_viewButton) { } }
    public class PointerExit_Evt : ViewButton_Evt { public PointerExit_Evt(ViewButton_K _viewButton) : base(_viewButton) { } }
    public class PointerClick_Evt : ViewButton_Evt { public PointerClick_Evt(ViewButton_K _viewButton) : base(_viewButton) { } }

    // Visual states asked of the buttons

    public class HoverInViewButton_Evt : ViewButton_Evt { public HoverInViewButton_Evt(ViewButton_K _viewButton) : base(_viewButton) { } }
    public class HoverOutViewButton_Evt : ViewButton_Evt { public HoverOutViewButton_Evt(ViewButton_K _viewButton) : base(_viewButton) { } }
    public class SelectViewButton_Evt : ViewButton_Evt { public SelectViewButton_Evt(ViewButton_K _viewButton) : base(_viewButton) { } }
    public class UnselectViewButton_Evt : ViewButton_Evt { public UnselectViewButton_Evt(ViewButton_K _viewButton) : base(_viewButton) { } }

    /// <summary>
    /// Gives a button its position in the bar.
    /// </summary>
    public class UpdateButton_Evt : ViewButton_Evt
    {
        public int Index { get; }

        public UpdateButton_Evt(ViewButton_K _viewButton, int _index) : base(_viewButton)
        {
            Index = _index;
        }
    }

    /// <summary>
    /// Asks the game manager to make the button at Index the selected one.
    /// </summary>
    public class UpdateTargetButton_Evt : EventInfo_G
    {
        public int Index { get; }

        public UpdateTargetButton_Evt(int _index) : base(null)
        {
            Index = _index;
        }
    }
}
