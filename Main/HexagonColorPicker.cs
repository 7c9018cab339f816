/*
 * Serves tile colours to the rest of the scene. It registers itself as the IHexagonTerrain service
 * and listens for colour style events, which store the new style and restart the path sequence.
 * GetColorTone picks a gradient colour for a hex coordinate according to the current style.
 */
using TELSALIA.Events;
using TELSALIA.Grid.Hex;
using TELSALIA.Service;
using TELSALIA.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Main
{
    public class HexagonColorPicker : MonoBehaviour, IHexagonTerrain, IService_G
    {
        [SerializeField]
        private Gradient m_gradient;

        [SerializeField]
        private TerrainConfiguration m_terrainConfiguration;

        public List<Type> Dependencies { get => new List<Type>(); }

        /// <summary>
        /// Gradient position for the next DISCOVER_PATH query; it wraps between 0 and 1.
        /// </summary>
        private float DiscoverPathPercent { get; set; }


        private void Start()
        {
            Services_G.Add<IHexagonTerrain>(this);
            Singleton_G<EventSystem_G<ChangeColorStyle_Evt>>.Instance.RegisterListener(ChangeColorStyle_Rcv);
        }


        private void OnDestroy()
        {
            Singleton_G<EventSystem_G<ChangeColorStyle_Evt>>.Instance.UnregisterListener(ChangeColorStyle_Rcv);
            Services_G.Remove<IHexagonTerrain>(this);
        }

        /// <summary>
        /// Goes through the interface method so that events and direct calls share the same reset
        /// behaviour.
        /// </summary>
        private void ChangeColorStyle_Rcv(ChangeColorStyle_Evt _data) => ((IHexagonTerrain)this).ChangeColorStyle(_data.ColorStyle);


        void IHexagonTerrain.ChangeColorStyle(ColorStyle _colorStyle)
        {
            m_terrainConfiguration.m_colorStyle = _colorStyle;
            // Restarts the path sequence so a new style always begins at the start of the
            // gradient.
            ResetData();
        }

        private void ResetData()
        {
            DiscoverPathPercent = 0;
        }

        Color IHexagonTerrain.GetColorTone(HexCoordinates_G _coordinates)
        {
            switch(m_terrainConfiguration.m_colorStyle)
            {
                case ColorStyle.DISCOVER_CENTER:
                case ColorStyle.ALL:
                    // The gradient repeats every 7 rings; a tile 10 steps from the centre gives
                    // 10/7 = 1.43, and % 1 leaves 0.43.
                    float percent = _coordinates.DistanceTo(HexCoordinates_G.Zero) / 7f % 1;
                    return m_gradient.Evaluate(percent);

                case ColorStyle.DISCOVER_PATH:
                    // The colour depends on query order, not on the tile: each query returns the
                    // current colour and then moves 0.05 ahead, so twenty queries make one cycle.
                    Color color = m_gradient.Evaluate(DiscoverPathPercent);
                    DiscoverPathPercent = (DiscoverPathPercent + 0.05f) % 1;
                    return color;

                case ColorStyle.HEIGHT_MAP:
                    // A random colour is drawn on every call, so the same tile can differ on each
                    // query.
                    return m_gradient.Evaluate(UnityEngine.Random.value);
            }

            // Any style not handled above gets white.
            return Color.white;
        }
    }
}
