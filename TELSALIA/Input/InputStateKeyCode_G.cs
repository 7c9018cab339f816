/*
 * Tracks one KeyCode: the state can start on the key's down event and end on its up event. Its
 * value is whether the key is held, and it defaults to false.
 */
using UnityEngine;

using System.Collections.Generic;

namespace TELSALIA.Input
{
    public class InputStateKeyCode_G : InputState_G<KeyCode>
    {
        public InputStateKeyCode_G(KeyCode _keyCode)
        {
            Input = _keyCode;
        }

        protected override object DefaultValue { get { return false; } }
        protected override bool CanStart(Dictionary<string, object> _data)
        {
            return Input_G.HasKeyDown(Input);
        }
        protected override bool CanEnd(Dictionary<string, object> _data)
        {
            return Input_G.HasKeyUp(Input);
        }
        protected override void UpdateValue()
        {
            Value = Input_G.HasKey(Input);
        }

    }

}
