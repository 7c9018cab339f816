using TELSALIA;
using TELSALIA.Events;
using TELSALIA.Grid.Hex;
using TELSALIA.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Main
{
    public class TerrainGenerator : MonoBehaviour
    {
        [SerializeField]
        private TerrainConfiguration m_terrainConfiguration = default;

        [SerializeField]
        private List<HexagonPiece> m_tiles = new List<HexagonPiece>();


        /// <summary>
        /// Unregistered first so repeated validations leave only one listener.
        /// </summary>
        private void OnValidate()
        {
            Singleton_G<EventSystem_G<ScriptableObjectChanged_Evt>>.Instance.UnregisterListener(ScriptableObjectChanged_Rcv, false);
            Singleton_G<EventSystem_G<ScriptableObjectChanged_Evt>>.Instance.RegisterListener(ScriptableObjectChanged_Rcv);
            OnValidateInternal();
        }

        private void OnDestroy()
        {
            Singleton_G<EventSystem_G<ScriptableObjectChanged_Evt>>.Instance.UnregisterListener(ScriptableObjectChanged_Rcv, false);
        }


        /// <summary>
        /// Rebuilds only when the changed asset is this generator's own configuration.
        /// </summary>
        private void ScriptableObjectChanged_Rcv(ScriptableObjectChanged_Evt _data)
        {
            if (_data.ScriptableObject != m_terrainConfiguration)
            {
                return;
            }

            OnValidateInternal();
        }

        private void OnValidateInternal()
        {
            // The list is rebuilt from the children first, so tiles added or deleted by hand are
            // picked up.
            UpdateCurrentTiles();

            if(m_terrainConfiguration == null || m_terrainConfiguration.IsValid() == false)
            {
                return;
            }

            // For every HexagonPiece in scene (that has been generate)
            // If this HexagonPiece is a part of the terrain, it won't be removed from scene
            // Otherwise it will be
            // Result of this will be in toRemove
            HashSet<HexagonPiece> tilesToRemove = new HashSet<HexagonPiece>();
            
            // Any other shape leaves the set empty, so nothing is removed or created.
            if(m_terrainConfiguration.m_terrainShape == TerrainConfiguration.TerrainShape.CIRCLE)
                GenerateHexagons(tilesToRemove);

            // Remove all Terrain that is not use (Find out below)
            m_tiles.RemoveAll(_x => tilesToRemove.Contains(_x));

            // I can't use Destroy in OnValidate, so we use a self destroy script to move the object outside from the terrain
            // Be sure that you didn't remove this parent object
            foreach (var tile in tilesToRemove)
            {
                tile.gameObject.AddComponent<SelfDestroy_G>();
            }
        }

        private void UpdateCurrentTiles()
        {
            m_tiles.Clear();

            // Children without a HexagonPiece are not tiles and are left out.
            foreach (Transform child in this.transform)
            {
                var piece = child.GetComponent<HexagonPiece>();
                if (piece != null)
                {
                    m_tiles.Add(piece);
                }
            }
        }

        private void GenerateHexagons(HashSet<HexagonPiece> _tilesToRemove)
        {
            // Start by marking every tile for removal; the loop takes back the ones that are still
            // wanted.
            _tilesToRemove.UnionWith(m_tiles);

            // For every Neighbor we want
            foreach (HexCoordinates_G coordinates in HexMetrics_G.GetNeighborCoordinates(HexCoordinates_G.Zero, m_terrainConfiguration.m_generateDistance))
            {
                // Is there already a tile that is at this position if so dont instanciate one (You don't need one)
                // The result of this IF (RemoveWhere == true) will be : "I didnt find a HexagonPiece in this coordinates that I want"
                // Inside the namely we search : "Is the current Hex position is the one we want?"
                if (_tilesToRemove.RemoveWhere(_x => HexCoordinates_G.FromWorldPosition(_x.transform.position) == coordinates) == 0)
                {
                    // The configuration supplies a template per coordinate, placed at the grid's
                    // world position under this object.
                    HexagonPiece piece = Instantiate(m_terrainConfiguration.GetTemplate(coordinates), coordinates.GetWorldPosition(), Quaternion.identity, transform);
                    piece.m_hexCoordinates = coordinates;
                    m_tiles.Add(piece);
                }
            }
        }
    }
}
