/*
 * Declares the input service, which takes inputs as enum values. Inputs are registered or
 * unregistered in batches, then queried for their state or combination data.
 */
using System;
using System.Collections.Generic;
using TELSALIA.Service;

namespace TELSALIA.API
{
    public interface IInputsService_G : IService_G
    {
        List<Enum> OrderedInputs { get; }
        
        Input.InputState_G GetInputState(Enum _input);
        Input.CombinationData_G GetCombinationData(Input.Combination_G _combination);

        void RegisterInput(IEnumerable<Enum> _inputs);
        void UnregisterInput(IEnumerable<Enum> _inputs);
    }
}
