/*
 * Lists three canvas start actions: do nothing, hide or show.
 */
namespace TELSALIA.UI
{
    public enum CanvasActionAtBeginning
    {
        NOTHING,
        HIDE,
        SHOW
    }
}
