/*
 * A stack of inactive copies of one template; when the stack runs dry, the template is cloned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Pool.Module
{
    public class GameObjectPool_G
    {
        // FIELDS
        //================================
        GameObject Template { get; set; }
        /// <summary>
        /// Hash of the template object, not of any pooled copy.
        /// </summary>
        public int HashTemplate => Template.GetHashCode();
        //----------------

        readonly Stack<GameObject> Stack = new();

        // METHODS
        //================================
        public GameObjectPool_G(GameObject _template)
        {
            Template = _template;
        }

        public void Add(GameObject _gameObject)
        {
            Stack.Push(_gameObject);
        }
        public GameObject Get()
        {
            if(Stack.Count == 0)
            {
                // Keeping the template's name drops Unity's "(Clone)" suffix, so the copy maps
                // back to the same pool key in GameObjectPools_G.
                GameObject clone = Object.Instantiate(Template);
                clone.name = Template.name;
                return clone;
            }

            return Stack.Pop();
        }
        /// <summary>
        /// Destroys only the objects still in the stack; copies handed out by Get stay alive.
        /// </summary>
        public void Clear()
        {
            while(Stack.Count != 0)
            {
                Object.Destroy(Stack.Pop());
            }
        }
    }
}
