using System;
using System.Collections.Generic;

namespace TELSALIA.Service
{
    /// <summary>
    /// Global registry of services, one instance per service type, keyed by the type argument
    /// (an interface such as ILoading), each held in a ServiceNode.
    /// </summary>
    public static class Services_G
    {
        private static Dictionary<Type, ServiceNode> Nodes { get; } = new Dictionary<Type, ServiceNode>();

        /// <summary>
        /// Registers the instance as the service of type T; a later instance replaces the earlier.
        /// </summary>
        public static void Add<T>(T _instance) where T : IService_G
        {
            Nodes[typeof(T)] = new ServiceNode { ServiceType = typeof(T), Instance = _instance };
        }

        /// <summary>
        /// Unregisters the service of type T, only when it is still this instance.
        /// </summary>
        public static void Remove<T>(T _instance) where T : IService_G
        {
            if (Nodes.TryGetValue(typeof(T), out ServiceNode _node) && ReferenceEquals(_node.Instance, _instance))
            {
                Nodes.Remove(typeof(T));
            }
        }

        /// <summary>
        /// The service of type T, or null when none is registered.
        /// </summary>
        public static T Get<T>() where T : IService_G
        {
            return Nodes.TryGetValue(typeof(T), out ServiceNode _node) ? (T)_node.Instance : default;
        }

        public static bool Has<T>() where T : IService_G => Nodes.ContainsKey(typeof(T));
    }
}
