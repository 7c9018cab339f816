/*
 * Drives a set of input combinations each frame and fires callbacks for them. Each registration
 * adds its combination to a reference-counted table of CombinaisonState_G. Start, process and end
 * registrations of equal combinations share that table, and each registration also adds a delegate
 * to the dictionary for its phase. While listening, a coroutine updates every state from the
 * current ordered inputs, then fires the callbacks whose phase matches the new status.
 * StopListening ends the states still running, fires their end callbacks once, resets every state
 * and stops the coroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using TELSALIA.API;
using TELSALIA.InstanceGO.API;
using System.Linq;

namespace TELSALIA.Input
{
    public class CombinaisonsController_G
    {

        /// <summary>
        /// Keyed by Combination_G equality, which compares only the ordered inputs. Registrations
        /// that differ only in additional inputs therefore share one state and one delegate entry.
        /// </summary>
        private Dictionary<Combination_G, CombinaisonState_G> CombinaisonStates { get; } = new Dictionary<Combination_G, CombinaisonState_G>();
        /// <summary>
        /// Holds one multicast delegate per combination and phase; a key may stay with a null value
        /// when a registration had no action.
        /// </summary>
        private Dictionary<Combination_G, Action<CombinationData_G>> OnStartCombinaisons { get; } = new Dictionary<Combination_G, Action<CombinationData_G>>();
        private Dictionary<Combination_G, Action<CombinationData_G>> OnProcessCombinaisons { get; } = new Dictionary<Combination_G, Action<CombinationData_G>>();
        private Dictionary<Combination_G, Action<CombinationData_G>> OnEndCombinaisons { get; } = new Dictionary<Combination_G, Action<CombinationData_G>>();

        private Coroutine UpdateCoroutine { get; set; }
        /// <summary>
        /// True between StartListening and StopListening, because UpdateCoroutine holds the running
        /// coroutine.
        /// </summary>
        public bool IsListening
        {
            get
            {
                return UpdateCoroutine != null;
            }
        }
        /// <summary>
        /// Used only to label the debug logs and passed to each state's UpdateState.
        /// </summary>
        public string? ID { get; set; }

        public CombinaisonsController_G(string? _ID = "")
        {
            ID = _ID;
        }

        public void StartListening()
        {
            // This class has no MonoBehaviour base, so the coroutine is started through
            // API_InstanceGO.Instance.
            UpdateCoroutine = API_InstanceGO.Instance.StartDeportedCoroutine(UpdateAsync());
        }

        public void StopListening()
        {
            // Ends and resets the states before stopping the coroutine, so end callbacks for
            // running combinations still fire once.
            StopCombinaisons();
            API_InstanceGO.Instance?.StopDeportedCoroutine(UpdateCoroutine);
            UpdateCoroutine = null;
        }


        private IEnumerator UpdateAsync()
        {
            while (true)
            {
                // All states are updated before any callback fires, so every callback in a frame
                // sees statuses from the same update.
                UpdateCombinaisons();
                FireCombinaisonEvents();
                // Yielding null resumes the loop on the next frame, giving one update and one
                // firing pass per frame until stopped.
                yield return null;
            }
        }

        private void UpdateCombinaisons()
        {
            // One dictionary is reused for every combination. The ordered inputs are set once per
            // frame, and the combination and its data are overwritten on each pass, so UpdateState
            // must not keep a reference to it.
            var data = new Dictionary<string, object>
            {
                { CombinaisonState_G.KEY_ORDERED_INPUTS, API_G.Inputs.OrderedInputs }
            };
            var msg = $"---------------- '{ID}' (update) ----------------\n";
            foreach (var (combination, state) in CombinaisonStates)
            {
                data[CombinaisonState_G.KEY_COMBINAISON] = combination;
                // Each state is updated with its own CombinationData_G, read from API_G.Inputs
                // during this frame.
                data[CombinaisonState_G.KEY_COMBINAISON_DATA] = API_G.Inputs.GetCombinationData(combination);

                state.UpdateState(ID, data);
                msg += $"{combination}: {state.InputStatus}\n";
                
            }

            Debug_G.AddLog($"Combinaisons_{ID}", msg, 1);
        }

        private void StopCombinaisons()
        {
            // Holds the combinations this stop moved from START or PROCESS to END. A combination
            // already at END was handled by the last frame's firing pass, so it is not fired again
            // here.
            var GoodToFire = new HashSet<Combination_G>();

            var msg = string.Empty;


            foreach (var (combination, state) in CombinaisonStates)
            {
                if (state.InputStatus != InputStatus_G.END && state.InputStatus != InputStatus_G.NONE)
                {
                    state.EndState();
                    GoodToFire.Add(combination);
                }
            }


            foreach (var (combination, action) in OnEndCombinaisons)
            {
                if (CombinaisonStates[combination].InputStatus == InputStatus_G.END)
                {
                    var data = API_G.Inputs.GetCombinationData(combination);
                    if (CombinaisonStates[combination].AllowToAction(data) && GoodToFire.Contains(combination))
                    {
                        action?.Invoke(data);
                    }
                }

            }

            msg = $"---------------- '{ID}' (stop) ----------------\n";

            foreach (var (combination, state) in CombinaisonStates)
            {
                // Every state is reset after the callbacks, so the next StartListening begins from
                // the status ResetState sets.
                state.ResetState();
                msg += $"{combination}: {state.InputStatus}\n";
            }

            Debug_G.AddLog($"Combinaisons_{ID}", msg, 5);
        }

        /// <summary>
        /// Fires start, then process, then end callbacks; each one only when its state's status
        /// matches this frame and AllowToAction accepts the data. A callback may register or
        /// unregister combinations or stop listening, so each loop runs on a copy and skips the
        /// combinations gone meanwhile.
        /// </summary>
        private void FireCombinaisonEvents()
        {
            foreach (var startPair in OnStartCombinaisons.ToList())
            {
                if (!CombinaisonStates.TryGetValue(startPair.Key, out var startState))
                    continue;
                if (startState.InputStatus != InputStatus_G.START)
                    continue;

                // Data is fetched only when the status matches, and AllowToAction sees the same
                // object the callback receives.
                var startData = API_G.Inputs.GetCombinationData(startPair.Key);
                if (startState.AllowToAction(startData))
                    startPair.Value?.Invoke(startData);
            }

            foreach (var processPair in OnProcessCombinaisons.ToList())
            {
                if (!CombinaisonStates.TryGetValue(processPair.Key, out var processState))
                    continue;
                if (processState.InputStatus != InputStatus_G.PROCESS)
                    continue;

                var processData = API_G.Inputs.GetCombinationData(processPair.Key);
                if (processState.AllowToAction(processData))
                    processPair.Value?.Invoke(processData);
            }

            foreach (var endPair in OnEndCombinaisons.ToList())
            {
                if (!CombinaisonStates.TryGetValue(endPair.Key, out var endState))
                    continue;
                if (endState.InputStatus != InputStatus_G.END)
                    continue;

                var endData = API_G.Inputs.GetCombinationData(endPair.Key);
                if (endState.AllowToAction(endData))
                    endPair.Value?.Invoke(endData);
            }
        }




        /// <summary>
        /// The single-input overloads wrap the input in a one-element list. Every overload that
        /// omits a gate passes one that accepts, and that gate still replaces the shared gate on
        /// the state (see RegisterCombinaison).
        /// </summary>
        public void RegisterOnStart(Enum _input, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnStart(new List<Enum>() { _input }, () => true, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnStart(Enum _input, Func<bool> _allowToStart, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnStart(new List<Enum>() { _input }, _allowToStart, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnStart(Enum _input, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnStart(new List<Enum>() { _input }, () => true, _action, _allowToAction, _additionalDatas);
        }
        public void RegisterOnStart(Enum _input, Func<bool> _allowToStart, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnStart(new List<Enum>() { _input }, _allowToStart, _action, _allowToAction, _additionalDatas);
        }

        public void RegisterOnStart(List<Enum> _inputCombinaison, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnStart(_inputCombinaison, () => true, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnStart(List<Enum> _inputCombinaison, Func<bool> _allowToStart, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnStart(_inputCombinaison, _allowToStart, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnStart(List<Enum> _inputCombinaison, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnStart(_inputCombinaison, () => true, _action, _allowToAction, _additionalDatas);
        }
        /// <summary>
        /// Passes null for the process gate, so a start registration leaves the state's
        /// AllowToProcess as it was.
        /// </summary>
        public void RegisterOnStart(List<Enum> _inputCombinaison, Func<bool> _allowToStart, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterFromDict(_inputCombinaison, _action, _allowToStart, null, _allowToAction, _additionalDatas, OnStartCombinaisons);
        }

        public void UnregisterOnStart(Enum _input, Action<CombinationData_G> _action)
        {
            UnregisterOnStart(new List<Enum>() { _input }, _action);
        }
        public void UnregisterOnStart(List<Enum> _inputCombinaison, Action<CombinationData_G> _action)
        {
            UnregisterFromDict(_inputCombinaison, _action, OnStartCombinaisons);

        }



        public void RegisterOnProcess(Enum _input, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnProcess(new List<Enum>() { _input }, () => true, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnProcess(Enum _input, Func<bool> _allowToProcess, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnProcess(new List<Enum>() { _input }, _allowToProcess, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnProcess(Enum _input, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnProcess(new List<Enum>() { _input }, () => true, _action, _allowToAction, _additionalDatas);
        }
        public void RegisterOnProcess(Enum _input, Func<bool> _allowToProcess, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnProcess(new List<Enum>() { _input }, _allowToProcess, _action, _allowToAction, _additionalDatas);
        }

        public void RegisterOnProcess(List<Enum> _inputCombinaison, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnProcess(_inputCombinaison, () => true, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnProcess(List<Enum> _inputCombinaison, Func<bool> _allowToProcess, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnProcess(_inputCombinaison, _allowToProcess, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnProcess(List<Enum> _inputCombinaison, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnProcess(_inputCombinaison, () => true, _action, _allowToAction, _additionalDatas);
        }
        public void RegisterOnProcess(List<Enum> _inputCombinaison, Func<bool> _allowToProcess, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            // Passes null for the start gate, which keeps the state's AllowToStart.
            RegisterFromDict(_inputCombinaison, _action, null, _allowToProcess, _allowToAction, _additionalDatas, OnProcessCombinaisons);
        }

        public void UnregisterOnProcess(Enum _input, Action<CombinationData_G> _action)
        {
            UnregisterOnProcess(new List<Enum>() { _input }, _action);
        }
        public void UnregisterOnProcess(List<Enum> _inputCombinaison, Action<CombinationData_G> _action)
        {
            UnregisterFromDict(_inputCombinaison, _action, OnProcessCombinaisons);
        }



        public void RegisterOnEnd(Enum _input, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnEnd(new List<Enum>() { _input }, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnEnd(Enum _input, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnEnd(new List<Enum>() { _input }, _action, _allowToAction, _additionalDatas);
        }

        public void RegisterOnEnd(List<Enum> _input, Action<CombinationData_G> _action, HashSet<Enum>? _additionalDatas = null)
        {
            RegisterOnEnd(_input, _action, (CombinationData_G _data) => true, _additionalDatas);
        }
        public void RegisterOnEnd(List<Enum> _inputCombinaison, Action<CombinationData_G> _action, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas = null)
        {
            // End registrations supply neither gate; only AllowToAction is set.
            RegisterFromDict(_inputCombinaison, _action, null, null, _allowToAction, _additionalDatas, OnEndCombinaisons);
        }

        public void UnregisterOnEnd(Enum _input, Action<CombinationData_G> _action)
        {
            UnregisterOnEnd(new List<Enum>() { _input }, _action);
        }
        public void UnregisterOnEnd(List<Enum> _inputCombinaison, Action<CombinationData_G> _action)
        {
            UnregisterFromDict(_inputCombinaison, _action, OnEndCombinaisons);
        }



        /// <summary>
        /// Creates the state before the delegate entry, so FireCombinaisonEvents finds a state for
        /// each key added here. Missing additional inputs become an empty set, because the
        /// Combination_G constructor copies the set and a HashSet cannot be built from null.
        /// </summary>
        private void RegisterFromDict(List<Enum> _inputCombinaison, Action<CombinationData_G> _action, Func<bool>? _allowToStart, Func<bool>? _allowToProcess, Func<CombinationData_G, bool> _allowToAction, HashSet<Enum>? _additionalDatas, Dictionary<Combination_G, Action<CombinationData_G>> _dict)
        {
            var combination = new Combination_G(_inputCombinaison, _additionalDatas ?? new HashSet<Enum>());
            RegisterCombinaison(combination, _allowToStart, _allowToProcess, _allowToAction);
            RegisterCombinaisonInDictionary(combination, _action, _dict);
        }
        private void UnregisterFromDict(List<Enum> _inputCombinaison, Action<CombinationData_G> _action, Dictionary<Combination_G, Action<CombinationData_G>> _dict)
        {
            // Equality and hashing of Combination_G look only at the ordered input list, so the key
            // registered in this dictionary is found from it; it holds the additional inputs to
            // unregister.
            var lookup = new Combination_G(_inputCombinaison, new HashSet<Enum>());
            var combination = _dict.Keys.FirstOrDefault(lookup.Equals) ?? lookup;
            UnregisterCombinaisonInDictionary(combination, _action, _dict);
            UnregisterCombinaison(combination);
        }



        private void RegisterCombinaison(Combination_G _combination, Func<bool>? _allowToStart, Func<bool>? _allowToProcess, Func<CombinationData_G, bool> _allowToAction)
        {
            // Each registration registers its inputs with API_G.Inputs again, and
            // UnregisterCombinaison unregisters them once per call, keeping the two balanced.
            API_G.Inputs.RegisterInput(_combination.InputCombination);
            if (_combination.InputCombinationAdditional != null)
                API_G.Inputs.RegisterInput(_combination.InputCombinationAdditional);


            if (!CombinaisonStates.TryGetValue(_combination, out var state))
            {
                state = new CombinaisonState_G();
                CombinaisonStates.Add(_combination, state);
            }

            // Stack counts registrations of this combination across all three phases, and
            // UnregisterCombinaison removes the state when it falls back to zero. For
            // RegisterOnStart(A, f) then RegisterOnEnd(A, g), Stack is 2, and the state survives
            // the first unregister.
            ++state.Stack;
            // Gates belong to the state, not to a registration, so the last non-null one wins for
            // every phase. In that example, g's AllowToAction, even the accept-all default,
            // replaces f's and also decides whether f fires.
            if (_allowToStart != null)
                state.AllowToStart = _allowToStart;
            if (_allowToProcess != null)
                state.AllowToProcess = _allowToProcess;
            if (_allowToAction != null)
                state.AllowToAction = _allowToAction;
        }
        private void UnregisterCombinaison(Combination_G _combination)
        {
            // Expects a state for the combination; the indexer throws KeyNotFoundException when
            // none was registered.
            if (--CombinaisonStates[_combination].Stack == 0)
            {
                CombinaisonStates.Remove(_combination);
            }

            if (_combination.InputCombinationAdditional != null)
                API_G.Inputs?.UnregisterInput(_combination.InputCombinationAdditional);
            API_G.Inputs?.UnregisterInput(_combination.InputCombination);
        }

        private void RegisterCombinaisonInDictionary(Combination_G _combination, Action<CombinationData_G> _action, Dictionary<Combination_G, Action<CombinationData_G>> _dict)
        {
            // Adding the key with null first lets += combine onto it; a null action leaves a key
            // with a null delegate.
            if (!_dict.ContainsKey(_combination))
                _dict.Add(_combination, null);

            if (_action != null)
                _dict[_combination] += _action;
        }
        private void UnregisterCombinaisonInDictionary(Combination_G _combination, Action<CombinationData_G> _action, Dictionary<Combination_G, Action<CombinationData_G>> _dict)
        {
            if (_action != null)
                _dict[_combination] -= _action;

            // The key goes away once no action is left, so FireCombinaisonEvents and
            // StopCombinaisons stop visiting it.
            if (_dict[_combination] == null)
                _dict.Remove(_combination);
        }
    }
}
