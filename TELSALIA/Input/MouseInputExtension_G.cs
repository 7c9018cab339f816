/*
 * Maps MouseInput_G button values to the button indices that Unity's mouse functions take, and
 * tells buttons apart from the other mouse inputs.
 */
namespace TELSALIA.Input
{
  public static class MouseInputExtension_G
  {
    /// <summary>
    /// Left is 0, right is 1 and middle is 2, as Unity numbers mouse buttons. Other values throw,
    /// so callers check IsButton first, as InputStateMouse_G does.
    /// </summary>
    public static int GetMouseButtonUnityValue(this MouseInput_G _mouseInput)
    {
      switch (_mouseInput)
      {
        case MouseInput_G.MOUSE_BUTTON_LEFT:
          {
            return 0;
          }
        case MouseInput_G.MOUSE_BUTTON_RIGHT:
          {
            return 1;
          }
        case MouseInput_G.MOUSE_BUTTON_MIDDLE:
          {
            return 2;
          }
        default:
          {
            throw new ShouldNotHappenedException();
          }
      }
    }

    public static bool IsButton(this MouseInput_G _mouseInput)
    {
      return _mouseInput == MouseInput_G.MOUSE_BUTTON_LEFT
        || _mouseInput == MouseInput_G.MOUSE_BUTTON_MIDDLE
        || _mouseInput == MouseInput_G.MOUSE_BUTTON_RIGHT;
    }
  }
}
