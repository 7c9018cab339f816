/*
 * Tests the OSM parser, Location's bounds and the Node marker, driving each case through the
 * Engine test host. Parse writes a small XML export to a temporary file, runs Helper.ParseXMLAsync
 * to its end against the unit-square Area, and keeps the last OSMData it yields. Ways and NodeIds
 * turn the result into sorted strings, so assertions do not depend on dictionary order.
 * Engine.Reset runs before each parse, which keeps Engine.ErrorCount for the parse alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OSM;
using TELSALIA.Events;
using UnityEngine;
using Xunit;

/// <summary>OSM: the parser on small exports, Location's bounds, and the Node marker.</summary>
public class OsmTests
{
    /// <summary>
    /// Unit square used as the parse bounds; Nodes places ids 1-9 at latitude 0.5 and the rest at
    /// 2.5, so only latitude decides inside or outside, e.g. node 12 sits at lat 2.5, lon 0.2.
    /// </summary>
    static readonly OSM.Bounds Area = new OSM.Bounds { minLat = 0f, maxLat = 1f, minLong = 0f, maxLong = 1f };

    // Nodes 1-9 lie inside Area, nodes 10 and up outside.
    static string Nodes(params int[] _ids) => string.Concat(_ids.Select(_id => $"<node id=\"{_id}\" lat=\"{(_id < 10 ? "0.5" : "2.5")}\" lon=\"0.{_id % 10}\"/>"));
    /// <summary>
    /// Node references come before the tags, the order an export writes them in.
    /// </summary>
    static string Way(int _id, string _tags, params int[] _nodes) =>
        $"<way id=\"{_id}\">{string.Concat(_nodes.Select(_n => $"<nd ref=\"{_n}\"/>"))}{_tags}</way>";
    static string Tag(string _k, string _v) => $"<tag k=\"{_k}\" v=\"{_v}\"/>";
    /// <summary>
    /// Shared tag for a residential road, a highway kind the parser keeps.
    /// </summary>
    static readonly string Road = Tag("highway", "residential");

    /// <summary>
    /// Returns null when the parser yields no OSMData, which the error test relies on; the
    /// temporary file is deleted even if parsing throws.
    /// </summary>
    static OSMData Parse(string _body)
    {
        Engine.Reset();
        string path = Path.GetTempFileName();
        File.WriteAllText(path, $"<?xml version=\"1.0\"?><osm version=\"0.6\">{_body}</osm>");
        try
        {
            OSMData data = null;
            // Stepping the enumerator by hand runs the coroutine without a frame loop; non-OSMData
            // items in between are skipped.
            IEnumerator parse = Helper.ParseXMLAsync(path, Area);
            while (parse.MoveNext()) data = parse.Current as OSMData ?? data;
            return data;
        }
        finally { File.Delete(path); }
    }

    /// <summary>
    /// Each way becomes "id:node,node" and the list is sorted, e.g. "100:1,2 104:3,12".
    /// </summary>
    static string Ways(OSMData _data) => string.Join(" ", _data.m_waysData.Values.Select(_w => $"{_w.m_ID}:{string.Join(",", _w.m_nodeIDs)}").OrderBy(_s => _s));
    /// <summary>
    /// Keys are turned back into integers so that 12 sorts after 3 rather than after 1.
    /// </summary>
    static string NodeIds(OSMData _data) => string.Join(",", _data.m_nodesData.Keys.Select(_k => int.Parse(_k.ToString())).OrderBy(_i => _i));

    [Fact]
    public void Example_PrintsKeptNodesAndWays()
    {
        var output = new StringWriter();
        // Run returns 0 on success and writes its report to the given writer; the sample file is
        // read from the Data folder beside the test assembly.
        Assert.Equal(0, OsmExample.Run(Path.Combine(AppContext.BaseDirectory, "Data", "sample.osm"), output));
        string text = output.ToString();
        Assert.Contains("Nodes kept: 9", text);
        Assert.Contains("Ways kept: 8", text);
        Assert.Contains("way 102_loop_1: 8 6, oneway", text);
        Assert.Contains("OnNodeClicked_Evt: node 2", text);
    }

    [Fact]
    public void Parse_KeepsNodesInBounds_AndAllowedWaysWithANodeInside()
    {
        // 101 is a footway and 102 a building, both dropped; 103 has no node inside; 104 is kept
        // because node 3 is inside.
        OSMData data = Parse(Nodes(1, 2, 3, 10, 11, 12)
            + Way(100, Road, 1, 2) + Way(101, Tag("highway", "footway"), 2, 3) + Way(102, Tag("building", "yes"), 1, 3)
            + Way(103, Road, 10, 11) + Way(104, Tag("highway", "service"), 3, 12));
        Assert.Equal("100:1,2 104:3,12", Ways(data));
        // 12 is outside but on a kept way, so it is pulled in; 10 and 11 are dropped.
        Assert.Equal("1,2,3,12", NodeIds(data));
        // A kept node may lie outside Area, so code using the nodes cannot assume they are all
        // within bounds.
        Assert.False(Area.IsInside(data.m_nodesData[new NodeID("12")]));
    }

    [Fact]
    public void Parse_SplitsLoopingWay()
    {
        // The closed way 1,2,3,1 is cut at node 3 into two open pieces with the _loop_0 and
        // _loop_1 suffixes.
        Assert.Equal("7_loop_0:1,2,3 7_loop_1:3,1", Ways(Parse(Nodes(1, 2, 3) + Way(7, Road, 1, 2, 3, 1))));
    }

    [Fact]
    public void Parse_SplitsWayAtTJunction()
    {
        // 8 ends on 2, inside 7; 9 then ends on 3, inside the half 7_2.
        OSMData data = Parse(Nodes(1, 2, 3, 4, 5, 6) + Way(7, Road, 1, 2, 3, 4) + Way(8, Road, 5, 2) + Way(9, Road, 6, 3));
        // Each split adds _1 and _2 to the way it cuts, so a half cut again gets a second suffix,
        // as in 7_2_1.
        Assert.Equal("7_1:1,2 7_2_1:2,3 7_2_2:3,4 8:5,2 9:6,3", Ways(data));
    }

    [Fact]
    public void Parse_SplitsBothWaysACrossbarEndsOn()
    {
        // The crossbar 9 ends on the middle nodes 2 and 5, so 7 and 8 are each cut in two, while 9
        // keeps its own ends and stays whole.
        OSMData data = Parse(Nodes(1, 2, 3, 4, 5, 6) + Way(7, Road, 1, 2, 3) + Way(8, Road, 4, 5, 6) + Way(9, Road, 2, 5));
        Assert.Equal("7_1:1,2 7_2:2,3 8_1:4,5 8_2:5,6 9:2,5", Ways(data));
    }

    [Fact]
    public void Parse_ReadsOnewayAndMaxspeed()
    {
        // Way 8 runs 2 to 1 with oneway "no"; "50 mph" is not a plain number, so the default speed
        // is expected instead of 50.
        OSMData data = Parse(Nodes(1, 2) + Way(7, Road + Tag("oneway", "yes") + Tag("maxspeed", "50"), 1, 2) + Way(8, Road + Tag("oneway", "no") + Tag("maxspeed", "50 mph"), 2, 1));
        WayData one = data.m_waysData[new WayID("7")], other = data.m_waysData[new WayID("8")];
        Assert.True(one.m_oneWay);
        Assert.Equal(50f, one.m_maxSpeed);
        Assert.False(other.m_oneWay);
        Assert.Equal(Helper.DEFAULT_MAX_SPEED, other.m_maxSpeed);
    }

    [Fact]
    public void Parse_NodeAfterAWay_StopsWithAnError()
    {
        // A node after a way breaks the expected order: no data comes out and exactly one error is
        // recorded.
        Assert.Null(Parse(Nodes(1, 2) + Way(7, Road, 1, 2) + Nodes(3)));
        Assert.Equal(1, Engine.ErrorCount);
    }

    [Fact]
    public void Location_GetBounds_MatchesTheScreenShape()
    {
        // Longitude spans the center plus and minus the offset; the latitude span is scaled to the
        // screen's height over width.
        var location = Engine.NewAsset<Location>();
        location.m_center = new Vector2(10f, 50f);
        location.m_longitudeOffset = 0.1f;
        OSM.Bounds bounds = location.GetBounds();
        Assert.Equal(9.9f, bounds.minLong, 4);
        Assert.Equal(10.1f, bounds.maxLong, 4);
        // Screen 1920x1080: 0.1 * 1080 / 1920.
        Assert.Equal(50f - 0.05625f, bounds.minLat, 4);
        Assert.Equal(50f + 0.05625f, bounds.maxLat, 4);
    }

    [Fact]
    public void Node_ScaleFollowsStatusAndEvents()
    {
        Engine.Reset();
        Node node = OsmExample.BuildMarker(new NodeID("2"));
        // Runs the action, then a full second so the scale animation settles, and reads the x
        // scale.
        float Scale(Action _action) { _action(); Engine.Run(1f); return node.transform.localScale.x; }

        // Selecting enlarges the marker to 1.5 and switches to the material named "Selected".
        Assert.Equal(1.5f, Scale(node.Select), 2);
        Assert.Equal("Selected", node.GetComponent<MeshRenderer>().sharedMaterial.name);
        // A selection that leaves out node 2 shrinks its marker to 0; one that includes it brings
        // it back to 1.5.
        Assert.Equal(0f, Scale(() => EventSystem_G.FireEvent(new OnNodesSelected_Evt(new NodeID("5"), new NodeID("6")))), 2);
        Assert.Equal(1.5f, Scale(() => EventSystem_G.FireEvent(new OnNodesSelected_Evt(new NodeID("5"), new NodeID("2")))), 2);
        // Finishing resets the marker to scale 1.
        Assert.Equal(1f, Scale(() => node.Finish(true)), 2);
        var mapping = new Dictionary<NodeID, List<NodeID>> { [new NodeID("3")] = new List<NodeID>() };
        // Node 2 is not a key of the mapping, so the event hides it.
        Assert.Equal(0f, Scale(() => EventSystem_G.FireEvent(new HideNoThroughNodes_Evt(mapping))), 2);
        // Clears the marker and its listeners so later tests start from an empty engine.
        Engine.Reset();
    }
}
