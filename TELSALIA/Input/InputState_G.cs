/*
 * State machine that turns per-frame polling into a NONE, START, PROCESS, END, NONE cycle,
 * advancing one step per UpdateState call and holding the latest reading in Value. Subclasses
 * supply DefaultValue, UpdateValue, CanStart and CanEnd. The generic subclass adds the typed Input
 * enum that GetInput returns.
 */
using System.Collections.Generic;

namespace TELSALIA.Input
{
  public abstract class InputState_G : AbstractState_G
  {
    public object Value { get; protected set; }

    protected InputState_G()
    {
      // The base constructor calls the abstract DefaultValue before the subclass constructor body
      // runs, so overrides must not depend on fields set there.
      ResetValue();
    }

    #region Getters

    public abstract System.Enum GetInput();

    #endregion

    #region State

    private void ResetValue()
    {
      Value = DefaultValue;
    }

    /// <summary>
    /// For a button pressed in one call and released in the next, the calls return START, then END
    /// (PROCESS is set and then immediately replaced), then NONE, which also resets Value. START is
    /// therefore returned for exactly one call per activation, which Inputs_G relies on.
    /// </summary>
    public override InputStatus_G UpdateState(string _ID, Dictionary<string, object> _data = null)
    {
      // Any other status, such as IGNORED or IRREPLACEABLE, is left unchanged and returned as it
      // is.
      switch (InputStatus)
      {
        case InputStatus_G.NONE:
          {
            if (CheckForStart(_data))
            {
              UpdateValue();
            }
            break;
          }
        case InputStatus_G.START:
          {
            SetSafeProcessStatus();
            UpdateValue();

            CheckForEnd(_data);
            break;
          }
        case InputStatus_G.PROCESS:
          {
            // The end check runs before UpdateValue, so the reading from the ending call is still
            // stored.
            CheckForEnd(_data);

            UpdateValue();
            break;
          }
        case InputStatus_G.END:
          {
            SetNoneStatus();
            break;
          }
      }

      return InputStatus;
    }

    public override void EndState()
    {
      base.EndState();
      // Takes one last reading after the base class has ended the state.
      UpdateValue();
    }

    protected override void SetNoneStatus()
    {
      base.SetNoneStatus();
      ResetValue();
    }

    #endregion

    #region Checks

    private bool CheckForStart(Dictionary<string, object> _data)
    {
      if (CanStart(_data))
      {
        SetSafeStartStatus();
        return true;
      }

      return false;
    }

    private bool CheckForEnd(Dictionary<string, object> _data)
    {
      if (CanEnd(_data))
      {
        SetEndStatus();
        return true;
      }

      return false;
    }

    #endregion

    protected abstract object DefaultValue { get; }

    protected abstract void UpdateValue();

    protected abstract bool CanStart(Dictionary<string, object> _data);

    protected abstract bool CanEnd(Dictionary<string, object> _data);

    public override string ToString()
    {
      return string.Format("{0}({1})", GetInput(), InputStatus);
    }
  }

  public abstract class InputState_G<InputType> : InputState_G
    where InputType : System.Enum
  {
    public override System.Enum GetInput()
    {
      return Input;
    }

    public InputType Input { get; protected set; }

    protected InputState_G()
    {

    }
  }
}
