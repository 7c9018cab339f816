/*
 * Lists mouse inputs: three buttons, position, position delta and wheel, with NONE at 0.
 */
namespace TELSALIA.Input
{
    public enum MouseInput_G
    {
        NONE,

        MOUSE_BUTTON_LEFT,
        MOUSE_BUTTON_MIDDLE,
        MOUSE_BUTTON_RIGHT,
        
        MOUSE_DELTA_POSITION,
        MOUSE_POSITION,
        
        MOUSE_WHEEL,
    }
}
