/*
 * Drives the k-means scene and checks the flow manager's private Points and Barycenters lists,
 * read by field name, against the texts it shows and the Voronoi plane material. Open builds a
 * bootstrap with the coroutine service, the camera manager and a static camera registered with the
 * camera API. It then builds the scene, fires StartProject_Evt for K_MEANS and presses X twice. A
 * run goes: population, random centroids, assignment, then alternating centroid moves and
 * reassignments until no point changes group.
 */
using System.Collections.Generic;
using System.Linq;
using KMeans;
using TELSALIA;
using TELSALIA.Camera.API;
using TELSALIA.Camera.Module;
using TELSALIA.Events;
using TELSALIA.InstanceGO.Module;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>KMeans: Scene_kmeans started as the flow starts it (StartProject_Evt), explanations skipped.</summary>
public class KMeansTests
{
    static FlowManager Flow => Object.FindObjectOfType<FlowManager>();
    static List<Point> Points => Engine.Get<List<Point>>(Flow, "Points");
    static List<Barycenter> Barycenters => Engine.Get<List<Barycenter>>(Flow, "Barycenters");
    static string Text(string _name) => GameObject.Find(_name).GetComponent<TextMeshProUGUI>().text;
    static Material Voronoi => GameObject.Find("Plane").GetComponent<MeshRenderer>().sharedMaterial;

    static void Key(KeyCode _key) { Device.Key(_key, true); Engine.Step(); Device.Key(_key, false); Engine.Step(); }

    /// <summary>The bootstrap's coroutine and camera services with the static camera, then the scene started.</summary>
    static void Open()
    {
        Engine.Reset();
        Engine.BuildScene("Boot", () =>
        {
            var services = new GameObject("Services");
            services.AddComponent<InstanceGO_G>();
            Engine.Set(services.AddComponent<CamerasManager_G>(), "m_defaultCameraTemplates", new List<Camera_G>());
            // The static camera gets a real Camera, with its own transform as target, through
            // private fields before it is registered.
            var camera = new GameObject("CAMERA_STATIC").AddComponent<StaticCamera_G>();
            Engine.Set(camera, "m_camera", camera.gameObject.AddComponent<Camera>());
            Engine.Set(camera, "m_target", camera.transform);
        });
        API_Camera.Camera.AddCamera(Object.FindObjectOfType<StaticCamera_G>());
        Engine.BuildScene(KMeansScene.NAME, KMeansScene.Build);
        Engine.Step();
        EventSystem_G.FireEvent(new StartProject_Evt(Project.K_MEANS));
        Key(KeyCode.X);
        Key(KeyCode.X);
    }

    /// <summary>Space, then time for the step (and any centroid move) to finish.</summary>
    static string Next() { Key(KeyCode.Space); Engine.Run(1.5f); return Text("CommandText"); }

    /// <summary>
    /// Convergence check: every point belongs to its nearest centroid, and each centroid lies
    /// within 0.2 of its group's mean position.
    /// </summary>
    static void AssertCentroidsAtTheirGroupsMean()
    {
        Assert.All(Points, _p => Assert.Same(_p.GetNearestBarycenter(Barycenters), _p.CurrentBarycenter));
        foreach (var barycenter in Barycenters)
        {
            var group = Points.Where(_p => _p.CurrentBarycenter == barycenter).ToList();
            // The mean is the sum of the group's positions divided by its count.
            var mean = group.Aggregate(Vector3.zero, (_s, _p) => _s + _p.transform.position) / group.Count;
            Assert.True(Vector3.Distance(mean, barycenter.transform.position) < 0.2f, barycenter.name);
        }
    }

    [Fact]
    public void ClickModeGoesOneStepASpaceUntilTheEndAndTheMaterialFollowsTheCentroids()
    {
        Open();
        Assert.Equal("Mode: Wait for click", Text("ModeText"));
        Assert.Equal("-> Press 'Space' to generate 20 data <-", Text("CommandText"));
        Assert.StartsWith("Population has been set", Next());
        Assert.Equal(20, Points.Count);
        Assert.Empty(Barycenters);
        // After the second step there are 4 centroids, each placed on the position of some point.
        Assert.StartsWith("Centroids have been set randomly", Next());
        Assert.Equal(4, Barycenters.Count);
        Assert.All(Barycenters, _b => Assert.Contains(Points, _p => _p.transform.position == _b.transform.position));
        Assert.StartsWith("At least one data has been affected", Next());
        Assert.All(Points, _p => Assert.Same(_p.GetNearestBarycenter(Barycenters), _p.CurrentBarycenter));

        var text = Next();
        // Alternates move and reassignment steps, capped at 20 rounds, until a step reports that
        // no data changed group.
        for (int i = 0; i < 20 && text.StartsWith("Centroids moved."); i++)
        {
            text = Next();
            if (text.StartsWith("At least one data has been affected")) text = Next();
        }
        Assert.StartsWith("No data has been affected", text);
        AssertCentroidsAtTheirGroupsMean();

        // A point moved by hand onto another centroid: the next move ends, even for centroids already in place.
        Points[0].transform.position = Barycenters.First(_b => _b != Points[0].CurrentBarycenter).transform.position;
        // After the hand move, the order is a centroid move, then a reassignment, then another
        // move.
        Assert.StartsWith("Centroids moved.", Next());
        Assert.StartsWith("At least one data has been affected", Next());
        Assert.StartsWith("Centroids moved.", Next());

        // The plane material mirrors the centroids: a count of 4, and position and colour arrays
        // in Barycenters order.
        var positions = Voronoi.GetVectorArray("_PositionArray");
        var colors = Voronoi.GetVectorArray("_ColorArray");
        Assert.Equal(4, Voronoi.GetInt("_CentroidCount"));
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal((Vector4)Barycenters[i].transform.position, positions[i]);
            Assert.Equal((Vector4)Barycenters[i].Color, colors[i]);
        }
    }

    [Fact]
    public void ModeAxisSwitchesStepByStepAndContinuousAndTheModeTextFollowsAndBackInClickModeTheCentroidsWait()
    {
        Open();
        // One UpArrow switches to step by step, which clears the command text and advances on its
        // own, so centroids exist after 1.5 s.
        Key(KeyCode.UpArrow);
        Assert.Equal("Mode: Step by step", Text("ModeText"));
        Assert.Equal("", Text("CommandText"));
        Engine.Run(1.5f);
        Assert.Equal(4, Barycenters.Count);

        // Two more UpArrow presses reach Continuous; a point moved far away is followed, and after
        // 2 s the centroids sit at their group means again.
        Key(KeyCode.UpArrow);
        Key(KeyCode.UpArrow);
        Assert.Equal("Mode: Continuous", Text("ModeText"));
        Points[0].transform.position = new Vector3(30f, 0f, 30f);
        Engine.Run(2f);
        AssertCentroidsAtTheirGroupsMean();

        // Two DownArrow presses return to click mode. The last message stays, and moving a point
        // no longer moves the centroids.
        Key(KeyCode.DownArrow);
        Key(KeyCode.DownArrow);
        Assert.Equal("Mode: Wait for click", Text("ModeText"));
        Assert.StartsWith("Centroids moved.", Text("CommandText"));
        var centroids = Barycenters.Select(_b => _b.transform.position).ToList();
        Points[0].transform.position = new Vector3(-30f, 0f, -30f);
        Engine.Run(2f);
        Assert.Equal(centroids, Barycenters.Select(_b => _b.transform.position));
    }

    [Fact]
    public void RestartClearsAndStartsAgain()
    {
        Open();
        Next();
        Next();
        // One step after R, both lists and DataRoot's children are empty and the first prompt is
        // back.
        Key(KeyCode.R);
        Engine.Step();
        Assert.Empty(Points);
        Assert.Empty(Barycenters);
        Assert.Equal(0, GameObject.Find("DataRoot").transform.childCount);
        Assert.Equal("-> Press 'Space' to generate 20 data <-", Text("CommandText"));
        Assert.StartsWith("Population has been set", Next());
        Assert.Equal(20, Points.Count);
    }

    [Fact]
    public void FreezeTogglesTheWandering()
    {
        Open();
        Next();
        // Generated points stay still at first; F starts them wandering, and a second F stops
        // them, checked one step later.
        var before = Points.Select(_p => _p.transform.position).ToList();
        Engine.Run(1f);
        Assert.Equal(before, Points.Select(_p => _p.transform.position));

        Key(KeyCode.F);
        Engine.Run(1f);
        Assert.Contains(Points, _p => _p.transform.position != before[Points.IndexOf(_p)]);

        Key(KeyCode.F);
        Engine.Step();
        before = Points.Select(_p => _p.transform.position).ToList();
        Engine.Run(1f);
        Assert.Equal(before, Points.Select(_p => _p.transform.position));
    }

    [Fact]
    public void DraggingAPointMovesItOnTheGround()
    {
        Open();
        Next();
        var point = Points[0].transform;
        var start = point.position;
        // The press lands 0.2 right of the point's center and the drag ends at (5.2, 0, -3); the
        // point ends at (5, 0, -3), so the grab offset is kept.
        Device.MousePosition(Camera.main.WorldToScreenPoint(start + new Vector3(0.2f, 0f, 0f)));
        Device.MouseButton(0, true);
        Engine.Step();
        Device.MousePosition(Camera.main.WorldToScreenPoint(new Vector3(5.2f, 0f, -3f)));
        Engine.Step();
        Device.MouseButton(0, false);
        Engine.Step();
        Assert.True(Vector3.Distance(new Vector3(5f, 0f, -3f), point.position) < 0.01f, point.position.ToString());
    }

    [Fact]
    public void QuitKeyAsksToUnloadAndStopDisablesTheKeys()
    {
        Open();
        var unload = new List<Project>();
        System.Action<UnloadProject_Evt> listener = _e => unload.Add(_e.Project);
        // Escape asks to unload K_MEANS through UnloadProject_Evt; after StopProject_Evt, Space no
        // longer generates points.
        EventSystem_G<UnloadProject_Evt>.Instance.RegisterListener(listener);
        try { Key(KeyCode.Escape); }
        finally { EventSystem_G<UnloadProject_Evt>.Instance.UnregisterListener(listener); }
        Assert.Equal(new[] { Project.K_MEANS }, unload);

        EventSystem_G.FireEvent(new StopProject_Evt(Project.K_MEANS));
        Key(KeyCode.Space);
        Assert.Empty(Points);
    }
}
