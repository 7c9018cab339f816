using System.Collections.Generic;

namespace TELSALIA.Input
{
  /// <summary>
  /// Axes start when they leave zero and end back at zero; buttons start when pressed and end
  /// when released, keeping the default value.
  /// </summary>
  public class InputStateXbox_G : InputState_G<XboxInput_G>
  {
    protected override object DefaultValue
    {
      get
      {
        // A boxed int 0, while UpdateValue stores floats, so readers must handle both types.
        return 0;
      }
    }

    public InputStateXbox_G(XboxInput_G _xboxInput)
    {
      Input = _xboxInput;
    }

    protected override bool CanStart(Dictionary<string, object> _data)
    {
      return Input.IsAxis() ? Input_G.GetAxis(Input) != 0 : Input_G.HasButtonDown(Input);
    }

    protected override bool CanEnd(Dictionary<string, object> _data)
    {
      return Input.IsAxis() ? Input_G.GetAxis(Input) == 0 : Input_G.HasButtonUp(Input);
    }

    protected override void UpdateValue()
    {
      if (Input.IsAxis())
      {
        Value = Input_G.GetAxis(Input);
      }
    }
  }
}
