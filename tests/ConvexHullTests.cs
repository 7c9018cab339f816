using System;
using System.Collections.Generic;
using System.Linq;
using ConvexHull;
using ConvexHull.Data;
using ConvexHull.Nodes;
using ConvexHull.Singletons;
using ConvexHull.Singletons.Interfaces;
using TELSALIA;
using TELSALIA.Events;
using TELSALIA.InstanceGO.Module;
using TELSALIA.Service;
using UnityEngine;
using Xunit;

/// <summary>ConvexHull: the hull built by the flow, the cloud's generators, the mesh and the camera.</summary>
public class ConvexHullTests
{
    /// <summary>Known positions, made by the scene's own CloudController.</summary>
    class KnownCloud : ICloud
    {
        /// <summary>
        /// Points are still created through the scene's CloudController, so they get its parenting
        /// and setup; only their positions come from Positions, each starting UNVISITED.
        /// </summary>
        public CloudController Cloud;
        public Vector3[] Positions;
        public List<Type> Dependencies { get; } = new List<Type>();
        public HashSet<Point> InstantiatePoints() => new HashSet<Point>(Positions.Select(_p => Cloud.InstantiatePoint(_p, PointStatus.UNVISITED)));
        public Point InstantiatePoint(Vector3 _position, PointStatus _status) => Cloud.InstantiatePoint(_position, _status);
    }

    /// <summary>
    /// Bit 0 of i gives x, bit 1 gives y and bit 2 gives z, then *2-1 maps 0/1 to -1/1: for i=5 the
    /// bits are (1,0,1), giving (1,-1,1). The result is the eight corners of the cube from -1 to 1.
    /// </summary>
    static readonly Vector3[] CubeCorners = Enumerable.Range(0, 8).Select(_i => new Vector3(_i & 1, (_i >> 1) & 1, (_i >> 2) & 1) * 2f - Vector3.one).ToArray();
    /// <summary>
    /// Every coordinate is strictly between -1 and 1, so each point lies inside the cube and is
    /// expected to end INSIDE_HULL.
    /// </summary>
    static readonly Vector3[] Inner = { Vector3.zero, new Vector3(0.5f, 0.2f, -0.3f), new Vector3(-0.9f, 0.9f, 0.9f), new Vector3(0.1f, -0.99f, 0f) };

    static CloudController Scene(float _stepDuration = 0f)
    {
        // Resetting clears the previous test's scenes, and Boot is built first so the InstanceGO_G
        // object exists before the convex-hull scene is built.
        Engine.Reset();
        Engine.BuildScene("Boot", () => new GameObject("InstanceGO").AddComponent<InstanceGO_G>());
        Engine.BuildScene(ConvexHullScene.NAME, ConvexHullScene.Build);
        // With a duration of 0 the flow finishes within one Run; with 0.25, one simulated second
        // leaves it part way, as the step-by-step tests rely on.
        Engine.Set(UnityEngine.Object.FindObjectOfType<Flow>(), "m_stepDuration", _stepDuration);
        return UnityEngine.Object.FindObjectOfType<CloudController>();
    }

    static Point[] Run(float _seconds)
    {
        // The start event sets the flow going, and the points are collected only after the
        // simulated seconds have run.
        EventSystem_G.FireEvent(new StartProject_Evt(Project.CONVEX_HULL));
        Engine.Run(_seconds);
        return UnityEngine.Object.FindObjectsOfType<Point>();
    }

    static Face[] Faces => Services_G.Get<IFlow>().ConvexHullFaces.ToArray();

    static Mesh HullMesh => GameObject.Find("Points").GetComponent<MeshFilter>().sharedMesh;

    /// <summary>
    /// A point passes when its distance from every face is at most 1e-4, meaning it lies on or
    /// behind the face within float error.
    /// </summary>
    static void AssertConvex(Point[] _points) =>
        Assert.All(Faces, _f => Assert.All(_points, _p => Assert.True(_f.GetDistanceFromPoint(_p) <= 1e-4f, $"{_p} in front of {_f}")));

    [Fact]
    public void CubeCornersAndInnerPoints_GiveTwelveTrianglesAndInnerPointsInside()
    {
        var cloud = Scene();
        Services_G.Add<ICloud>(new KnownCloud { Cloud = cloud, Positions = CubeCorners.Concat(Inner).ToArray() });
        Point[] points = Run(1f);

        // A cube's six square sides split into two triangles each, giving 12 faces; at three mesh
        // vertices per face, that is 36 vertices and 36 colours.
        Assert.Equal(12, Faces.Length);
        AssertConvex(points);
        Assert.All(points.Where(_p => CubeCorners.Contains(_p.transform.localPosition)), _p => Assert.Equal(PointStatus.DEFINE_HULL, _p.Status));
        Assert.All(points.Where(_p => Inner.Contains(_p.transform.localPosition)), _p => Assert.Equal(PointStatus.INSIDE_HULL, _p.Status));
        // The flow adds one extra Point with BARYCENTER status, which the random-cloud test leaves
        // out of its count of 30.
        Assert.Single(points, _p => _p.Status == PointStatus.BARYCENTER);
        Assert.Equal(36, HullMesh.vertexCount);
        Assert.Equal(36, HullMesh.colors.Length);
        Assert.Equal(Color.green, HullMesh.colors[0]);
    }

    [Fact]
    public void RandomCloud_GrowsStepByStep_AndEndsAsHullVerticesOrInside()
    {
        Scene(0.25f);
        Point[] points = Run(1f);
        // At 0.25 s per step, one second leaves some points UNVISITED and one SELECTED, so the
        // hull is still growing; 15 more seconds let it finish.
        Assert.Contains(points, _p => _p.Status == PointStatus.UNVISITED);
        Assert.Contains(points, _p => _p.Status == PointStatus.SELECTED);
        int faces = Faces.Length;

        Engine.Run(15f);
        Assert.True(Faces.Length > faces);
        Point[] cloud = points.Where(_p => _p.Status != PointStatus.BARYCENTER).ToArray();
        Assert.Equal(30, cloud.Length);
        Assert.All(cloud, _p => Assert.Contains(_p.Status, new[] { PointStatus.DEFINE_HULL, PointStatus.INSIDE_HULL }));
        AssertConvex(points);
        Assert.Equal(3 * Faces.Length, HullMesh.vertexCount);
        Assert.Equal(3 * Faces.Length, HullMesh.colors.Length);
    }

    [Fact]
    public void Stop_StopsTheHullAndTheMesh()
    {
        Scene(0.25f);
        Run(1f);
        // The stop event is fired and the snapshot is taken at once; five more seconds must change
        // neither the statuses nor the mesh vertex count.
        EventSystem_G.FireEvent(new StopProject_Evt(Project.CONVEX_HULL));
        Point[] points = UnityEngine.Object.FindObjectsOfType<Point>();
        string before = string.Join(",", points.Select(_p => _p.Status));
        int vertices = HullMesh.vertexCount;

        Engine.Run(5f);
        Assert.Equal(before, string.Join(",", points.Select(_p => _p.Status)));
        Assert.Equal(vertices, HullMesh.vertexCount);
    }

    [Fact]
    public void FlatCloud_GivesNoHull()
    {
        var cloud = Scene();
        // Setting z to 0 leaves four distinct coplanar corners, which enclose no volume, so no
        // faces and an empty mesh are expected.
        Services_G.Add<ICloud>(new KnownCloud { Cloud = cloud, Positions = CubeCorners.Select(_p => new Vector3(_p.x, _p.y, 0f)).Distinct().ToArray() });
        Run(1f);
        Assert.Empty(Faces);
        Assert.Equal(0, HullMesh.vertexCount);
    }

    [Theory]
    [InlineData(Shape.CUBE)]
    [InlineData(Shape.SPHERE)]
    public void Generators_MakeTheCountOfPointsInTheirShape(Shape _shape)
    {
        var cloud = Scene();
        // Engine.Set writes the controller's serialized fields: 100 points within a range of 4.
        Engine.Set(cloud, "m_shape", _shape);
        Engine.Set(cloud, "m_pointNumber", 100);
        Engine.Set(cloud, "m_maxPointRange", 4f);
        HashSet<Point> points = ((ICloud)cloud).InstantiatePoints();

        Assert.Equal(100, points.Count);
        Assert.All(points, _p => Assert.Equal(PointStatus.UNVISITED, _p.Status));
        Assert.All(points, _p => Assert.Equal("Points", _p.transform.parent.name));
        // Cube points are checked per axis against the range, and sphere points by their distance
        // from the Points parent, between 1.6 and 4 with 1e-4 slack.
        foreach (Vector3 p in points.Select(_p => _p.transform.localPosition))
            if (_shape == Shape.CUBE)
                Assert.True(Mathf.Abs(p.x) <= 4f && Mathf.Abs(p.y) <= 4f && Mathf.Abs(p.z) <= 4f, p.ToString());
            else
                Assert.InRange(p.magnitude, 1.6f - 1e-4f, 4f + 1e-4f);
    }

    [Fact]
    public void CustomMeshShape_IsNotHandled()
    {
        var cloud = Scene();
        Engine.Set(cloud, "m_shape", Shape.CUSTOM_MESH);
        Assert.Throws<NotHandledException>(() => ((ICloud)cloud).InstantiatePoints());
    }

    [Fact]
    public void FromTheHubBeacon_TheHullIsBuiltAndEscapeGoesBack()
    {
        TestWorld.Start();
        // Each script line acts over simulated game time, and dump prints each object's dump text,
        // which is where the "mesh: " line of the Points MeshFilter comes from.
        string output = TestWorld.Lines("wait 12", "key Z down", "wait 1.2", "key Z up", "wait 0.5", "key E down", "wait 0.1", "key E up", "wait 10", "dump");
        Assert.Contains("ConvexHull > Hull done", output);
        Assert.Contains("Cloud/Points (0, 0, 0) mesh: ", output);

        // Escape in the convex-hull scene is expected to bring back Scene_main and unload
        // Scene_convexHull, both of which dump lists as "[scene ...]" headers.
        output = TestWorld.Lines("key Escape down", "wait 0.1", "key Escape up", "wait 8", "dump");
        Assert.Contains("[scene Scene_main]", output);
        Assert.DoesNotContain("[scene Scene_convexHull]", output);
    }

    [Fact]
    public void CameraKeys_MoveAndTurnTheCamera()
    {
        Scene();
        Transform camera = GameObject.Find("Main Camera").transform;
        Device.Key(KeyCode.Z, true);
        Engine.Run(1f);
        Device.Key(KeyCode.Z, false);
        // The expected values are absolute world positions and yaw, so they depend on the camera's
        // starting pose in the scene as well as its speed; each tolerance allows for frame steps.
        Assert.Equal(-14f, camera.position.z, 0.2f);

        Device.Key(KeyCode.D, true);
        Engine.Run(1f);
        Device.Key(KeyCode.D, false);
        Assert.Equal(6f, camera.position.x, 0.2f);

        Device.Key(KeyCode.E, true);
        Engine.Run(0.5f);
        Device.Key(KeyCode.E, false);
        Assert.Equal(30f, camera.eulerAngles.y, 1.5f);
    }
}
