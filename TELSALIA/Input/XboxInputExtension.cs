/*
 * Splits XboxInput_G values into eight analogue axes and ten buttons. InputStateXbox_G uses this
 * split to choose between reading an axis value and polling a button for down and up.
 */
namespace TELSALIA.Input
{
  public static class XboxInputExtension
  {
    public static bool IsAxis(this XboxInput_G _xboxInput)
    {
      // An axis is treated as active whenever its value is non-zero, so this decides whether an
      // input starts on leaving zero or on a press.
      return _xboxInput == XboxInput_G.XBOX_AXIS_PAD_X
        || _xboxInput == XboxInput_G.XBOX_AXIS_PAD_Y
        || _xboxInput == XboxInput_G.XBOX_AXIS_STICK_LEFT_X
        || _xboxInput == XboxInput_G.XBOX_AXIS_STICK_LEFT_Y
        || _xboxInput == XboxInput_G.XBOX_AXIS_STICK_RIGHT_X
        || _xboxInput == XboxInput_G.XBOX_AXIS_STICK_RIGHT_Y
        || _xboxInput == XboxInput_G.XBOX_AXIS_TRIGGER_LEFT
        || _xboxInput == XboxInput_G.XBOX_AXIS_TRIGGER_RIGHT;
    }

    /// <summary>
    /// Buttons are read as on or off.
    /// </summary>
    public static bool IsButton(this XboxInput_G _xboxInput)
    {
      // Any value missing from both lists makes IsAxis and IsButton both return false, and
      // InputStateXbox_G would then poll it as a button.
      return _xboxInput == XboxInput_G.XBOX_BUTTON_A
        || _xboxInput == XboxInput_G.XBOX_BUTTON_B
        || _xboxInput == XboxInput_G.XBOX_BUTTON_X
        || _xboxInput == XboxInput_G.XBOX_BUTTON_Y
        || _xboxInput == XboxInput_G.XBOX_BUTTON_BUMPER_LEFT
        || _xboxInput == XboxInput_G.XBOX_BUTTON_BUMPER_RIGHT
        || _xboxInput == XboxInput_G.XBOX_BUTTON_STICK_LEFT
        || _xboxInput == XboxInput_G.XBOX_BUTTON_STICK_RIGHT
        || _xboxInput == XboxInput_G.XBOX_BUTTON_BACK
        || _xboxInput == XboxInput_G.XBOX_BUTTON_START;
    }
  }
}
