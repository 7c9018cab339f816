namespace TELSALIA.Input
{
  /// <summary>
  /// Action Status
  /// Phases of an input, from START through PROCESS to END.
  /// </summary>
  public enum InputStatus_G
  {
    /// <summary>
    /// IsAlive and IsDead only use NONE, START, PROCESS and END; IGNORED and IRREPLACEABLE are
    /// neither.
    /// </summary>
    NONE,
    IGNORED,
    IRREPLACEABLE,
    START,
    PROCESS,
    END
  }

  public static class InputStatusExtension_G
  {
    public static bool IsAlive(this InputStatus_G _inputState)
    {
      return (_inputState == InputStatus_G.START
        || _inputState == InputStatus_G.PROCESS);
    }

    public static bool IsDead(this InputStatus_G _inputState)
    {
      return (_inputState == InputStatus_G.NONE
        || _inputState == InputStatus_G.END);
    }
  }
}
