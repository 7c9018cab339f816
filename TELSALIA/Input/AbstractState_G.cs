/*
 * Base for input states that hold a status of NONE, START, PROCESS or END, which subclasses
 * compute in UpdateState. Each status setter is virtual, so a subclass can add side effects. The
 * non-virtual SetSafe wrappers and the public EndState and ResetState all route through those
 * overridable setters.
 */
using System.Collections.Generic;

namespace TELSALIA.Input
{
    public abstract class AbstractState_G
    {
        public InputStatus_G InputStatus { get; protected set; }
        public int Stack { get; set; }

        protected AbstractState_G()
        {
        }

        public virtual void EndState()
        {
            SetEndStatus();
        }

        /// <summary>
        /// Returns the state to NONE through the virtual setter, so any side effects added by a
        /// subclass also run on reset.
        /// </summary>
        public void ResetState()
        {
            SetNoneStatus();
        }

        /// <summary>
        /// Subclasses return the resulting status; _data is optional and may be null.
        /// </summary>
        public abstract InputStatus_G UpdateState(string _ID, Dictionary<string, object> _data = null);

        // Set Status

        protected void SetSafeNoneStatus()
        {
            SetNoneStatus();
        }

        protected virtual void SetNoneStatus()
        {
            InputStatus = InputStatus_G.NONE;
        }

        protected void SetSafeStartStatus()
        {
            SetStartStatus();
        }

        protected virtual void SetStartStatus()
        {
            InputStatus = InputStatus_G.START;
        }

        protected void SetSafeProcessStatus()
        {
            SetProcessStatus();
        }

        protected virtual void SetProcessStatus()
        {
            InputStatus = InputStatus_G.PROCESS;
        }

        protected void SetSafeEndStatus()
        {
            SetEndStatus();
        }

        protected virtual void SetEndStatus()
        {
            InputStatus = InputStatus_G.END;
        }
    }
}
