/*
 * A Unity asset naming the OSM file and an area around m_center, where x is longitude and y is
 * latitude.
 */
using UnityEngine;

namespace OSM {
	[CreateAssetMenu(fileName = "Location", menuName = "OSM/Location")]
	public class Location : ScriptableObject{
		public string m_folderPath = "D:/Temp/torvotor/OSM";
		public string m_fileName = "map.osm";

		public string m_displayName = "Torvotor Studio";
		public Vector2 m_center;
		[Range(0, 0.5f)]
		public float m_longitudeOffset;

		public Bounds GetBounds() {
			// The half-height follows the screen aspect: offset 0.1 at 1920x1080 gives 0.05625.
			float latitudeOffset = m_longitudeOffset * Screen.height / Screen.width;
			
			return new Bounds {
				minLat = m_center.y - latitudeOffset,
				maxLat = m_center.y + latitudeOffset,
				minLong = m_center.x - m_longitudeOffset,
				maxLong = m_center.x + m_longitudeOffset
			};
		}
	}
}
