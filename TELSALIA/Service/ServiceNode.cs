/*
 * Plain pair of a service type and its instance, without behaviour.
 */
using System;

namespace TELSALIA.Service
{
    public class ServiceNode
    {
        public Type ServiceType { get; set; }
        public IService_G Instance { get; set; }
    }
}
