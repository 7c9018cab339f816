/*
 * Lists Xbox controller inputs, with NONE at 0, then eight axes followed by ten buttons. A second
 * enum tells axis input from button input.
 */
namespace TELSALIA.Input
{
    public enum XboxInput_G
    {
        NONE,

        XBOX_AXIS_PAD_X,
        XBOX_AXIS_PAD_Y,
        
        XBOX_AXIS_STICK_LEFT_X,
        XBOX_AXIS_STICK_LEFT_Y,
        
        XBOX_AXIS_STICK_RIGHT_X,
        XBOX_AXIS_STICK_RIGHT_Y,
        
        /// <summary>
        /// The triggers are listed as axes, not buttons.
        /// </summary>
        XBOX_AXIS_TRIGGER_LEFT,
        XBOX_AXIS_TRIGGER_RIGHT,

        XBOX_BUTTON_A,
        XBOX_BUTTON_B,
        XBOX_BUTTON_X,
        XBOX_BUTTON_Y,

        XBOX_BUTTON_BUMPER_LEFT,
        XBOX_BUTTON_BUMPER_RIGHT,

        XBOX_BUTTON_STICK_LEFT,
        XBOX_BUTTON_STICK_RIGHT,

        XBOX_BUTTON_BACK,
        XBOX_BUTTON_START,
    }
    
    public enum XboxInputType
    {
        AXIS,
        BUTTON,
    }
}
