/*
 * Per-tile component. It forwards colour style events to its material as a shader integer. When a
 * collider carrying CharacterFoot enters its trigger, it asks the IHexagonTerrain service for a
 * colour for its hex coordinate and applies it.
 */
using TELSALIA.Events;
using TELSALIA.Grid.Hex;
using TELSALIA.Service;
using TELSALIA.Utils;
using UnityEngine;

namespace Main
{
    public class HexagonListener : MonoBehaviour, IControllerColliderNotifier
    {
        [SerializeField]
        private MeshRenderer m_meshRenderer;

        private void Awake()
        {
            Singleton_G<EventSystem_G<ChangeColorStyle_Evt>>.Instance.RegisterListener(ChangeColorStyle_Rcv);
        }

        private void OnDestroy()
        {
            // Unregistered on destroy so the event system holds no callback to a destroyed tile.
            Singleton_G<EventSystem_G<ChangeColorStyle_Evt>>.Instance.UnregisterListener(ChangeColorStyle_Rcv, true);
        }


        private void ChangeColorStyle_Rcv(ChangeColorStyle_Evt _data)
        {
            // Reading .material gives this renderer its own material instance, so only this tile
            // changes.
            m_meshRenderer.material.SetInt("_COLOR_STYLE", (int)_data.ColorStyle);
        }

        void IControllerColliderNotifier.OnControllerColliderHitReceiver(ControllerColliderHit _hit)
        {
        }

        private void OnTriggerEnter(Collider other)
        {
            // Colliders without a CharacterFoot component are ignored, so only the character's
            // feet colour a tile.
            if(other.GetComponent<CharacterFoot>() == false)
            {
                return;
            }

            // The coordinate is computed from the tile's world position each time, not read from a
            // HexagonPiece.
            HexCoordinates_G coordinates = HexCoordinates_G.FromWorldPosition(transform.position);
            m_meshRenderer.material.SetColor("_Main_color", Services_G.Get<IHexagonTerrain>().GetColorTone(coordinates));
        }
    }
}
