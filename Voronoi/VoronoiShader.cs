using UnityEngine;
using System.Collections.Generic;
using TELSALIA.Utils;

namespace Voronoi
{
    /// <summary>
    /// A class to hold reference to shader and update parameters
    /// </summary>
    public class VoronoiShader
    {
        /// <summary>
        /// Upper bound on centres sent to the shader; input entries past this index are dropped.
        /// </summary>
        private const int MAX_ARRAY_COUNT = 100;
        
        // Properties ids
        private static readonly int CENTROID_COUNT = Shader.PropertyToID("_CentroidCount");
        private static readonly int POSITION_ARRAY = Shader.PropertyToID("_PositionArray");
        private static readonly int COLOR_ARRAY = Shader.PropertyToID("_ColorArray");
        
        
        /// <summary>
        /// Update the given shader
        /// </summary>
        /// <param name="_material">Shader to update</param>
        /// <param name="_centroidPositions">xy positions for each centroid</param>
        /// <param name="_colors">List of colors corresponding to each centroid</param>
        public static void UpdateShader(Material _material, List<Vector3> _centroidPositions, List<Color> _colors)
        {
            // Check if input is null; pass 0 to the shader if so
            if (_centroidPositions == null)
            {
                // A zero count leaves the arrays set earlier in place, but the shader is told to
                // use none of them.
                _material.SetInt(CENTROID_COUNT, 0);
                return;
            }

            // Example: 150 centres gives a count of 100, and 40 centres gives 40.
            int count = Mathf.Min(_centroidPositions.Count, MAX_ARRAY_COUNT);
            
            // Update centroid count
            _material.SetInt(CENTROID_COUNT, count);

            // Structure list with xy positions and the color respectively
            var positions = new Vector4[MAX_ARRAY_COUNT];
            // Both arrays are always sized to the maximum, because Unity fixes a material's array
            // length on its first set.
            var colors = new Vector4[MAX_ARRAY_COUNT];
            for (int i = 0; i < count; i++)
            {
                positions[i] = _centroidPositions[i].ToVector4();
                // _colors must hold at least count entries, or this index throws.
                colors[i] = _colors[i].ToVector4();
            }

            // Update shader values
            _material.SetVectorArray(POSITION_ARRAY, positions);
            _material.SetVectorArray(COLOR_ARRAY, colors);
        }
    }
}
