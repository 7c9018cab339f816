/*
 * Describes a combination as an ordered list of inputs plus an unordered set of additional inputs.
 * It serves as a dictionary key through its ordered inputs only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Input
{
    public class Combination_G
    {
        public List<Enum> InputCombination { get; private set; }
        public HashSet<Enum> InputCombinationAdditional { get; private set; }
        public int InputCount { get { return InputCombination.Count; } }
        public Enum GetInput(int _i)
        {
            return InputCombination[_i];
        }
        public Combination_G(List<Enum> _inputCombinaison, HashSet<Enum>? _additionalDatas)
        {
            // Both collections are copied, so later changes to the caller's list or set do not
            // alter a key already stored.
            InputCombination = new List<Enum>(_inputCombinaison);
            InputCombinationAdditional = new HashSet<Enum>(_additionalDatas);
        }



        public override bool Equals(object obj) => Equals(obj as Combination_G);
        public bool Equals(Combination_G? other)
        {
            if (ReferenceEquals(this, other))
                return true;
            if (other == null)
                return false;

            if (InputCount != other.InputCount)
                return false;

            for (int i = 0; i < InputCount; i++)
            {
                if (!InputCombination[i].Equals(other.InputCombination[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// XOR ignores order and cancels duplicates: A/B and B/A share a hash but are unequal, and
        /// A/A hashes to zero. Equal combinations still hash alike, because Equals compares the
        /// same list.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;

            for (int i = 0; i < InputCombination.Count; i++)
            {
                hash ^= InputCombination[i].GetHashCode();
            }

            return hash;
        }
        /// <summary>
        /// Joins the ordered inputs with slashes, for example LeftControl/A.
        /// </summary>
        public override string ToString()
        {
            string r = string.Empty;
            for (int i = 0; i < InputCombination.Count; i++)
            {
                r += $"{InputCombination[i]}";
                if (i < InputCombination.Count - 1) r += "/";
            }
            return r;
        }
    }
}
