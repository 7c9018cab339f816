/*
 * Base contract for services: each service lists the types it depends on.
 */
using System;
using System.Collections.Generic;

namespace TELSALIA.Service
{
    public interface IService_G
    {
        List<Type> Dependencies { get; }
    }
    
}
