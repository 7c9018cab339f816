/*
 * Maps a type argument to one item of base type T. The key is typeof(U) as known at the call site,
 * not the item's runtime type.
 */
using System;
using System.Collections.Generic;

namespace TELSALIA
{
    public class TyppedDictionary<T>
    {
        #region Accessors and Mutators

        public Dictionary<Type, T> TyppedMap { get; } = new Dictionary<Type, T>();

        #endregion

        #region Public API

        /// <summary>
        /// Dictionary.Add throws if the type is already present. An object of a derived class
        /// passed as T is stored under T's key.
        /// </summary>
        public void Add<U>(U _item) where U : T
        {
            TyppedMap.Add(typeof(U), _item);
        }

        public void Remove<U>() where U : T
        {
            TyppedMap.Remove(typeof(U));
        }

        public U Get<U>() where U : T
        {
            // Throws KeyNotFoundException when the type is absent; Contains can check first.
            return (U)TyppedMap[typeof(U)];
        }

        public bool Contains<U>() where U : T
        {
            return TyppedMap.ContainsKey(typeof(U));
        }

        #endregion
    }
}
