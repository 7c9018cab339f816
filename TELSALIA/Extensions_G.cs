/*
 * Display-text helpers for strings and enums, a transform distance helper and a flag enumerator.
 * Both case converters split on spaces and underscores, drop empty pieces, lower-case each word
 * and join the words with single spaces. They differ only in whether every word or just the first
 * is capitalized.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA
{
    public static class Extensions_G
    {
        /// <summary>
        /// World-space distance between the two transforms' positions.
        /// </summary>
        public static float Distance(this Transform _reference, Transform _target)
        {
            return Vector3.Distance(_reference.position, _target.position);
        }

        /// <summary>
        /// Converts LOADER_LAYER to Loader Layer
        /// </summary>
        public static string ToCamelCase(this Enum _value)
        {
            return ToCamelCase(_value.ToString());
        }

        /// <summary>
        /// Converts loader_layer to Loader Layer
        /// </summary>
        public static string ToCamelCase(this string _str)
        {
            string camelCase = string.Empty;
            // RemoveEmptyEntries collapses runs of separators, so word[0] below always exists;
            // _LOADER__LAYER_ gives Loader Layer.
            string[] values = _str.Split(new[] { ' ', '_' }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < values.Length; i++)
            {
                var word = values[i];
                word = word.ToLower();
                // ToLower uses the current culture, while the first letter is upper-cased with the
                // invariant culture.
                word = char.ToUpperInvariant(word[0]) + word.Substring(1);
                camelCase += word;
                if (i != values.Length - 1)
                {
                    camelCase += " ";
                }
            }
            // Empty input, or input made only of separators, returns an empty string.
            return camelCase;
        }

        /// <summary>
        /// Converts loader_layer to Loader layer
        /// </summary>
        public static string ToNormalCase(this string _str)
        {
            string normalCase = string.Empty;
            string[] values = _str.Split(new[] { ' ', '_' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < values.Length; i++)
            {
                string word = values[i];
                word = word.ToLower();
                // Only the first word is capitalized, so loader_LAYER gives Loader layer.
                if (i == 0)
                {
                    word = char.ToUpperInvariant(word[0]) + word.Substring(1);
                }
                normalCase += word;
                if (i != values.Length - 1)
                {
                    normalCase += " ";
                }
            }
            return normalCase;
        }

        /// <summary>
        /// Yields every defined value whose bits are all set in _input, including combined members
        /// and any zero-valued member, since HasFlag reports zero as present.
        /// </summary>
        public static IEnumerable<Enum> GetFlags(Enum _input)
        {
            foreach (Enum value in Enum.GetValues(_input.GetType()))
            {
                if (_input.HasFlag(value))
                {
                    yield return value;
                }
            }
        }
    }
}
