using System.Collections.Generic;
using TELSALIA.Events;

namespace OSM {
	/// <summary>
	/// The two end nodes of the current selection.
	/// </summary>
	public class OnNodesSelected_Evt : EventInfo_G {
		public NodeID From { get; private set; }
		public NodeID To { get; private set; }

		public OnNodesSelected_Evt( NodeID _from, NodeID _to ) : base(null) {
			From = _from;
			To = _to;
		}
	}

	/// <summary>
	/// Nodes that are junctions, each with its neighbours; the other nodes are hidden.
	/// </summary>
	public class HideNoThroughNodes_Evt : EventInfo_G {
		public Dictionary<NodeID, List<NodeID>> NeighborMapping { get; private set; }

		public HideNoThroughNodes_Evt( Dictionary<NodeID, List<NodeID>> _neighborMapping ) : base(null) {
			NeighborMapping = _neighborMapping;
		}
	}

	public class OnNodeClicked_Evt : EventInfo_G {
		public NodeID NodeID { get; private set; }

		public OnNodeClicked_Evt( NodeID _nodeID ) : base(null) {
			NodeID = _nodeID;
		}
	}
}
