// The program's start: plays the Unity player's part. It builds the bootstrap scene (the objects a
// Unity scene would hold, their serialized fields set as the inspector would), registers the other
// scenes by name, runs the frame loop and feeds the input device from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TELSALIA;
using TELSALIA.Camera.Module;
using TELSALIA.Context.Module;
using TELSALIA.InstanceGO.Module;
using TELSALIA.Input;
using TELSALIA.Logo.Module;
using TELSALIA.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// The scenes the player can load, by name, as code that builds them.
    /// </summary>
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
    {
        // Add each scene here once its file is listed in Player.csproj.
        { MainScene.NAME, MainScene.Build },
        { KneeScene.NAME, KneeScene.Build },
        { KMeansScene.NAME, KMeansScene.Build },
        { ConvexHullScene.NAME, ConvexHullScene.Build },
        { PortalsScene.NAME, PortalsScene.Build },
    };

    public static int Main(string[] _args)
    {
        if (_args.Length > 1 && _args[0] == "--osm") return OsmExample.Run(_args[1], Console.Out);
        Start(_args);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Line(line, Console.Out);
        }
        return 0;
    }

    /// <summary>
    /// A new world: the scenes registered and the bootstrap scene built, as the player starts.
    /// </summary>
    public static void Start(string[] _args)
    {
        Engine.Reset();
        foreach (var scene in Scenes)
        {
            SceneManager.RegisterScene(scene.Key, scene.Value);
        }
        if (Array.IndexOf(_args, TelsaliaScenes.ARGUMENT) >= 0) TelsaliaScenes.Start(); else Engine.BuildScene("Scene_bootstrap", BuildBootstrap);
    }

    /// <summary>
    /// Applies one device line; false when the game has quit.
    /// </summary>
    public static bool Line(string _line, TextWriter _output)
    {
        int comment = _line.IndexOf('#');
        string[] words = (comment >= 0 ? _line.Substring(0, comment) : _line).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || Engine.QuitRequested)
        {
            return !Engine.QuitRequested;
        }

        try
        {
            switch (words[0])
            {
                case "wait": Engine.Run(Number(words[1])); break;
                case "key": Device.Key(Enum.Parse<KeyCode>(words[1], true), words[2] == "down"); break;
                case "mouse" when words[1] == "move": Device.MouseMove(new Vector2(Number(words[2]), Number(words[3]))); break;
                case "mouse" when words[1] == "down" || words[1] == "up": Device.MouseButton(int.Parse(words[2]), words[1] == "down"); break;
                case "mouse": Device.MousePosition(new Vector2(Number(words[1]), Number(words[2]))); break;
                case "scroll": Device.Scroll(Number(words[1])); break;
                case "pointer": Device.Pointer(words[1], string.Join(" ", words, 2, words.Length - 2)); break;
                case "dump": Engine.Dump(_output); break;
                default: Console.Error.WriteLine($"Unknown device line: {_line}"); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.Error.WriteLine($"Bad device line: {_line}");
        }
        return !Engine.QuitRequested;
    }

    private static float Number(string _text) => float.Parse(_text, CultureInfo.InvariantCulture);

    /// <summary>
    /// The bootstrap scene: the global flow and the framework's services.
    /// </summary>
    private static void BuildBootstrap()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var services = new GameObject("Services");
        services.AddComponent<InstanceGO_G>();
        services.AddComponent<Inputs_G>();
        services.AddComponent<ContextManager_G>();
        Engine.Set(services.AddComponent<CamerasManager_G>(), "m_defaultCameraTemplates", new List<Camera_G>());

        // The static camera prefab, instantiated by the flow.
        GameObject staticCamera = Engine.NewPrefab("StaticCamera");
        StaticCamera_G camera = staticCamera.AddComponent<StaticCamera_G>();
        var cameraChild = new GameObject("Camera");
        cameraChild.transform.SetParent(staticCamera.transform, false);
        Engine.Set(camera, "m_camera", cameraChild.AddComponent<UnityEngine.Camera>());
        var target = new GameObject("Target");
        target.transform.SetParent(staticCamera.transform, false);
        Engine.Set(camera, "m_target", target.transform);

        var flow = new GameObject("FlowGlobal").AddComponent<FlowGlobal>();
        Engine.Set(flow, "m_staticCamera", camera);
        Engine.Set(flow, "m_showLogos", true);
        Engine.Set(flow, "m_showWelcomeScreen", true);
        Engine.Set(flow, "m_fastFlowProject", Project.EXIT);

        BuildLoadingCanvas();
        Engine.Set(BuildLogo(), "m_debug", true);
    }

    /// <summary>
    /// A canvas with its show animation in "Show" and its hide animation in "Hide", each state
    /// carrying the behaviour that tells when its clip has ended.
    /// </summary>
    public static Animator ShowHideAnimator(GameObject _owner, AnimationClip _show, AnimationClip _hide)
    {
        Animator animator = _owner.AddComponent<Animator>();
        animator.runtimeAnimatorController = new AnimatorController()
            .State("Hidden", null, 0f)
            .State("Show", a => a.GetBool("Show"), _show, ClipEnd(_show))
            .State("Hide", a => !a.GetBool("Show") && a.GetCurrentAnimatorStateInfo(0).IsName("Show"), _hide, ClipEnd(_hide))
            .Then("Hidden");
        return animator;
    }

    /// <summary>
    /// The behaviour a state carries to fire the end of its clip.
    /// </summary>
    public static StateMachineBehaviour_G ClipEnd(AnimationClip _clip)
    {
        var behaviour = ScriptableObject.CreateInstance<StateMachineBehaviour_G>();
        Engine.Set(behaviour, "m_animationClip", _clip);
        return behaviour;
    }

    public static TextMeshProUGUI Text(GameObject _parent, string _name)
    {
        var text = new GameObject(_name).AddComponent<TextMeshProUGUI>();
        text.transform.SetParent(_parent.transform, false);
        return text;
    }

    private static void BuildLoadingCanvas()
    {
        var canvas = new GameObject("CANVAS_LOADING");
        canvas.AddComponent<Canvas>();
        var loading = canvas.AddComponent<CanvasLoading_G>();
        Engine.Set(loading, "m_debug", true);
        Engine.Set(loading, "actionAtBeginning", CanvasActionAtBeginning.HIDE);
        Engine.Set(loading, "m_loadingText", Text(canvas, "LoadingText"));
        Engine.Set(loading, "m_dotsText", Text(canvas, "DotsText"));
        Engine.Set(loading, "m_dotNumber", 3);
        Engine.Set(loading, "m_durationBetweenPoints", 0.5f);
        var show = new AnimationClip("LoadingShow", 0.5f);
        var hide = new AnimationClip("LoadingHide", 0.5f);
        Engine.Set(loading, "m_canvasAnimator", ShowHideAnimator(canvas, show, hide));
        Engine.Set(loading, "m_showCanvasAnimation", show);
        Engine.Set(loading, "m_hideCanvasAnimation", hide);
    }

    /// <summary>
    /// The logo canvas, its animator playing the show clip on the "Show" trigger, and the manager.
    /// </summary>
    public static CanvasLogo_G BuildLogo()
    {
        var canvas = new GameObject(CanvasLogo_G.LOGO);
        canvas.AddComponent<Canvas>();
        var logo = canvas.AddComponent<CanvasLogo_G>();
        Engine.Set(logo, "actionAtBeginning", CanvasActionAtBeginning.HIDE);
        Text(canvas, "Logo").text = "TELSALIA";

        var show = new AnimationClip("LogoShow", 2f);
        Animator animator = canvas.AddComponent<Animator>();
        animator.runtimeAnimatorController = new AnimatorController()
            .State("Idle", null, 0f)
            .State("Show", a => a.GetTrigger("Show"), show, ClipEnd(show))
            .Then("Idle");

        var manager = new GameObject("LogoManager").AddComponent<LogoManager_G>();
        Engine.Set(manager, "m_logoAnimator", animator);
        Engine.Set(manager, "m_showAnimation", show);
        return logo;
    }
}
