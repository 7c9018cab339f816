/*
 * Static collections of input values for code that needs to loop over keys, mouse buttons or
 * controller inputs. KeyCodesEnumerable holds every KeyCode value, AlphabeatHashSet holds the 26
 * letter keys for constant-time membership tests, and the two iterator properties yield fixed
 * sequences of MouseInput_G and XboxInput_G values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Input
{
  public static class EnumUtils
  {
    #region KeyCode
    /// <summary>
    /// Evaluated once, when the class is first used, rather than on every read.
    /// </summary>
    public static System.Array KeyCodesEnumerable = System.Enum.GetValues(typeof(KeyCode));
    #endregion

    #region InputManager

    /// <summary>
    /// The same set instance is returned on every access, so a change made through it is seen by
    /// every caller.
    /// </summary>
    public static HashSet<KeyCode> AlphabeatHashSet { get; } = new HashSet<KeyCode>
    {
            KeyCode.A,
            KeyCode.B,
            KeyCode.C,
            KeyCode.D,
            KeyCode.E,
            KeyCode.F,
            KeyCode.G,
            KeyCode.H,
            KeyCode.I,
            KeyCode.J,
            KeyCode.K,
            KeyCode.L,
            KeyCode.M,
            KeyCode.N,
            KeyCode.O,
            KeyCode.P,
            KeyCode.Q,
            KeyCode.R,
            KeyCode.S,
            KeyCode.T,
            KeyCode.U,
            KeyCode.V,
            KeyCode.W,
            KeyCode.X,
            KeyCode.Y,
            KeyCode.Z,
    };

    #endregion

    #region Input

    /// <summary>
    /// The iterator runs again on each enumeration and yields only the three buttons, not position,
    /// wheel or delta inputs.
    /// </summary>
    public static IEnumerable<MouseInput_G> MouseButtons
    {
      get
      {
        yield return MouseInput_G.MOUSE_BUTTON_LEFT;
        yield return MouseInput_G.MOUSE_BUTTON_RIGHT;
        yield return MouseInput_G.MOUSE_BUTTON_MIDDLE;
      }
    }

    #endregion

    #region Xbox

    /// <summary>
    /// Yields the eight axes first, then the ten buttons, in the same groups that IsAxis and
    /// IsButton test.
    /// </summary>
    public static IEnumerable<XboxInput_G> XboxInputs
    {
      get
      {
        yield return XboxInput_G.XBOX_AXIS_PAD_X;
        yield return XboxInput_G.XBOX_AXIS_PAD_Y;
        yield return XboxInput_G.XBOX_AXIS_STICK_LEFT_X;
        yield return XboxInput_G.XBOX_AXIS_STICK_LEFT_Y;
        yield return XboxInput_G.XBOX_AXIS_STICK_RIGHT_X;
        yield return XboxInput_G.XBOX_AXIS_STICK_RIGHT_Y;
        yield return XboxInput_G.XBOX_AXIS_TRIGGER_LEFT;
        yield return XboxInput_G.XBOX_AXIS_TRIGGER_RIGHT;
        yield return XboxInput_G.XBOX_BUTTON_A;
        yield return XboxInput_G.XBOX_BUTTON_B;
        yield return XboxInput_G.XBOX_BUTTON_X;
        yield return XboxInput_G.XBOX_BUTTON_Y;
        yield return XboxInput_G.XBOX_BUTTON_BUMPER_LEFT;
        yield return XboxInput_G.XBOX_BUTTON_BUMPER_RIGHT;
        yield return XboxInput_G.XBOX_BUTTON_STICK_LEFT;
        yield return XboxInput_G.XBOX_BUTTON_STICK_RIGHT;
        yield return XboxInput_G.XBOX_BUTTON_BACK;
        yield return XboxInput_G.XBOX_BUTTON_START;
      }
    }
    #endregion
  }
}
