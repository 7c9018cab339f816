namespace TELSALIA.Input
{
    /// <summary>
    /// Phases of an input, from START through PROCESS to END.
    /// </summary>
    public enum InputStatus_G
    {
        NONE,
        START,
        PROCESS,
        END,
    }
}
