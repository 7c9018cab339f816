/*
 * Holds, for one combination, a status per input and a bag of extra values per key.
 * CombinaisonState_G reads the statuses, and callbacks read the values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Input
{
    public class CombinationData_G
    {
        public Combination_G? Source { get; set; }

        private Dictionary<Enum, InputStatus_G> Status { get; set; } = new Dictionary<Enum, InputStatus_G>();
        private Dictionary<Enum, object> Datas { get; set; } = new Dictionary<Enum, object>();

        /// <summary>
        /// Throws KeyNotFoundException for an input with no status set; GetStatus in
        /// CombinaisonState_G relies on every matched combination input having one.
        /// </summary>
        public InputStatus_G GetStatus(Enum _key){
            return Status[_key];
        }
        public void SetStatus(Enum _key, InputStatus_G _value){
            Status[_key] = _value;
        }

        /// <summary>
        /// The stored object is cast to T, so a wrong type throws InvalidCastException and a
        /// missing key throws KeyNotFoundException.
        /// </summary>
        public T GetData<T>(Enum _key){
            return (T)Datas[_key];
        }
        public void SetData(Enum _key, object _value){
            Datas[_key] = _value;
        }

        /// <summary>
        /// Mouse values are stored in Datas under MouseInput_G keys.
        /// </summary>
        public Vector3 MousePosition { get { return GetData<Vector3>(MouseInput_G.MOUSE_POSITION); } set { SetData(MouseInput_G.MOUSE_POSITION, value); } }
        public Vector2 MouseDeltaPosition { get { return GetData<Vector2>(MouseInput_G.MOUSE_DELTA_POSITION); } set { SetData(MouseInput_G.MOUSE_DELTA_POSITION, value); } }
        public float MouseWheelValue { get { return GetData<float>(MouseInput_G.MOUSE_WHEEL); } set { SetData(MouseInput_G.MOUSE_WHEEL, value); } }

        public override string ToString()
        {
            string r = string.Empty;
            // Lists only the extra values, one per line, and leaves out the statuses.
            foreach (var data in Datas)
            {
                r += $"{data.Key}" + " - " +  $"{data.Value}" + "\n";
            }
            return r;
        }


    }
}
