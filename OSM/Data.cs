/*
 * Plain containers filled by the OSM parser: the area's latitude and longitude limits, nodes keyed
 * by id, and ways keyed by id, each way listing its node ids in order.
 */
using System.Collections.Generic;

namespace OSM {
	/// <summary>
	/// Latitude and longitude limits of the area; the limits are inside.
	/// </summary>
	public struct Bounds {
		public float minLat;
		public float maxLat;
		public float minLong;
		public float maxLong;

		public bool IsInside( NodeData _node ) {
			// Inclusive on all four sides, so a node lying exactly on maxLat counts as inside.
			return minLat <= _node.m_latitude && _node.m_latitude <= maxLat && minLong <= _node.m_longitude && _node.m_longitude <= maxLong;
		}
	}

	public struct WayID {
		private string ID;
		public WayID(string _id) {
			ID = _id;
		}

		public override string ToString() {
			return ID;
		}
	}

	public struct NodeData {
		public NodeID m_ID;
		public float m_longitude;
		public float m_latitude;
	}

	public struct WayData {
		public WayID m_ID;
		public List<NodeID> m_nodeIDs;
		public bool m_oneWay;
		public float m_maxSpeed;

		/// <summary>
		/// Starts two-way, at Helper.DEFAULT_MAX_SPEED, with an empty node list; copies of this
		/// struct share that one list.
		/// </summary>
		public WayData( WayID _id ) {
			m_ID = _id;
			m_nodeIDs = new List<NodeID>();
			m_oneWay = false;
			m_maxSpeed = Helper.DEFAULT_MAX_SPEED;
		}
	}

	public class OSMData {
		public Bounds m_bounds;
		public Dictionary<NodeID, NodeData> m_nodesData;
		public Dictionary<WayID, WayData> m_waysData;
	}
}
