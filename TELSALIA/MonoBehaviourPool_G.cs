/*
 * Static pool per component type. SetPrefab must run first to set the root that holds inactive
 * instances and the prefab to clone. Add deactivates an instance and moves it under that root, and
 * Get reuses a stacked instance or instantiates the prefab. The Get overloads then reparent the
 * instance, set its active state and set its position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA
{
    public static class MonoBehaviourPool_G<T> where T : MonoBehaviour
    {
        #region Accessors and Mutators

        static GameObject Root { get; set; } = null;
        static GameObject Prefab { get; set; } = null;

        #endregion

        #region Public API

        /// <summary>
        /// Calling again replaces the root and prefab for this type, and instances already stacked
        /// stay in the pool.
        /// </summary>
        public static void SetPrefab(GameObject _root, GameObject _prefab)
        {
            Root = _root;
            Prefab = _prefab;

            // Hiding the prefab makes clones from Instantiate start inactive as well.
            HideElement(_prefab);
        }

        public static void Add(T _element)
        {
            m_stack.Push(_element);

            HideElement(_element.gameObject);
        }

        /// <summary>
        /// Requires Root, so it only works after SetPrefab has run.
        /// </summary>
        static void HideElement(GameObject _gameObject)
        {
            _gameObject.SetActive(false);
            _gameObject.transform.SetParent(Root.transform);
        }

        /// <summary>
        /// Popped instances were hidden by Add and clones come from the hidden prefab, so both come
        /// back inactive until a caller activates them.
        /// </summary>
        public static T Get()
        {
            if (m_stack.Count > 0)
            {
                return m_stack.Pop();
            }
            // GetComponent returns null if the prefab has no T component.
            return GameObject.Instantiate(Prefab).GetComponent<T>();
        }

        public static T Get(Transform _rootToAttach, bool _isActive)
        {
            T element = Get();
            // SetParent keeps the world position by default, so the position overload then moves
            // it explicitly.
            element.transform.SetParent(_rootToAttach);
            element.gameObject.SetActive(_isActive);
            return element;
        }

        public static T Get(Transform _attachRoot, bool _isActive, Vector3 _position)
        {
            T element = Get(_attachRoot, _isActive);
            element.transform.position = _position;
            return element;
        }

        #endregion

        #region Variables

        static Stack<T> m_stack = new Stack<T>();

        #endregion
    }
}
