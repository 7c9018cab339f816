// Stand-in for the Unity scene "Scene_main": the player builds it in code, with the values the inspector would hold.
using Main;
using TELSALIA;
using TELSALIA.Input;
using TMPro;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.UI;

/// <summary>
/// "Scene_main", the hub: hexagon terrain, the character with its arms and camera, one beacon per
/// project and the exit beacon, the colour orbs and the decor.
/// </summary>
public static class MainScene
{
    public const string NAME = "Scene_main";

    /// <summary>Where each beacon stands (the character starts at the centre, camera looking +z).</summary>
    public static readonly (Project project, int year, string description, Vector3 position)[] BEACONS =
    {
        (Project.CONVEX_HULL, 2019, "Wrap a cloud of points in its convex hull.", new Vector3(0f, 0f, 4.5f)),
        (Project.K_MEANS, 2020, "Group points around moving centroids, with their Voronoi regions.", new Vector3(4.5f, 0f, 2f)),
        (Project.KNEE, 2021, "Find the knee of a curve.", new Vector3(4.5f, 0f, -3f)),
        (Project.PORTALS, 2022, "Walk through portals.", new Vector3(-4.5f, 0f, -3f)),
        (Project.EXIT, 0, "Leave Torvotor World.", new Vector3(-4.5f, 0f, 2f)),
    };

    /// <summary>One orb per colour style, behind the start (ALL straight behind it).</summary>
    public static readonly (ColorStyle style, Vector3 position)[] ORBS =
    {
        (ColorStyle.DISCOVER_CENTER, new Vector3(-3f, 0.5f, -2.5f)),
        (ColorStyle.ALL, new Vector3(0f, 0.5f, -2.5f)),
        (ColorStyle.DISCOVER_PATH, new Vector3(3f, 0.5f, -2.5f)),
        (ColorStyle.HEIGHT_MAP, new Vector3(0f, 0.5f, -5.5f)),
    };

    public static void Build()
    {
        var terrainConfiguration = Engine.NewAsset<TerrainConfiguration>();
        terrainConfiguration.m_generateDistance = 4;
        terrainConfiguration.m_terrainShape = TerrainConfiguration.TerrainShape.CIRCLE;
        terrainConfiguration.m_colorStyle = ColorStyle.DISCOVER_CENTER;
        Engine.Set(terrainConfiguration, "m_hexagonTemplate", Tile("Hexagon", false));
        Engine.Set(terrainConfiguration, "m_hexagonEdgeTemplate", Tile("HexagonEdge", true));

        // Character: dynamic rigidbody body (gravity, lands on the tiles) on the "Character" layer,
        // feet, chest with both arms, head.
        var playerParams = Engine.NewAsset<PlayerParams>();
        playerParams.m_moveSpeed = 3f;
        playerParams.m_jumpImpulseFactor = 5f;
        var character = Go("Character", null, Vector3.zero, "Character");
        var rigidbody = character.AddComponent<Rigidbody>();
        var body = character.AddComponent<CapsuleCollider>();
        body.center = new Vector3(0f, 0.9f, 0f);
        body.radius = 0.3f;
        body.height = 1.8f;
        var playerController = character.AddComponent<PlayerController>();
        playerController.m_playerParams = playerParams;
        Engine.Set(playerController, "m_animator", character.AddComponent<Animator>());
        Engine.Set(playerController, "m_rigidbody", rigidbody);
        character.AddComponent<BasicRigidBodyPush>();
        character.AddComponent<ControllerColliderNotifier>();
        foreach (var (name, x) in new[] { ("FootLeft", -0.15f), ("FootRight", 0.15f) })
        {
            var foot = Go(name, character.transform, new Vector3(x, 0.05f, 0f), "Character");
            Sphere(foot, 0.1f, true);
            foot.AddComponent<CharacterFoot>();
        }
        var origin = Go("CameraOrigin", character.transform, new Vector3(0f, 1.9f, 0f), "Character");

        var chest = Go("Chest", character.transform, new Vector3(0f, 1.2f, 0f), "Ignore Raycast");
        Sphere(chest, 0.8f, true);
        var armObserver = chest.AddComponent<ArmConstraintObserver>();
        armObserver.m_playerParams = playerParams;
        Engine.Set(armObserver, "m_chestJoint", chest.transform);
        armObserver.m_playerLeftArm = Arm(chest.transform, Direction_G.LEFT);
        armObserver.m_playerRightArm = Arm(chest.transform, Direction_G.RIGHT);

        // Camera "CAMERA_PLAYER" (the fuller PlayerCamera; ThirdPersonCamera claims the same ID).
        var cameraRoot = Go("CAMERA_PLAYER", null, Vector3.zero);
        var camera = Go("Camera", cameraRoot.transform, Vector3.zero).AddComponent<Camera>();
        var playerCamera = cameraRoot.AddComponent<PlayerCamera>();
        Engine.Set(playerCamera, "m_camera", camera);
        Engine.Set(playerCamera, "m_target", Go("Target", cameraRoot.transform, Vector3.zero).transform);
        Engine.Set(playerCamera, "m_minDistance", 0.5f);
        Engine.Set(playerCamera, "m_playerController", playerController);
        Engine.Set(playerCamera, "m_cameraOrigin", origin.transform);

        var head = Go("Head", character.transform, new Vector3(0f, 1.6f, 0f), "Character");
        var headObserver = head.AddComponent(Internal("HeadConstraintObserver"));
        Engine.Set(headObserver, "m_headJoint", head.transform);
        Engine.Set(headObserver, "m_headTarget", Go("HeadTarget", head.transform, Vector3.forward, "Character").transform);
        Engine.Set(headObserver, "m_camera", camera.transform);

        // Hub flow (Project MAIN) and the description view on the main canvas.
        Engine.Set(Go("Hub", null, Vector3.zero).AddComponent<HubProject>(), "m_playerCamera", playerCamera);
        var canvas = Go("CanvasMain", null, Vector3.zero);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasMain>();
        var description = Go("Description", canvas.transform, Vector3.zero).AddComponent<TextMeshProUGUI>();
        Engine.Set(canvas.AddComponent<ProjectDescriptionView>(), "m_text", description);

        // Terrain: generated from its configuration when built (OnValidate), edges lit by the player.
        var terrain = Go("Terrain", null, Vector3.zero);
        Engine.Set(terrain.AddComponent<TerrainGenerator>(), "m_terrainConfiguration", terrainConfiguration);
        Engine.Set(terrain.AddComponent<TerrainWallShaderUpdater>(), "m_player", character.transform);
        var colorPicker = Go("HexagonColorPicker", null, Vector3.zero).AddComponent<HexagonColorPicker>();
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(Color.blue, 0f), new GradientColorKey(Color.green, 0.5f), new GradientColorKey(Color.red, 1f) },
                         new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        Engine.Set(colorPicker, "m_gradient", gradient);
        Engine.Set(colorPicker, "m_terrainConfiguration", terrainConfiguration);

        foreach (var (style, position) in ORBS)
        {
            var orb = Go($"Orb_{style}", null, position, "Ignore Raycast");
            Sphere(orb, 0.4f, true);
            Engine.Set(orb.AddComponent<OrbListener>(), "m_colorStyle", style);
        }

        foreach (var (project, year, text, position) in BEACONS)
        {
            var beaconData = Engine.NewAsset<BeaconScriptableObject>();
            beaconData.m_project = project;
            beaconData.m_year = year;
            beaconData.m_description = text;
            var beaconObject = Go($"Beacon_{project}", null, position);
            var pillar = beaconObject.AddComponent<BoxCollider>();
            pillar.center = new Vector3(0f, 1f, 0f);
            pillar.size = new Vector3(0.4f, 2f, 0.4f);
            var area = Go("Area", beaconObject.transform, new Vector3(0f, 1.2f, 0f), "Ignore Raycast");
            Sphere(area, 1f, true);
            var beacon = beaconObject.AddComponent<Beacon>();
            Engine.Set(beacon, "m_beaconScriptableObject", beaconData);
            Engine.Set(beacon, "m_beaconCollider", area.AddComponent<BeaconCollider>());
            Engine.Set(beacon, "m_animator", beaconObject.AddComponent<Animator>());
        }

        // A pad that lights up (animator "Active") while a foot stands on it.
        var pad = Go("Pad", null, new Vector3(2.5f, 0f, 0f), "Ignore Raycast");
        var padCollider = pad.AddComponent<BoxCollider>();
        padCollider.isTrigger = true;
        padCollider.center = new Vector3(0f, 0.1f, 0f);
        padCollider.size = new Vector3(1f, 0.1f, 1f);
        Engine.Set(pad.AddComponent<PlayerListener>(), "m_animator", pad.AddComponent<Animator>());

        // Decor.
        Go("Crystal", null, new Vector3(0f, 4f, 8f)).AddComponent<AutoRotate>();
        Go("Cloud", null, new Vector3(0f, 6f, 0f)).AddComponent(Internal("RandomPosition"));
    }

    /// <summary>The game's internal components (HeadConstraintObserver, RandomPosition).</summary>
    private static System.Type Internal(string _name) => typeof(AutoRotate).Assembly.GetType(_name, true);

    private static GameObject Go(string _name, Transform _parent, Vector3 _localPosition, string _layer = null)
    {
        var go = new GameObject(_name);
        if (_parent != null)
            go.transform.SetParent(_parent, false);
        go.transform.localPosition = _localPosition;
        if (_layer != null)
            go.layer = LayerMask.NameToLayer(_layer);
        return go;
    }

    private static SphereCollider Sphere(GameObject _go, float _radius, bool _trigger)
    {
        var sphere = _go.AddComponent<SphereCollider>();
        sphere.radius = _radius;
        sphere.isTrigger = _trigger;
        return sphere;
    }

    /// <summary>A tile asset: a thin box whose top is the ground (a little wider than the hexagon, so neighbours leave no gap), its renderer and its listener.</summary>
    private static HexagonPiece Tile(string _name, bool _isEdge)
    {
        var tile = Engine.NewPrefab(_name);
        var box = tile.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, -0.1f, 0f);
        box.size = new Vector3(1.8f, 0.2f, 1.8f);
        tile.AddComponent<MeshFilter>();
        var renderer = tile.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find(_isEdge ? "Main/TerrainWall" : "Main/Hexagon"));
        var piece = tile.AddComponent<HexagonPiece>();
        piece.m_isEdge = _isEdge;
        piece.m_meshRenderers.Add(renderer);
        Engine.Set(tile.AddComponent<HexagonListener>(), "m_meshRenderer", renderer);
        tile.AddComponent<TileView>();
        return piece;
    }

    /// <summary>Stand-in for the screen: the colour and style a tile's own material shows, in the dump.</summary>
    private sealed class TileView : MonoBehaviour, IDumpable
    {
        public string DumpText()
        {
            Material material = GetComponent<MeshRenderer>().sharedMaterial;
            string colour = material.HasProperty("_Main_color") ? $"colour {material.GetColor("_Main_color")} " : "";
            string style = material.HasProperty("_COLOR_STYLE") ? $"style {(ColorStyle)material.GetInt("_COLOR_STYLE")}" : "";
            return colour + style == "" ? null : (colour + style).Trim();
        }
    }

    /// <summary>One arm: a hand and five fingers, each a two-bone chain with its own target.</summary>
    private static PlayerArm Arm(Transform _chest, Direction_G _side)
    {
        float x = (int)_side * 0.25f;
        var armObject = Go($"Arm_{_side}", _chest, new Vector3(x, 0.1f, 0f), "Character");
        var arm = armObject.AddComponent<PlayerArm>();
        arm.m_side = _side;
        arm.m_armParams = Engine.NewAsset<ArmParams>();
        arm.m_armParams.m_raycastDistance = 1f;
        arm.m_boneParams = Engine.NewAsset<BoneParams>();
        foreach (BoneParams bone in new BoneParams[] { arm.m_armParams, arm.m_boneParams })
        {
            bone.m_positionAnimationCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            bone.m_rotationAnimationCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
        }
        var hand = Go("Hand", armObject.transform, Vector3.zero, "Character").transform;
        arm.m_handSolver = Solver(new HandSolver(), hand, "HandTarget", new Vector3(0f, -0.3f, 0.2f));
        // The fingers cast from where the hand is placed: in Unity the rig moves the hand bone onto
        // its target, the stand-in's rig moves no bone.
        Transform placedHand = arm.m_handSolver.m_target;
        arm.m_thumbSolver = Solver(new BoneSolver(), placedHand, "ThumbTarget", new Vector3(0f, -0.3f, 0.3f));
        arm.m_indexSolver = Solver(new BoneSolver(), placedHand, "IndexTarget", new Vector3(0f, -0.3f, 0.3f));
        arm.m_middleSolver = Solver(new BoneSolver(), placedHand, "MiddleTarget", new Vector3(0f, -0.3f, 0.3f));
        arm.m_ringSolver = Solver(new BoneSolver(), placedHand, "RingTarget", new Vector3(0f, -0.3f, 0.3f));
        arm.m_pinkySolver = Solver(new BoneSolver(), placedHand, "PinkyTarget", new Vector3(0f, -0.3f, 0.3f));
        return arm;
    }

    /// <summary>A chain from the arm's joint to its own target, cast from the hand.</summary>
    private static T Solver<T>(T _solver, Transform _hand, string _target, Vector3 _targetPosition) where T : BoneSolver
    {
        _solver.m_joint = _hand.parent;
        _solver.m_rig = _hand.parent.gameObject.AddComponent<TwoBoneIKConstraint>();
        _solver.m_target = Go(_target, _hand.parent, _targetPosition, "Character").transform;
        _solver.m_originRaycast = _hand;
        return _solver;
    }
}
