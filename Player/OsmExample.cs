// The OSM part's example (Player argument --osm FILE): parses a street-map export and shows a node marker at work.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using OSM;
using TELSALIA.Events;
using TELSALIA.InstanceGO.Module;
using TELSALIA.Utils;
using UnityEngine;

/// <summary>
/// The OSM part's example (`dotnet run --project Player -- --osm Player/Data/sample.osm`): parses the
/// file within a Location's bounds, prints the nodes and ways kept, then shows a Node marker for a
/// junction reacting to a click and to the selection events.
/// </summary>
public static class OsmExample
{
    /// <summary>
    /// Returns 1 when the file is missing or the parser yields no OSMData; otherwise returns 0
    /// after printing every step to output.
    /// </summary>
    public static int Run(string path, TextWriter output)
    {
        if (!File.Exists(path))
        {
            output.WriteLine($"No such file: {path}");
            return 1;
        }
        Engine.Reset();
        var location = Engine.NewAsset<Location>();
        location.m_folderPath = Path.GetDirectoryName(Path.GetFullPath(path));
        location.m_fileName = Path.GetFileName(path);
        location.m_displayName = "Sample";
        location.m_center = new Vector2(10.0f, 50.0f);
        location.m_longitudeOffset = 0.01f;
        // The bounds come from the Location's centre and longitude offset set above; they are
        // printed, then passed to the parser to choose what it keeps.
        OSM.Bounds bounds = location.GetBounds();
        output.WriteLine(Invariant($"Bounds: lat {bounds.minLat:F5}..{bounds.maxLat:F5}, long {bounds.minLong:F5}..{bounds.maxLong:F5}"));

        // The parser is a coroutine whose last value is the OSMData.
        OSMData data = null;
        IEnumerator parse = Helper.ParseXMLAsync(Path.Combine(location.m_folderPath, location.m_fileName), bounds);
        while (parse.MoveNext())
        {
            // Drains the coroutine by hand. Any yielded value that is not OSMData leaves data as
            // it was, so the last OSMData yielded wins.
            data = parse.Current as OSMData ?? data;
        }
        if (data == null)
        {
            output.WriteLine("Parsing failed.");
            return 1;
        }

        output.WriteLine($"Nodes kept: {data.m_nodesData.Count}");
        // Ordered by the id parsed as a number, so node 10 follows node 9; this needs purely
        // numeric ids, because long.Parse throws otherwise. Ways below are ordered as strings, so
        // way 10 comes before way 9.
        foreach (NodeData node in data.m_nodesData.Values.OrderBy(_n => long.Parse(_n.m_ID.ToString())))
        {
            output.WriteLine(Invariant($"  node {node.m_ID}: lat {node.m_latitude:F4}, long {node.m_longitude:F4}{(bounds.IsInside(node) ? "" : " (outside, on a kept way)")}"));
        }
        output.WriteLine($"Ways kept: {data.m_waysData.Count}");
        foreach (WayData way in data.m_waysData.Values.OrderBy(_w => _w.m_ID.ToString()))
        {
            output.WriteLine(Invariant($"  way {way.m_ID}: {string.Join(" ", way.m_nodeIDs)}{(way.m_oneWay ? ", oneway" : "")}, max speed {way.m_maxSpeed}"));
        }

        // Junctions and dead ends (not two neighbours) are the nodes that stay shown.
        var neighbors = new Dictionary<NodeID, List<NodeID>>();
        // Collects each node's distinct neighbours over all ways. For ways 1-2-3 and 2-4, node 2
        // gets 1, 3 and 4, while nodes 1, 3 and 4 each get only 2.
        foreach (WayData way in data.m_waysData.Values)
        {
            for (int i = 0; i < way.m_nodeIDs.Count; ++i)
            {
                if (!neighbors.TryGetValue(way.m_nodeIDs[i], out List<NodeID> list)) neighbors[way.m_nodeIDs[i]] = list = new List<NodeID>();
                if (i > 0 && !list.Contains(way.m_nodeIDs[i - 1])) list.Add(way.m_nodeIDs[i - 1]);
                if (i < way.m_nodeIDs.Count - 1 && !list.Contains(way.m_nodeIDs[i + 1])) list.Add(way.m_nodeIDs[i + 1]);
            }
        }
        // A node with exactly two neighbours just passes a road through. All others are kept: ends
        // with one neighbour and junctions with three or more. In the example above, that is every
        // node.
        var noThrough = neighbors.Where(_p => _p.Value.Count != 2).ToDictionary(_p => _p.Key, _p => _p.Value);

        // A marker for junction 2, under the camera's view centre.
        NodeID junction = new NodeID("2");
        Node marker = BuildMarker(junction);
        Engine.Step();
        output.WriteLine($"Marker {junction}: {Describe(marker)}");

        // Listens only around the click and is removed afterwards, so the later steps print no
        // click events.
        System.Action<OnNodeClicked_Evt> onClicked = _evt => output.WriteLine($"  OnNodeClicked_Evt: node {_evt.NodeID}");
        Singleton_G<EventSystem_G<OnNodeClicked_Evt>>.Instance.RegisterListener(onClicked);
        output.WriteLine("Left click on the marker:");
        // The pointer is set at the screen centre one frame before the press, and the press and
        // release fall on separate frames. The camera at z = -10 looks along +z toward the marker
        // at the origin.
        Device.MousePosition(new Vector2(Screen.width / 2f, Screen.height / 2f));
        Engine.Step();
        Device.MouseButton(0, true);
        Engine.Step();
        Device.MouseButton(0, false);
        Engine.Step();
        Singleton_G<EventSystem_G<OnNodeClicked_Evt>>.Instance.UnregisterListener(onClicked);

        // Each step prints the marker's scale and material after the action and one simulated
        // second. The first selection does not name node 2; the second starts at it.
        Step(output, marker, "Select()", () => marker.Select());
        Step(output, marker, "OnNodesSelected_Evt from 5 to 6", () => EventSystem_G.FireEvent(new OnNodesSelected_Evt(new NodeID("5"), new NodeID("6"))));
        Step(output, marker, "OnNodesSelected_Evt from 2 to 6", () => EventSystem_G.FireEvent(new OnNodesSelected_Evt(junction, new NodeID("6"))));
        Step(output, marker, "Finish(true)", () => marker.Finish(true));
        Step(output, marker, $"HideNoThroughNodes_Evt (junctions and ends: {string.Join(" ", noThrough.Keys.OrderBy(_id => long.Parse(_id.ToString())))})", () => EventSystem_G.FireEvent(new HideNoThroughNodes_Evt(noThrough)));
        Engine.Reset();
        return 0;
    }

    /// <summary>A marker for the node on a collider under the camera's view centre (with the coroutine host the marker needs).</summary>
    public static Node BuildMarker(NodeID _id)
    {
        var configuration = Engine.NewAsset<Configuration>();
        // Four materials whose names Describe prints, so the output shows which one the node uses.
        Engine.Set(configuration, "m_nodeMaterials", new[] { "Default", "Selected", "Finished", "NotSolved" }.Select(_name => new Material(Shader.Find("Standard")) { name = _name }).ToArray());
        Node node = null;
        Engine.BuildScene("OSM", () =>
        {
            new GameObject("InstanceGO").AddComponent<InstanceGO_G>();
            // Tagged MainCamera so that Camera.main can find it.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);
            var go = new GameObject($"Node {_id}");
            go.AddComponent<BoxCollider>();
            node = go.AddComponent<Node>();
            Engine.Set(node, "m_configuration", configuration);
            Engine.Set(node, "m_meshRenderer", go.AddComponent<MeshRenderer>());
        });
        // Set after BuildScene returns, once the node and its fields exist.
        node.NodeID = _id;
        return node;
    }

    /// <summary>
    /// Runs the action, lets one second pass so that changes over time can finish, then prints the
    /// result under the given label.
    /// </summary>
    private static void Step(TextWriter _output, Node _marker, string _what, System.Action _action)
    {
        _action();
        Engine.Run(1f);
        _output.WriteLine($"{_what} -> {Describe(_marker)}");
    }

    private static string Describe(Node _marker) =>
        Invariant($"scale {_marker.transform.localScale.x:F2}, material {(_marker.GetComponent<MeshRenderer>().sharedMaterial?.name ?? "none")}");

    /// <summary>
    /// Formats with the invariant culture so that F2 and F4 print a decimal point, as in 50.0000,
    /// whatever the machine's culture.
    /// </summary>
    private static string Invariant(System.FormattableString _text) => _text.ToString(CultureInfo.InvariantCulture);
}
