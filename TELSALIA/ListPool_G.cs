/*
 * Static pool of lists per element type. Add clears a list and stacks it for reuse, and Get pops a
 * stacked list or creates a new one when the stack is empty.
 */
using System.Collections.Generic;

namespace TELSALIA
{
    public static class ListPool_G<T>
    {
        /// <summary>
        /// A list must not be used after Add, since Get may hand the same instance to other code.
        /// </summary>
        public static void Add(List<T> list)
        {
            list.Clear();
            m_stack.Push(list);
        }

        public static List<T> Get()
		{
            if (m_stack.Count > 0)
            {
                return m_stack.Pop();
            }
            return new List<T>();
        }

        static Stack<List<T>> m_stack = new Stack<List<T>>();
    }
}
