using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.InputSystem;

namespace ConvexHull
{
    /// <summary>
    /// Per-point state while the hull is built; every value but IDLE has its own inline comment, so
    /// IDLE is the only state outside processing.
    /// </summary>
    public enum PointStatus
    {
        IDLE,           // Not being processed for the Hull
        UNVISITED,      // This point hasn't been visited yet
        SELECTED,       // This point has been finally selected to form the Hull
        BARYCENTER,     // This point has been discarded because it's in the Hull's barycenter 
        INSIDE_HULL,    // This point has been discarded because it's inside the Hull
        DEFINE_HULL,    // This point has been selected and defines the complete Hull
    }

    /// <summary>
    /// INVALID comes first, so a default-initialised Shape is INVALID rather than a real shape.
    /// </summary>
    public enum Shape
    {
        INVALID,                        // Invalid Shape
        CUBE,                           // Generate Cubes
        SPHERE,                         // Generate Spheres
        CUSTOM_MESH,                    // Generate a Custom 3d Mesh
    }
}
