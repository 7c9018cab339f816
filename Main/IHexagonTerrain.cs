using TELSALIA.Grid.Hex;
using TELSALIA.Service;
using UnityEngine;

namespace Main
{
    /// <summary>
    /// The order is the shader's _COLOR_STYLE value.
    /// </summary>
    public enum ColorStyle
    {
        DISCOVER_CENTER,
        ALL,
        DISCOVER_PATH,
        HEIGHT_MAP,
    }

    /// <summary>
    /// Service giving the colour of a tile of the hub's terrain.
    /// </summary>
    public interface IHexagonTerrain : IService_G
    {
        void ChangeColorStyle(ColorStyle _colorStyle);
        Color GetColorTone(HexCoordinates_G _coordinates);
    }
}
