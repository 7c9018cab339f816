/*
 * Tracks one mouse input through the InputState_G lifecycle. A button starts on the frame it is
 * pressed and ends on the frame it is released, holding the cursor position as its value in
 * between. Position, wheel and delta inputs start at once and never end on their own, so they keep
 * updating while registered. Value defaults to Vector3.zero and is reset to it when the state
 * returns to NONE.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Input
{
  public class InputStateMouse_G : InputState_G<MouseInput_G>
  {
    protected override object DefaultValue
    {
      get
      {
        return Vector3.zero;
      }
    }

    private Vector3 LastMousePosition = Vector3.zero;

    public InputStateMouse_G(MouseInput_G _mouseInput)
    {
      Input = _mouseInput;
    }

    /// <summary>
    /// Mouse values that are neither buttons nor one of the three listed continuous inputs throw
    /// NotHandledException.
    /// </summary>
    protected override bool CanStart(Dictionary<string, object> _data)
    {
      if (Input.IsButton())
      {
        return Input_G.HasButtonDown(Input);
      }

      switch (Input)
      {
        case MouseInput_G.MOUSE_POSITION:
        case MouseInput_G.MOUSE_WHEEL:
        case MouseInput_G.MOUSE_DELTA_POSITION:
          {
            return true;
          }
        default:
          {
            throw new NotHandledException(Input.ToString());
          }
      }
    }

    protected override bool CanEnd(Dictionary<string, object> _data)
    {
      if (Input.IsButton())
      {
        return Input_G.HasButtonUp(Input);
      }

      switch (Input)
      {
        case MouseInput_G.MOUSE_POSITION:
        case MouseInput_G.MOUSE_WHEEL:
        case MouseInput_G.MOUSE_DELTA_POSITION:
          {
            return false;
          }
        default:
          {
            throw new NotHandledException(Input.ToString());
          }
      }
    }

    protected override void SetStartStatus()
    {
      base.SetStartStatus();
      // Records where the cursor was when the input started.
      LastMousePosition = UnityEngine.Input.mousePosition;
    }

    protected override void SetEndStatus()
    {
      base.SetEndStatus();
      LastMousePosition = Vector3.zero;
    }

    /// <summary>
    /// Value has a different type per input: a float for the wheel, a Vector2 for the delta and a
    /// Vector3 for the position and buttons, so consumers must cast it according to the input kind.
    /// </summary>
    protected override void UpdateValue()
    {
      switch (Input)
      {
        case MouseInput_G.MOUSE_WHEEL:
          {
            Value = Input_G.GetWheelScroll();
            break;
          }
        case MouseInput_G.MOUSE_POSITION:
          {
            Value = UnityEngine.Input.mousePosition;
            break;
          }
        case MouseInput_G.MOUSE_DELTA_POSITION:
          {
            // "Mouse X" and "Mouse Y" are Unity Input Manager axes and must be defined there for
            // this to read movement.
            Value = new Vector2(UnityEngine.Input.GetAxis("Mouse X"), UnityEngine.Input.GetAxis("Mouse Y"));
            LastMousePosition = UnityEngine.Input.mousePosition;
            break;
          }
        case MouseInput_G.MOUSE_BUTTON_LEFT:
        case MouseInput_G.MOUSE_BUTTON_MIDDLE:
        case MouseInput_G.MOUSE_BUTTON_RIGHT:
          {
            Value = UnityEngine.Input.mousePosition;
            break;
          }
        default:
          {
            throw new ShouldNotHappenedException();
          }
      }
    }
  }
}
