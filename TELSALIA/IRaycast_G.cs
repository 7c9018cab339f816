/*
 * Declares paired callbacks on interactibles, one pair for hover enter and exit and one for select
 * and unselect.
 */
namespace TELSALIA
{
    public interface IHover_G
    {
        //////////
        // Core //
        //////////
        void OnHoverEnterInteractible();
        void OnHoverExitInteractible();
    }
    
    public interface ISelectable_G
    {
        void OnSelectInteractible();
        void OnUnselectInteractible();
    }
}
