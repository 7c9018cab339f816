/*
 * Service MonoBehaviour that owns one InputState_G per registered input and advances all of them
 * every frame. It adds itself as IInputsService_G in Awake and removes itself in OnDestroy.
 * Registration is counted through each state's Stack, so several users can share one input.
 * OrderedInputs lists active inputs in the order they started, so callers can tell which of
 * several held inputs came first.
 */
using TELSALIA.API;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Input
{
  public class Inputs_G : MonoBehaviour
    , IInputsService_G
    , TELSALIA.Service.IService_G
  {
    const string ID_SERVICE_INPUTS = "ServiceInputs";

    /// <summary>
    /// An input stays in this list from the frame its state returns START until a later frame finds
    /// it at END or no longer registered.
    /// </summary>
    public List<Enum> OrderedInputs { get; } = new List<Enum>();

    #region IService_G
    List<Type> TELSALIA.Service.IService_G.Dependencies { get; }
    #endregion

    #region MonoBehaviour

    private Dictionary<Enum, InputState_G> InputStates { get; } = new Dictionary<Enum, InputState_G>();

    #region Awake OnDestroy Update

    void Awake()
    {
      TELSALIA.Service.Services_G.Add<IInputsService_G>(this);
    }

    void OnDestroy()
    {
      TELSALIA.Service.Services_G.Remove<IInputsService_G>(this);
    }

    void Update()
    {
      // The removal pass runs before the states are updated, so an input that reached END in the
      // previous frame is dropped before END advances to NONE. i-- re-examines the slot the next
      // element shifted into: with [A, B, C] and B ended, B is removed at i = 1, C moves to index
      // 1, and i goes back to 0 so the loop reaches C next.
      for (int i = 0; i < OrderedInputs.Count; i++)
      {
        if (TryRemoveOrderedInput(OrderedInputs[i]))
        {
          i--;
        }
      }

      foreach (InputState_G inputState in InputStates.Values)
      {
        // Only the START return, which happens once per activation, appends, so an input is not
        // listed twice for one press.
        if (inputState.UpdateState(ID_SERVICE_INPUTS) == InputStatus_G.START)
        {
          AddOrderedInput(inputState);
        }
      }

      Debug_G.AddLog("OrderedInputs", string.Join("|", OrderedInputs));
    }

    #endregion

    #region Removes & Adds

    private bool TryRemoveOrderedInput(Enum _inputEnum)
    {
      // Inputs whose state has been unregistered are removed as well as those at END.
      if (InputStates.ContainsKey(_inputEnum)
        && InputStates[_inputEnum].InputStatus != InputStatus_G.END)
      {
        return false;
      }

      OrderedInputs.Remove(_inputEnum);
      return true;
    }

    private void AddOrderedInput(InputState_G _inputState)
    {
      OrderedInputs.Add(_inputState.GetInput());
    }

    #endregion

    #endregion

    #region IInputsService_G

    InputState_G IInputsService_G.GetInputState(Enum _input)
    {
      // Throws KeyNotFoundException if the input was never registered or has been unregistered.
      return InputStates[_input];
    }

    CombinationData_G IInputsService_G.GetCombinationData(Combination_G _combination)
    {
      CombinationData_G combinationData = new CombinationData_G()
      {
        Source = _combination
      };

      // Both the main and the additional inputs of the combination must be registered, since each
      // is looked up directly.
      foreach (Enum input in _combination.InputCombination)
      {
        combinationData.SetData(input, InputStates[input].Value);
        combinationData.SetStatus(input, InputStates[input].InputStatus);
      }

      foreach (Enum input in _combination.InputCombinationAdditional)
      {
        combinationData.SetData(input, InputStates[input].Value);
        combinationData.SetStatus(input, InputStates[input].InputStatus);
      }

      return combinationData;
    }

    void IInputsService_G.RegisterInput(IEnumerable<Enum> _inputs)
    {
      foreach (Enum input in _inputs)
      {
        InputState_G inputState;

        // The first registration creates the state through Utils_G.GetInputState, and later
        // registrations share it and raise Stack. Registering A twice gives Stack 2, so the first
        // unregister keeps the state and the second removes it.
        if (!InputStates.TryGetValue(input, out inputState))
        {
          inputState = Utils.Utils_G.GetInputState(input);
          InputStates.Add(input, inputState);
        }

        inputState.Stack++;
      }
    }

    void IInputsService_G.UnregisterInput(IEnumerable<Enum> _inputs)
    {
      foreach (Enum input in _inputs)
      {
        InputState_G inputState = InputStates[input];
        inputState.Stack--;

        if (InputStates[input].Stack == 0)
        {
          // Once the last user unregisters, the state is dropped, and a later registration creates
          // a new one.
          InputStates.Remove(input);
        }
      }
    }
    #endregion
  }
}
