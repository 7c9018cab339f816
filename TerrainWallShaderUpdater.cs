/*
 * Each frame writes the player's position into the SourcePosition property of the shared materials
 * of every edge hexagon piece under this object.
 */
using UnityEngine;

public class TerrainWallShaderUpdater : MonoBehaviour
{
    private static readonly int SourcePosition = Shader.PropertyToID("SourcePosition");
    [SerializeField] private Transform m_player;

    private Main.HexagonPiece[] HexagonPieces { get; set; }

    /// <summary>
    /// Collected once, so children added later are not updated.
    /// </summary>
    private void Awake() => HexagonPieces = GetComponentsInChildren<Main.HexagonPiece>();

    private void Update()
    {
        foreach (var piece in HexagonPieces)
            if (piece.m_isEdge)
                foreach (var meshRenderer in piece.m_meshRenderers)
                    meshRenderer.sharedMaterial.SetVector(SourcePosition, m_player.position);
    }
}
