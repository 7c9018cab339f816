// Stand-in for the Unity scene "Scene_convexHull": the player builds it in code, with the values the inspector would hold.
using ConvexHull;
using ConvexHull.Nodes;
using ConvexHull.Singletons;
using UnityEngine;

/// <summary>
/// "Scene_convexHull": the cloud (a cube of random points under a points root that also holds the
/// hull's mesh), the project flow, and the camera moved by Z/S, Q/D and A/E.
/// </summary>
public static class ConvexHullScene
{
    public const string NAME = "Scene_convexHull";

    public static void Build()
    {
        // The point prefab: a small sphere whose material takes the status colour.
        var pointPrefab = Engine.NewPrefab("Point");
        pointPrefab.transform.localScale = Vector3.one * 0.2f;
        pointPrefab.AddComponent<MeshFilter>();
        var point = pointPrefab.AddComponent<Point>();
        var renderer = pointPrefab.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Standard"));
        Engine.Set(point, "m_meshRenderer", renderer);

        var cloud = new GameObject("Cloud").AddComponent<CloudController>();
        var points = new GameObject("Points");
        points.transform.SetParent(cloud.transform, false);
        Engine.Set(cloud, "m_pointNumber", 30);
        Engine.Set(cloud, "m_maxPointRange", 5f);
        Engine.Set(cloud, "m_shape", Shape.CUBE);
        Engine.Set(cloud, "m_pointPrefab", point);
        Engine.Set(cloud, "m_pointsRoot", points.transform);

        // The mesh sits on the points root, so the points' local positions are its vertices.
        var cloudMesh = points.AddComponent<CloudMesh>();
        Engine.Set(cloudMesh, "m_meshFilter", points.AddComponent<MeshFilter>());
        Engine.Set(cloudMesh, "m_meshRenderer", points.AddComponent<MeshRenderer>());

        Engine.Set(new GameObject("Flow").AddComponent<Flow>(), "m_stepDuration", 0.25f);

        // 0.1 a frame: 6 units or 6 degrees a second.
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -20f);
        camera.AddComponent<Camera>();
        var controller = camera.AddComponent<CameraController>();
        Engine.Set(controller, "m_verticalMoveSpeed", 0.1f);
        Engine.Set(controller, "m_moveSpeed", 0.1f);
        Engine.Set(controller, "m_rotationSpeed", 1f);
    }
}
