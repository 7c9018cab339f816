/*
 * Asset holding the hex terrain settings and two hexagon templates; edits made in the inspector
 * fire a change event so listeners can react.
 */
using TELSALIA;
using TELSALIA.Events;
using TELSALIA.Grid.Hex;
using Main;
using UnityEngine;

[CreateAssetMenu(fileName = "TerrainConfiguration", menuName = "Main/TerrainConfiguration")]
public class TerrainConfiguration : ScriptableObject
{
    public enum TerrainShape { CIRCLE }

    [SerializeField, Range(2, 15)] public int m_generateDistance = 5;
    public TerrainShape m_terrainShape;
    public ColorStyle m_colorStyle;

    [SerializeField] private HexagonPiece m_hexagonTemplate;
    [SerializeField] private HexagonPiece m_hexagonEdgeTemplate;

    private void OnValidate() => EventSystem_G.FireEvent(new ScriptableObjectChanged_Evt(this), false);

    public bool IsValid() => m_hexagonTemplate != null && m_hexagonEdgeTemplate != null;
    /// <summary>
    /// For example, with a distance of 5, a cell 5 steps from Zero gets the edge template, while
    /// cells at 4 or 6 get the normal one.
    /// </summary>
    public HexagonPiece GetTemplate(HexCoordinates_G _coordinates) => _coordinates.DistanceTo(HexCoordinates_G.Zero) != m_generateDistance ? m_hexagonTemplate : m_hexagonEdgeTemplate;
}
