/*
 * Keeps a registry of service instances keyed by their runtime type, plus a reverse map from each
 * declared dependency type to the services that list it. AddService first stores the instance,
 * then walks its Dependencies. Any dependency type not yet registered gets a null slot in
 * Services, which a later registration of that type overwrites. Callers reading Services must
 * expect null for dependencies that were declared but never added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Service
{
    public class ServiceGraph : MonoBehaviour
    {
        //==========================
        // INSTANCE
        private Dictionary<Type, IService_G> Services { get; } = new Dictionary<Type, IService_G>();

        //==========================
        // DEPENDENCIES
        private Dictionary<Type, List<IService_G>> ParentToChildrenDependencies { get; } = new Dictionary<Type, List<IService_G>>();

        //==========================
        // GETTER & SETTER

        public void AddService<ServiceType>(ServiceType _instance) where ServiceType : IService_G
        {
            AddInstance(_instance);
            AddDependencies(_instance);
        }

        private void AddInstance(IService_G _instance)
        {
            // Keyed by the concrete runtime type rather than the generic ServiceType, so
            // registering through an interface still files under the class; a second instance of
            // the same type replaces the first.
            Type _type = _instance.GetType();
            Services[_type] = _instance;
        }

        private void AddDependencies(IService_G _instance)
        {
            foreach (var _dependency in _instance.Dependencies)
            {
                //Add empty services as buffer, in case dependency service is needed but not instantiate.
                if (!Services.ContainsKey(_dependency))
                    Services.Add(_dependency, null);

                // Each dependency type owns one list; a service that names the same dependency
                // twice is added to it twice.
                if (!ParentToChildrenDependencies.TryGetValue(_dependency, out List<IService_G> _list))
                {
                    _list = new List<IService_G>();
                    ParentToChildrenDependencies.Add(_dependency, _list);
                }
                _list.Add(_instance);
            }
        }
    }
}
