/*
 * Reads an OpenStreetMap-style XML file as a Unity coroutine and turns it into roads clipped to
 * the given bounds. ParseXMLAsync streams the file once. It hands node elements to ProcessNodeXml,
 * and way elements to ProcessWayXml, which keeps allowed highway ways that touch a node inside the
 * bounds. SplitLoopingWay then cuts ways that revisit a node, and SplitWays cuts ways wherever
 * another kept way ends in their interior. The coroutine yields null at most once per 10000
 * elements and finally yields the OSMData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System.IO;
using System.Xml;

namespace OSM {
	public static class Helper {
		public const float DEFAULT_MAX_SPEED = 15.0f;

		/// <summary>
		/// A way is kept only if its highway tag value is in this set; a way with no highway tag is
		/// rejected.
		/// </summary>
		public static HashSet<string> AllowedHighway { get; } = new HashSet<string> {
			"motorway",
			"trunk",
			"primary",
			"secondary",
			"tertiary",
			"unclassified",
			"residential",
			"motorway_link",
			"trunk_link",
			"primary_link",
			"secondary_link",
			"tertiary_link",
			"living_street",
			"service",
			"track",
			"escape",
			"raceway",

			"mini_roundabout",
			"motorway_junction",
			"rest_area",
			"services"
		};

		public static IEnumerator ParseXMLAsync( string _filePath, Bounds _bounds ) {
			using (FileStream fileStream = new FileStream(_filePath, FileMode.Open, FileAccess.Read))
			using (XmlReader reader = XmlReader.Create(fileStream, new XmlReaderSettings { Async = true }) ) {
				// Nodes are sorted by whether they fall in the bounds. Outside nodes are held only
				// until the end, when those used by a kept way are moved inside.
				Dictionary<NodeID, NodeData> insideNodes = new Dictionary<NodeID, NodeData>();
				Dictionary<NodeID, NodeData> outsideNodes = new Dictionary<NodeID, NodeData>();
				Dictionary<WayID, WayData> waysData = new Dictionary<WayID, WayData>();
				// Maps each node lying strictly between a way's endpoints to the ways passing
				// through it, which is how SplitWays finds where to cut.
				Dictionary<NodeID, List<WayID>> innerNodes = new Dictionary<NodeID, List<WayID>>();
				HashSet<NodeID> nodesInPolygon = new HashSet<NodeID>();

				// All nodes must come before any way, because ProcessWayXml judges a way against
				// insideNodes as it stands at that moment.
				bool isParsingWays = false;
				int elemCount = 0;

				// ReadAsync().Result waits on each read, so reading is synchronous between yields.
				while (reader.ReadAsync().Result) {
					if (reader.NodeType == XmlNodeType.Element) {
						if (reader.Name == "node") {
							if (isParsingWays) {
								Debug.LogError("A way has already been parsed although not all nodes have been parsed yet");
								yield break;
							}

							NodeData? nodeData = ProcessNodeXml(reader);
							++elemCount;

							if (nodeData.HasValue) {
								if (_bounds.IsInside(nodeData.Value)) {
									insideNodes.Add(nodeData.Value.m_ID, nodeData.Value);
								} else {
									outsideNodes.Add(nodeData.Value.m_ID, nodeData.Value);
								}

								if (elemCount % 10000 == 0) {
									Debug.Log($"Process {insideNodes.Count} inside nodes, {outsideNodes.Count} outside nodes and {waysData.Count} ways");
									yield return null;
								}
							}
						} else if (reader.Name == "way") {
							isParsingWays = true;

							WayData? wayData = ProcessWayXml(reader, insideNodes);
							++elemCount;

							if (wayData.HasValue) {
								var splitLoops = SplitLoopingWay(wayData.Value);
								foreach (var singleWay in splitLoops) {
									// SplitLoopingWay can yield pieces without two distinct nodes:
									// way A B B gives [A,B] and [B,B], and the second is dropped
									// here.
									if (singleWay.m_nodeIDs.Count == 0 || singleWay.m_nodeIDs.Count == 1) {
										continue;
									}
									if(singleWay.m_nodeIDs.Count == 2 && singleWay.m_nodeIDs[0].Equals(singleWay.m_nodeIDs[1])) {
										continue;
									}

									waysData.Add(singleWay.m_ID, singleWay);
									nodesInPolygon.UnionWith(singleWay.m_nodeIDs);

									for (int i = 1; i < singleWay.m_nodeIDs.Count - 1; ++i) {
										NodeID nodeID = singleWay.m_nodeIDs[i];
										if (!innerNodes.TryGetValue(nodeID, out List<WayID> wayList)) {
											wayList = new List<WayID>();
											innerNodes.Add(nodeID, wayList);
										}
										wayList.Add(singleWay.m_ID);
									}
								}

								if (elemCount % 10000 == 0) {
									Debug.Log($"Process {insideNodes.Count} inside nodes, {outsideNodes.Count} outside nodes and {waysData.Count} ways");
									yield return null;
								}
							}
						}
					}
				}

				Debug.Log($"Nodes : {insideNodes.Count}+~{nodesInPolygon.Count}");

				// Pulls in outside nodes that kept ways reference, so the node IDs of the returned
				// ways can be looked up in the returned node dictionary.
				foreach (var nodeID in nodesInPolygon) {
					if (!insideNodes.ContainsKey(nodeID)) {
						NodeData nodeData = outsideNodes[nodeID];
						insideNodes.Add(nodeData.m_ID, nodeData);
					}
				}

				outsideNodes.Clear();

				Debug.Log($"Nodes count: {insideNodes.Count} || Ways: {waysData.Count}");

				HashSet<WayID> waysToRemove = new HashSet<WayID>();
				List<WayData> allWaysData = new List<WayData>(waysData.Values);
				// allWaysData is a snapshot, so halves added by SplitWays are not themselves
				// revisited here.
				for (int i = 0; i < allWaysData.Count; ++i) {
					WayData wayData = allWaysData[i];

					// If this way's first or last node lies inside other ways, those ways are cut
					// there. Index 0 is safe because every kept way has at least two nodes.
					if (innerNodes.TryGetValue(wayData.m_nodeIDs[0], out List<WayID> linkedWays)) {
						waysToRemove.UnionWith(SplitWays(linkedWays, wayData.m_nodeIDs[0], innerNodes, waysData));
					}
					if (innerNodes.TryGetValue(wayData.m_nodeIDs[wayData.m_nodeIDs.Count - 1], out linkedWays)) {
						waysToRemove.UnionWith(SplitWays(linkedWays, wayData.m_nodeIDs[wayData.m_nodeIDs.Count - 1], innerNodes, waysData));
					}
				}

				Debug.Log($"Split ways to remove: {waysToRemove.Count}");
				// Drops every way replaced by its halves, including halves that were cut again
				// later.
				foreach (var wayID in waysToRemove) {
					waysData.Remove(wayID);
				}

				Debug.Log($"Nodes count: {insideNodes.Count}");

				yield return new OSMData() {
					m_bounds = _bounds,
					m_nodesData = insideNodes,
					m_waysData = waysData
				};
			}
		}

		/// <summary>
		/// Cuts the way when the next node already appears in the current piece, and starts the new
		/// piece at the node before the repeat so the pieces stay joined. For A B C A, [A,B,C]
		/// becomes _loop_0 and [C,A] becomes _loop_1. A way with no repeat comes back unchanged
		/// under its own ID.
		/// </summary>
		private static List<WayData> SplitLoopingWay(WayData _wayData) {
			List<WayData> result = new List<WayData>();
			List<NodeID> currentNodeIDs = new List<NodeID> { _wayData.m_nodeIDs[0] };

			for(int i = 1; i < _wayData.m_nodeIDs.Count; ++i) {
				if(currentNodeIDs.Contains(_wayData.m_nodeIDs[i])) {
					WayData wayData = new WayData {
						m_ID = new WayID(string.Format("{0}_loop_{1}", _wayData.m_ID, result.Count)),
						m_nodeIDs = new List<NodeID>(currentNodeIDs),
						m_oneWay = _wayData.m_oneWay,
						m_maxSpeed = _wayData.m_maxSpeed
					};
					result.Add(wayData);

					currentNodeIDs.Clear();
					currentNodeIDs.Add(_wayData.m_nodeIDs[i - 1]);
				}
				currentNodeIDs.Add(_wayData.m_nodeIDs[i]);
			}

			if(result.Count == 0) {
				result.Add(_wayData);
			} else {
				WayData wayData = new WayData {
					m_ID = new WayID(string.Format("{0}_loop_{1}", _wayData.m_ID, result.Count)),
					m_nodeIDs = new List<NodeID>(currentNodeIDs),
					m_oneWay = _wayData.m_oneWay,
					m_maxSpeed = _wayData.m_maxSpeed
				};
				result.Add(wayData);
			}

			return result;
		}

		/// <summary>
		/// A node without an id yields null. Coordinates are parsed culture-invariant, so a decimal
		/// point is expected regardless of system locale.
		/// </summary>
		private static NodeData? ProcessNodeXml( XmlReader _reader ) {
			string id = _reader.GetAttribute("id");
			if (id == null) {
				// id is missing, node is ignored
				return null;
			}

			NodeID nodeID = new NodeID(id);
			float lon = float.Parse(_reader.GetAttribute("lon"), CultureInfo.InvariantCulture);
			float lat = float.Parse(_reader.GetAttribute("lat"), CultureInfo.InvariantCulture);

			return new NodeData() {
				m_ID = nodeID,
				m_longitude = lon,
				m_latitude = lat
			};
		}

		/// <summary>
		/// Consumes the way's nd and tag children up to its end tag. The way is returned only if
		/// its highway tag is allowed and at least one nd refers to a node already in _insideNodes.
		/// A visible attribute other than "true" rejects it.
		/// </summary>
		private static WayData? ProcessWayXml(XmlReader _reader, Dictionary<NodeID, NodeData> _insideNodes) {
			string id = _reader.GetAttribute("id");
			if(id == null) {
				// Missing id
				return null;
			}

			string isVisibleString = _reader.GetAttribute("visible");
			if(isVisibleString != null && isVisibleString != "true") {
				// Not visible
				return null;
			}

			WayID wayID = new WayID(id);
			WayData newWay = new WayData(wayID);

			bool isAccepted = false;
			bool isInside = false;
			// Parse way data
			while (_reader.ReadAsync().Result) {
				if(_reader.NodeType == XmlNodeType.Element) {
					if(_reader.Name == "nd") {
						string refId = _reader.GetAttribute("ref");

						if (!string.IsNullOrEmpty(refId)) {
							NodeID nodeID = new NodeID(refId);
							newWay.m_nodeIDs.Add(nodeID);
							if(_insideNodes.ContainsKey(nodeID)) {
								isInside = true;
							}
						}

					} else if (_reader.Name == "tag") {
						string key = _reader.GetAttribute("k");
						string value = _reader.GetAttribute("v");
						if(key != null && value != null) {
							if(key == "highway") {
								isAccepted = AllowedHighway.Contains(value);
							} else if(key == "maxspeed") {
								float maxspeed;
								// Culture-invariant, as the coordinates; values with units such as
								// "50 mph" fail, leaving the existing speed.
								if(float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out maxspeed)) {
									newWay.m_maxSpeed = maxspeed;
								}
							} else if(key == "oneway") {
								// Any other value, such as "no" or "-1", leaves the way two-way.
								newWay.m_oneWay = value == "yes" || value == "true" || value == "1";
							}
						}
					} 
				} else if (_reader.NodeType == XmlNodeType.EndElement) {
					if (_reader.Name == "way") {
						break;
					}
				}
			}

			if(!isAccepted || !isInside) {
				return null;
			}

			return newWay;
		}

		/// <summary>
		/// Cuts each listed way at _interNodeID into a half ending at that node and a half starting
		/// there. It adds both halves to _waysData and _innerNodes and returns the old IDs. For
		/// [A,B,C,D] cut at C, _1 is [A,B,C] and _2 is [C,D].
		/// </summary>
		private static HashSet<WayID> SplitWays( List<WayID> _waysToShorten, NodeID _interNodeID, Dictionary<NodeID, List<WayID>> _innerNodes,  Dictionary<WayID, WayData> _waysData ) {
			HashSet<WayID> idsToRemove = new HashSet<WayID>();
			// Copied because the loop removes each way from _innerNodes[_interNodeID], the very
			// list ParseXMLAsync passes in.
			_waysToShorten = new List<WayID>(_waysToShorten);

			for (int i = 0; i < _waysToShorten.Count; ++i) {
				WayID idToShorten = _waysToShorten[i];
				WayData wayToShorten = _waysData[idToShorten];

				int splitIndex = wayToShorten.m_nodeIDs.FindIndex(_x => _x.Equals(_interNodeID));

				WayData way1 = new WayData {
					m_ID = new WayID(string.Format("{0}_1", wayToShorten.m_ID)),
					m_nodeIDs = new List<NodeID>(),
					m_oneWay = wayToShorten.m_oneWay,
					m_maxSpeed = wayToShorten.m_maxSpeed,
				};

				WayData way2 = new WayData {
					m_ID = new WayID(string.Format("{0}_2", wayToShorten.m_ID)),
					m_nodeIDs = new List<NodeID>(),
					m_oneWay = wayToShorten.m_oneWay,
					m_maxSpeed = wayToShorten.m_maxSpeed
				};

				for (int j = 0; j < wayToShorten.m_nodeIDs.Count; ++j) {
					NodeID nodeToAddID = wayToShorten.m_nodeIDs[j];

					// The node at splitIndex goes into both halves, joining them.
					if (j <= splitIndex) {
						way1.m_nodeIDs.Add(nodeToAddID);
					}
					if (splitIndex <= j) {
						way2.m_nodeIDs.Add(nodeToAddID);
					}
				}

				// Unindexing the old way means it is never picked for another cut.
				for (int j = 1; j < wayToShorten.m_nodeIDs.Count - 1; ++j) {
					NodeID nodeToAddID = wayToShorten.m_nodeIDs[j];
					_innerNodes[nodeToAddID].Remove(wayToShorten.m_ID);
				}

				for (int j = 1; j < way1.m_nodeIDs.Count - 1; ++j) {
					NodeID nodeToAddID = way1.m_nodeIDs[j];
					_innerNodes[nodeToAddID].Add(way1.m_ID);
				}

				for (int j = 1; j < way2.m_nodeIDs.Count - 1; ++j) {
					NodeID nodeToAddID = way2.m_nodeIDs[j];
					_innerNodes[nodeToAddID].Add(way2.m_ID);
				}

				_waysData.Add(way1.m_ID, way1);
				_waysData.Add(way2.m_ID, way2);
				idsToRemove.Add(idToShorten);
			}

			return idsToRemove;
		}
	}
}
