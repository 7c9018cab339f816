// Stand-in for the Unity scene "Scene_kmeans": the player builds it in code, with the values the inspector would hold.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using KMeans;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// "Scene_kmeans": the k-means flow manager with its data and centroid templates, the ground plane
/// whose Voronoi material gets the centroids, the input listener's mode and step texts, and the
/// explanation animator (State 0 to 3, "Show_input").
/// </summary>
public static class KMeansScene
{
    public const string NAME = "Scene_kmeans";

    public static void Build()
    {
        // Data template: a wandering agent, its sphere (renderer and collider for the mouse), its line to the centroid.
        var dataPrefab = Engine.NewPrefab("Data");
        var agent = dataPrefab.AddComponent<NavMeshAgent>();
        agent.speed = 1f;
        dataPrefab.AddComponent<SphereCollider>().radius = 0.5f;
        var line = new GameObject("Line");
        line.transform.SetParent(dataPrefab.transform, false);
        var point = dataPrefab.AddComponent<Point>();
        Engine.Set(point, "m_navMeshAgent", agent);
        Engine.Set(point, "m_destinationRange", 2f);
        Engine.Set(point, "m_renderers", new List<Renderer> { Colored(dataPrefab.AddComponent<MeshRenderer>(), Color.grey) });
        Engine.Set(point, "m_lineRenderer", Colored(line.AddComponent<LineRenderer>(), Color.white));
        Engine.Set(point, "m_interactiblePlayer", dataPrefab.AddComponent<InteractiblePlayer>());

        // Centroid template: a renderer and the hook its points' lines end on.
        var barycenterPrefab = Engine.NewPrefab("Barycenter");
        var hook = new GameObject("LineHook");
        hook.transform.SetParent(barycenterPrefab.transform, false);
        hook.transform.localPosition = new Vector3(0f, 1f, 0f);
        var barycenter = barycenterPrefab.AddComponent<Barycenter>();
        Engine.Set(barycenter, "m_renderer", Colored(barycenterPrefab.AddComponent<MeshRenderer>(), Color.white));
        Engine.Set(barycenter, "m_lineRendererHook", hook.transform);

        var plane = new GameObject("Plane");
        plane.transform.localScale = new Vector3(2f, 1f, 2f);
        plane.AddComponent<MeshFilter>();
        plane.AddComponent<VoronoiView>().Renderer = Colored(plane.AddComponent<MeshRenderer>(), Color.white, "Voronoi");

        // The canvas: mode and step texts, and the explanation panel.
        var canvas = new GameObject("CanvasKMeans");
        canvas.AddComponent<Canvas>();
        var listener = canvas.AddComponent<InputListener>();
        Engine.Set(listener, "m_algorithmSpeed", AlgorithmSpeed.WAIT_FOR_CLICK);
        Engine.Set(listener, "m_dataNumber", 20);
        Engine.Set(listener, "m_barycenterNumber", 4);
        Engine.Set(listener, "m_modeText", Game.Text(canvas, "ModeText"));
        Engine.Set(listener, "m_commandText", Game.Text(canvas, "CommandText"));
        var explanation = new GameObject("Explanation");
        explanation.transform.SetParent(canvas.transform, false);
        explanation.AddComponent<TextMeshProUGUI>().text = "Space: next step | Up/Down arrows: mode | R: restart | F: freeze or free the data | drag a data with the mouse | X: skip | Tab: inputs | Escape: back";
        var animator = explanation.AddComponent<Animator>();
        var controller = new AnimatorController();
        for (int i = 0; i < 4; i++) { int state = i; controller.State($"Explanation_{i}", a => a.GetInteger("State") == state, 0.5f); }
        animator.runtimeAnimatorController = controller;

        var flow = new GameObject("FlowManager").AddComponent<FlowManager>();
        Engine.Set(flow, "m_explanationAnimator", animator);
        Engine.Set(flow, "m_inputListener", listener);
        Engine.Set(flow, "m_dataRoot", new GameObject("DataRoot").transform);
        Engine.Set(flow, "m_dataTemplate", point);
        Engine.Set(flow, "m_barycentersRoot", new GameObject("BarycentersRoot").transform);
        Engine.Set(flow, "m_barycenterTemplate", barycenter);
        Engine.Set(flow, "m_meshRenderer", plane.GetComponent<MeshRenderer>());
        Engine.Set(flow, "m_colors", Enumerable.Range(0, 20).Select(i => new Color(i * 0.37f % 1f, (0.3f + i * 0.61f) % 1f, (0.6f + i * 0.23f) % 1f)).ToArray());
    }

    static T Colored<T>(T _renderer, Color _color, string _shader = "Standard") where T : Renderer
    {
        _renderer.sharedMaterial = new Material(Shader.Find(_shader)) { color = _color };
        return _renderer;
    }

    /// <summary>Stand-in for what the Voronoi shader draws: the centroid count, positions and colours its material holds.</summary>
    public class VoronoiView : MonoBehaviour, IDumpable
    {
        public MeshRenderer Renderer;

        public string DumpText()
        {
            var material = Renderer.sharedMaterial;
            int count = material.GetInt("_CentroidCount");
            var positions = material.GetVectorArray("_PositionArray");
            var colors = material.GetVectorArray("_ColorArray");
            return string.Format(CultureInfo.InvariantCulture, "centroids {0}", count) + string.Concat(Enumerable.Range(0, count).Select(i =>
                string.Format(CultureInfo.InvariantCulture, " [({0:0.##}, {1:0.##}) #{2}]", positions[i].x, positions[i].z, ColorUtility.ToHtmlStringRGB((Color)colors[i]))));
        }
    }
}
