/*
 * Thin static wrappers over UnityEngine.Input. Controller queries translate an XboxInput_G into a
 * Unity axis or button name through the database mapping before polling, mouse queries convert a
 * MouseInput_G into Unity's button index, and key queries pass KeyCodes straight through. The int
 * variants return 1 or 0 so that keys can be used as numeric input values.
 */
using TELSALIA.Database.API;
using UnityEngine;

namespace TELSALIA.Input
{
  public static class Input_G
  {
    /// <summary>
    /// Unity returns a value between -1 and 1 for the mapped axis, shaped by that axis's Input
    /// Manager settings.
    /// </summary>
    public static float GetAxis(XboxInput_G _xboxInput)
    {
      return UnityEngine.Input.GetAxis(API_Database.Databases.GetXboxInputMapping(_xboxInput));
    }

    /// <summary>
    /// The Down and Up variants are true only in the frame the button changes state, while
    /// HasButton is true in every frame it is held.
    /// </summary>
    public static bool HasButtonDown(XboxInput_G _xboxInput)
    {
      return UnityEngine.Input.GetButtonDown(API_Database.Databases.GetXboxInputMapping(_xboxInput));
    }

    public static bool HasButton(XboxInput_G _xboxInput)
    {
      return UnityEngine.Input.GetButton(API_Database.Databases.GetXboxInputMapping(_xboxInput));
    }

    public static bool HasButtonUp(XboxInput_G _xboxInput)
    {
      return UnityEngine.Input.GetButtonUp(API_Database.Databases.GetXboxInputMapping(_xboxInput));
    }

    public static bool HasKeyDown(KeyCode _keyCode)
    {
      return UnityEngine.Input.GetKeyDown(_keyCode);
    }

    public static bool HasKey(KeyCode _keyCode)
    {
      return UnityEngine.Input.GetKey(_keyCode);
    }

    public static bool HasKeyUp(KeyCode _keyCode)
    {
      return UnityEngine.Input.GetKeyUp(_keyCode);
    }

    public static bool HasAnyKey()
    {
      return UnityEngine.Input.anyKey;
    }

    /// <summary>
    /// A key pressed during this frame gives 1, and any other frame gives 0.
    /// </summary>
    public static int GetKeyDown(KeyCode _keyCode)
    {
      return HasKeyDown(_keyCode) ? 1 : 0;
    }

    public static int GetKey(KeyCode _keyCode)
    {
      return HasKey(_keyCode) ? 1 : 0;
    }

    public static int GetKeyUp(KeyCode _keyCode)
    {
      return HasKeyUp(_keyCode) ? 1 : 0;
    }

    /// <summary>
    /// GetMouseButtonUnityValue throws for inputs that are not buttons, such as MOUSE_POSITION.
    /// </summary>
    public static bool HasButtonDown(MouseInput_G _mouseButton)
    {
      return UnityEngine.Input.GetMouseButtonDown(_mouseButton.GetMouseButtonUnityValue());
    }

    public static bool HasButton(MouseInput_G _mouseButton)
    {
      return UnityEngine.Input.GetMouseButton(_mouseButton.GetMouseButtonUnityValue());
    }

    public static bool HasButtonUp(MouseInput_G _mouseButton)
    {
      return UnityEngine.Input.GetMouseButtonUp(_mouseButton.GetMouseButtonUnityValue());
    }

    public static bool HasLeftMouseButtonDown()
    {
      return HasButtonDown(MouseInput_G.MOUSE_BUTTON_LEFT);
    }

    public static bool HasRightMouseButtonDown()
    {
      return HasButtonDown(MouseInput_G.MOUSE_BUTTON_RIGHT);
    }

    public static bool HasMiddleMouseButtonDown()
    {
      return HasButtonDown(MouseInput_G.MOUSE_BUTTON_MIDDLE);
    }

    public static bool HasLeftMouseButton()
    {
      return HasButton(MouseInput_G.MOUSE_BUTTON_LEFT);
    }

    public static bool HasRightMouseButton()
    {
      return HasButton(MouseInput_G.MOUSE_BUTTON_RIGHT);
    }

    public static bool HasMiddleMouseButton()
    {
      return HasButton(MouseInput_G.MOUSE_BUTTON_MIDDLE);
    }

    public static bool HasLeftMouseButtonUp()
    {
      return HasButtonUp(MouseInput_G.MOUSE_BUTTON_LEFT);
    }

    public static bool HasRightMouseButtonUp()
    {
      return HasButtonUp(MouseInput_G.MOUSE_BUTTON_RIGHT);
    }

    public static bool HasMiddleMouseButtonUp()
    {
      return HasButtonUp(MouseInput_G.MOUSE_BUTTON_MIDDLE);
    }

    /// <summary>
    /// Scrolling in either direction counts, because only zero is rejected.
    /// </summary>
    public static bool HasWheelScrolling()
    {
      return GetWheelScroll() != 0;
    }

    public static float GetWheelScroll()
    {
      // Reads Unity's "Mouse ScrollWheel" axis; its sign gives the scroll direction.
      return UnityEngine.Input.GetAxis("Mouse ScrollWheel");
    }
  }
}
