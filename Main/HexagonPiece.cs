/*
 * Tile component holding its edge flag, hex coordinate and the mesh renderers it owns.
 */
using TELSALIA.Grid.Hex;
using System.Collections.Generic;
using UnityEngine;

namespace Main
{
    public class HexagonPiece : MonoBehaviour
    {
        public bool m_isEdge = false;

        public HexCoordinates_G m_hexCoordinates = default;

        public List<MeshRenderer> m_meshRenderers = new List<MeshRenderer>();
    }
}
