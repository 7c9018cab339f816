/*
 * Immutable two-field value type with a static Create helper that infers the type arguments.
 * Inside the TELSALIA namespace these names take precedence over System's Tuple types.
 */
using System;

namespace TELSALIA
{
    public struct Tuple<T1, T2>
    {
        #region Public API

        /// <summary>
        /// Readonly fields fix both values at construction; default(Tuple&lt;T1,T2&gt;) holds the
        /// default of each type.
        /// </summary>
        public readonly T1 Item1;
        public readonly T2 Item2;

        #endregion

        // Define a constructor
        public Tuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }

    public static class Tuple
    {
        #region Public API

        public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
        {
            return new Tuple<T1, T2>(item1, item2);
        }

        #endregion
    }
}
