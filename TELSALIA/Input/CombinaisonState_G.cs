/*
 * Tracks one key combination through NONE, START, PROCESS and END across frames. UpdateState first
 * reads, from the frame's ordered inputs, the status the combination shows now. It then picks a
 * transition from that target and the current InputStatus, so each move depends on both. A START
 * or PROCESS target reached from NONE or END always goes through the AllowToStart gate. Only a
 * state already at START can pass the AllowToProcess gate, so a held combination needs one update
 * to start before a later update can move it on.
 */
using System;
using System.Collections.Generic;

namespace TELSALIA.Input
{
    public class CombinaisonState_G : AbstractState_G
    {
        /// <summary>
        /// Keys of the dictionary UpdateState receives; nameof makes each key's value equal its own
        /// name. All three must be present, since GetStatus casts each entry to its type.
        /// </summary>
        public const string KEY_COMBINAISON = nameof(KEY_COMBINAISON);
        public const string KEY_COMBINAISON_DATA = nameof(KEY_COMBINAISON_DATA);
        public const string KEY_ORDERED_INPUTS = nameof(KEY_ORDERED_INPUTS);

        /// <summary>
        /// Gates default to accepting; the controller replaces them when a registration supplies
        /// one. AllowToAction is not read here; the controller checks it before it fires a
        /// callback.
        /// </summary>
        public Func<bool> AllowToStart { get; set; } = () => { return true; };
        public Func<bool> AllowToProcess { get; set; } = () => { return true; };
        public Func<CombinationData_G, bool> AllowToAction { get; set; } = (_data) => { return true; };
        public override InputStatus_G UpdateState(string? _ID, Dictionary<string, object>? _data = null)
        {
            var newInputStatus = GetStatus(_data);
            switch (newInputStatus)
            {
                case InputStatus_G.NONE:
                    HandleNoneStatus();
                    break;
                case InputStatus_G.START:
                    HandleStartStatus();
                    break;
                case InputStatus_G.PROCESS:
                    HandleProcessStatus();
                    break;
                case InputStatus_G.END:
                    HandleEndStatus();
                    break;
                default:
                    throw new NotHandledException(this);
            }
            // Returns the status after the transition, not the target read from the inputs.
            return InputStatus;
        }
        private void HandleNoneStatus()
        {
            switch (InputStatus)
            {
                case InputStatus_G.NONE: break;
                case InputStatus_G.START: SetEndStatus(); break;
                case InputStatus_G.PROCESS: SetSafeEndStatus(); break;
                case InputStatus_G.END: SetSafeNoneStatus(); break;
                default: break;
            }
        }
        private void HandleStartStatus()
        {
            switch (InputStatus)
            {
                case InputStatus_G.NONE: CheckToStart(); break;
                case InputStatus_G.START: UnityEngine.Debug.LogWarning("Skip"); break;
                case InputStatus_G.PROCESS: UnityEngine.Debug.LogWarning("Skip"); break;
                case InputStatus_G.END: CheckToStart(); break;
                default: break;
            }
        }
        private void HandleProcessStatus()
        {
            switch (InputStatus)
            {
                case InputStatus_G.NONE: CheckToStart(); break;
                case InputStatus_G.START: CheckToProcess(); break;
                case InputStatus_G.PROCESS: return;
                case InputStatus_G.END: CheckToStart(); break;
                default: break;
            }
        }
        private void HandleEndStatus()
        {
            switch (InputStatus)
            {
                case InputStatus_G.NONE: break;
                case InputStatus_G.START: SetEndStatus(); break;
                case InputStatus_G.PROCESS: SetSafeEndStatus(); break;
                // A press refused by AllowToStart leaves the state at END, so its release reads
                // END again: nothing has started, so nothing ends.
                case InputStatus_G.END: break;
                default: break;
            }
        }

        private void CheckToStart()
        {
            if (AllowToStart.Invoke())
                SetStartStatus();
        }
        private void CheckToProcess()
        {
            if (AllowToProcess.Invoke())
                SetProcessStatus();
        }

        private InputStatus_G GetStatus(Dictionary<string, object> _data)
        {
            var inputs = (List<Enum>)_data[KEY_ORDERED_INPUTS];
            var combi = (Combination_G)_data[KEY_COMBINAISON];
            var data = (CombinationData_G)_data[KEY_COMBINAISON_DATA];
            // With no inputs held and an empty combination, the empty combination counts as held
            // and reports PROCESS.
            if (inputs.Count == 0 && combi.InputCount == 0) return InputStatus_G.PROCESS;
            // Matches the combination as an ordered subsequence, so other inputs may sit between
            // its inputs. For combination Ctrl/A and ordered inputs [Shift, Ctrl, A], Shift is
            // skipped, Ctrl moves i_combi to 1, and A returns A's status. With [A, Ctrl], A finds
            // no match, the loop ends after Ctrl, and the result is NONE.
            for (int i_input = 0, i_combi = 0; i_input < inputs.Count && i_combi < combi.InputCount; i_input++)
            {
                var input = inputs[i_input];
                if (input.Equals(combi.GetInput(i_combi)))
                {
                    var status = data.GetStatus(input);
                    // A matched input whose status reports IsDead stops the scan, so the result is
                    // NONE.
                    if (status.IsDead())
                        break;
                    if (i_combi < combi.InputCount - 1)
                        i_combi++;
                    else if (i_combi == combi.InputCount - 1)
                        return status;
                    else throw new ShouldNotHappenedException(this);
                }
            }
            return InputStatus_G.NONE;
        }

    }
}
