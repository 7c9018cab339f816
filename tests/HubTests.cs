/*
 * Plays the hub scene and checks walking, jumping, camera orbit and zoom, beacons, terrain
 * generation, tile colouring and hand reaching. Each check reads positions and animator values
 * after simulated key, mouse and time input. Open resets the engine and builds a bootstrap with
 * instance, input and camera services. OpenHub alone rebuilds the hub and fires StartProject_Evt
 * for MAIN, so it also serves the reload test. Hold keeps a key down for a given time and then
 * lets 0.1 s pass after release; Press spans one step down and one step up.
 */
using System.Collections.Generic;
using System.Linq;
using Main;
using TELSALIA;
using TELSALIA.Camera.Module;
using TELSALIA.Events;
using TELSALIA.Grid.Hex;
using TELSALIA.Input;
using TELSALIA.InstanceGO.Module;
using TELSALIA.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Main: the hub, Scene_main, played as Project MAIN.</summary>
public class HubTests
{
    /// <summary>The bootstrap's services, then the hub started as FlowGlobal starts it.</summary>
    static void Open()
    {
        Engine.Reset();
        Engine.BuildScene("Boot", () =>
        {
            var services = new GameObject("Services");
            services.AddComponent<InstanceGO_G>();
            services.AddComponent<Inputs_G>();
            // The camera manager gets an empty default template list through Engine.Set, which
            // writes a private field by name.
            Engine.Set(services.AddComponent<CamerasManager_G>(), "m_defaultCameraTemplates", new List<Camera_G>());
        });
        OpenHub();
    }

    static void OpenHub()
    {
        Engine.BuildScene(MainScene.NAME, MainScene.Build);
        Engine.Step();
        // The hub starts only when StartProject_Evt for MAIN is fired, one step after the scene is
        // built.
        EventSystem_G.FireEvent(new StartProject_Evt(Project.MAIN));
        Engine.Step();
    }

    static Vector3 Character => GameObject.Find("Character").transform.position;
    static Transform Find(string _name) => GameObject.Find(_name).transform;
    static Animator Beacon(Project _project) => GameObject.Find($"Beacon_{_project}").GetComponent<Animator>();
    static string Description => Engine.FindActive("Description")?.GetComponent<TextMeshProUGUI>().text;
    static IEnumerable<HexagonPiece> Tiles => Find("Terrain").GetComponentsInChildren<HexagonPiece>();
    /// <summary>
    /// Finds the tile whose world position rounds to the given cell and reads its first renderer's
    /// shared material. Single throws if no tile or several tiles match.
    /// </summary>
    static Material TileAt(HexCoordinates_G _coordinates) => Tiles.Single(_t => HexCoordinates_G.FromWorldPosition(_t.transform.position) == _coordinates).m_meshRenderers[0].sharedMaterial;

    static void Hold(KeyCode _key, float _seconds) { Device.Key(_key, true); Engine.Run(_seconds); Device.Key(_key, false); Engine.Run(0.1f); }
    static void Press(KeyCode _key) { Device.Key(_key, true); Engine.Step(); Device.Key(_key, false); Engine.Step(); }

    [Fact]
    public void ZQSDWalkRelativeToTheCameraOnlyWhileTheHubRuns()
    {
        Open();
        Hold(KeyCode.Z, 1f);
        // One second of Z moves the character about 3 units along +z, straight ahead of the
        // default camera, with x unchanged.
        Assert.InRange(Character.z, 2.8f, 3.3f);
        Assert.InRange(Character.x, -0.01f, 0.01f);

        // Half a second of Q moves about 1.5 units toward -x.
        Hold(KeyCode.Q, 0.5f);
        Assert.InRange(Character.x, -1.7f, -1.3f);

        GameObject camera = GameObject.Find("CAMERA_PLAYER");
        // After StopProject_Evt for MAIN, holding S leaves the character where it was and the
        // player camera is inactive.
        EventSystem_G.FireEvent(new StopProject_Evt(Project.MAIN));
        Vector3 stopped = Character;
        Hold(KeyCode.S, 0.5f);
        Assert.Equal(stopped, Character);
        Assert.False(camera.activeSelf);
    }

    [Fact]
    public void SpaceJumpsAndTheCharacterLandsBackOnTheTiles()
    {
        Open();
        Hold(KeyCode.Z, 1f);
        // Compared to three decimals: before the jump the character stands on the tiles at height
        // 0.
        Assert.Equal(0f, Character.y, 3);
        Press(KeyCode.Space);
        Engine.Run(0.2f);
        // 0.2 s after the jump it is above 0.5, and 2 s later it is back at 0.
        Assert.True(Character.y > 0.5f);
        Engine.Run(2f);
        Assert.Equal(0f, Character.y, 3);
    }

    [Fact]
    public void WalkingStillWorksAfterTheHubIsUnloadedAndLoadedAgain()
    {
        Open();
        SceneManager.UnloadSceneAsync(MainScene.NAME);   // even unloaded while its inputs listen
        Engine.Run(0.1f);
        // Rebuilding the hub after that unload must still give working movement and no logged
        // errors.
        OpenHub();

        Hold(KeyCode.D, 0.5f);
        Assert.InRange(Character.x, 1.3f, 1.7f);
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void MouseOrbitsTheCameraAndTheWheelZoomsWithinTheLimits()
    {
        Open();
        Device.MouseMove(new Vector2(30f, 0f));   // 30 x 3 degrees: the camera now looks along +x
        Engine.Run(0.5f);
        // With the camera looking along +x, Z walks along +x: about 1.5 units in 0.5 s, with z
        // near 0.
        Hold(KeyCode.Z, 0.5f);
        Assert.InRange(Character.x, 1.3f, 1.7f);
        Assert.InRange(Character.z, -0.05f, 0.05f);

        float Distance() => Vector3.Distance(Find("Camera").position, Find("Target").position);
        // Scrolling far in either direction clamps the camera-to-target distance to 2 at the
        // closest and 10 at the farthest.
        Device.Scroll(10f);
        Engine.Run(2f);
        Assert.InRange(Distance(), 1.99f, 2.01f);
        Device.Scroll(-10f);
        Engine.Run(2f);
        Assert.InRange(Distance(), 9.9f, 10.01f);

        Device.MouseMove(new Vector2(0f, -100f));   // pitch stays at 80 degrees at most
        Engine.Run(1f);
        Assert.InRange(Find("Camera").eulerAngles.x, 79.9f, 80.1f);
    }

    [Fact]
    public void BeaconShowsItsDescriptionNearOpensItsProjectOnEAndMarksVisited()
    {
        Open();
        var loads = new List<Project>();
        System.Action<LoadProject_Evt> load = _e => loads.Add(_e.Project);
        // Records every LoadProject_Evt; the listener is removed in finally so it cannot reach
        // later tests.
        Singleton_G<EventSystem_G<LoadProject_Evt>>.Instance.RegisterListener(load);
        try
        {
            // At the start no beacon is near, so E loads nothing and no description is shown.
            Press(KeyCode.E);
            Assert.Empty(loads);
            Assert.Null(Description);

            // 1.2 s of Z brings the character near the Convex Hull beacon, which sets Near and
            // shows its description; E then asks for that project exactly once.
            Hold(KeyCode.Z, 1.2f);
            Assert.True(Beacon(Project.CONVEX_HULL).GetBool("Near"));
            Assert.Equal("Convex Hull (2019): Wrap a cloud of points in its convex hull.", Description);
            Press(KeyCode.E);
            Assert.Equal(new[] { Project.CONVEX_HULL }, loads);

            // Walking back clears Near and the description, and E adds no further load.
            Hold(KeyCode.S, 1f);
            Assert.False(Beacon(Project.CONVEX_HULL).GetBool("Near"));
            Assert.Null(Description);
            Press(KeyCode.E);
            Assert.Single(loads);
        }
        finally
        {
            Singleton_G<EventSystem_G<LoadProject_Evt>>.Instance.UnregisterListener(load);
        }

        // Visited is set only on the beacon named by ProjectVisited_Evt.
        EventSystem_G.FireEvent(new ProjectVisited_Evt(Project.KNEE));
        Assert.True(Beacon(Project.KNEE).GetBool("Visited"));
        Assert.False(Beacon(Project.CONVEX_HULL).GetBool("Visited"));
    }

    [Fact]
    public void TerrainIsACircleOfRingsWithEdgeTilesOnTheLastRing()
    {
        Open();
        var tiles = Tiles.ToList();
        int Ring(HexagonPiece _tile) => HexCoordinates_G.FromWorldPosition(_tile.transform.position).DistanceTo(HexCoordinates_G.Zero);

        Assert.Equal(61, tiles.Count);   // 1 + 6 + 12 + 18 + 24
        Assert.Equal(61, tiles.Select(_t => _t.transform.position).Distinct().Count());
        // Edge tiles are exactly those on ring 4, the last ring, and there are 24 of them.
        Assert.All(tiles, _t => Assert.Equal(Ring(_t) == 4, _t.m_isEdge));
        Assert.Equal(24, tiles.Count(_t => _t.m_isEdge));
        // Each tile's stored coordinates match those recomputed from its position.
        Assert.All(tiles, _t => Assert.Equal(HexCoordinates_G.FromWorldPosition(_t.transform.position), _t.m_hexCoordinates));

        // A child that is not a tile is left alone when the configuration changes.
        new GameObject("Marker").transform.SetParent(Find("Terrain"));
        var generator = Object.FindObjectOfType<TerrainGenerator>();
        // Firing ScriptableObjectChanged_Evt with the generator's own configuration regenerates
        // the terrain: there are still 61 tiles, and the Marker child survives.
        EventSystem_G.FireEvent(new ScriptableObjectChanged_Evt(Engine.Get<TerrainConfiguration>(generator, "m_terrainConfiguration")));
        Assert.Equal(61, Tiles.Count());
        Assert.NotNull(Find("Terrain").Find("Marker"));
    }

    [Fact]
    public void AFootColoursItsTileAndAnOrbChangesEveryTilesStyle()
    {
        Open();
        Assert.Equal(Color.blue, TileAt(HexCoordinates_G.Zero).GetColor("_Main_color"));   // ring 0: gradient start
        // A tile not yet stepped on has no _Main_color property on its material.
        Assert.False(TileAt(new HexCoordinates_G(1, -2)).HasProperty("_Main_color"));

        Hold(KeyCode.S, 1f);   // two rings back, onto the ALL orb
        Material stepped = TileAt(new HexCoordinates_G(1, -2));
        Color colour = stepped.GetColor("_Main_color");   // ring 2: 2/7 along blue, green (1/2), red
        // Worked: with green at the midpoint, 2/7 lies 4/7 of the way from blue to green, giving
        // green 4/7 and blue 3/7.
        Assert.Equal(4f / 7f, colour.g, 3);
        Assert.Equal(3f / 7f, colour.b, 3);
        // Every tile's material carries the ALL style, not only the stepped one, and the colour
        // picker's configuration holds it too.
        Assert.All(Tiles, _t => Assert.Equal((int)ColorStyle.ALL, _t.m_meshRenderers[0].sharedMaterial.GetInt("_COLOR_STYLE")));
        Assert.Equal(ColorStyle.ALL, Engine.Get<TerrainConfiguration>(Object.FindObjectOfType<HexagonColorPicker>(), "m_terrainConfiguration").m_colorStyle);
    }

    [Fact]
    public void AHandReachesOnlyAPointInItsShoulderRangeAndItsFingersFollow()
    {
        Open();
        // Each arm has its own HandTarget; the right one's rest position is kept to show that it
        // does not move.
        Transform leftTarget = Find("Arm_LEFT").Find("HandTarget"), rightTarget = Find("Arm_RIGHT").Find("HandTarget");
        Vector3 rightRest = rightTarget.position;

        // A wall on the character's left: in the left shoulder's range, behind the right one's.
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.transform.position = new Vector3(-0.8f, 1.1f, 0f);
        wall.size = new Vector3(0.4f, 1f, 1f);
        Engine.Run(1f);

        // The wall spans x from -1.0 to -0.6, so the left target settles between -0.62 and -0.55
        // on its near face, and the left IK weight rises above 0.1.
        Assert.InRange(leftTarget.position.x, -0.62f, -0.55f);
        Assert.True(Find("Arm_LEFT").GetComponents<TwoBoneIKConstraint>()[0].data.targetPositionWeight > 0.1f);
        Assert.True(Vector3.Distance(rightRest, rightTarget.position) < 0.05f);
        Engine.Run(2f);
        // After two more seconds the thumb target lies within 0.02 of the hand target.
        Assert.True(Vector3.Distance(leftTarget.position, Find("Arm_LEFT").Find("ThumbTarget").position) < 0.02f);

        // A post ahead, farther than the wall; the wall's collider goes while the hand is on it.
        var post = new GameObject("Post").AddComponent<BoxCollider>();
        post.transform.position = new Vector3(-0.4f, 1.3f, 0.75f);
        post.size = new Vector3(0.2f, 0.4f, 0.2f);
        Engine.Run(0.5f);
        // While the wall remains, the hand stays on it. Once the wall is destroyed, the hand moves
        // to the post's near face: center z 0.75 minus half depth 0.1 gives 0.65, inside 0.6 to
        // 0.7.
        Assert.InRange(leftTarget.position.x, -0.62f, -0.55f);
        Object.Destroy(wall);
        Engine.Run(2f);
        Assert.InRange(leftTarget.position.z, 0.6f, 0.7f);
    }

    [Fact]
    public void PlayerGoesToAProjectAndBackThenLeavesByTheExitBeacon()
    {
        // Full scripted run: walk to the Convex Hull beacon and press E, and after the waits that
        // project's scene has replaced the hub.
        TestWorld.Start();
        TestWorld.Lines("wait 8", "key Z down", "wait 1.2", "key Z up", "wait 0.2", "key E down", "wait 0.1", "key E up", "wait 6");
        Assert.True(SceneManager.GetSceneByName("Scene_convexHull").isLoaded);
        Assert.False(SceneManager.GetSceneByName(MainScene.NAME).isLoaded);

        // Escape returns to the hub, marks the project visited and puts the character at the
        // origin.
        TestWorld.Lines("key Escape down", "wait 0.1", "key Escape up", "wait 8");
        Assert.True(Beacon(Project.CONVEX_HULL).GetBool("Visited"));
        Assert.Equal(Vector3.zero, Character);

        // Walks to the exit beacon; the dump shows its description at the origin, and E then
        // requests quit.
        string end = TestWorld.Lines("key Q down", "wait 1.4", "key Q up", "key Z down", "wait 0.6", "key Z up", "wait 0.2", "dump", "key E down", "wait 0.1", "key E up", "wait 1");
        Assert.Contains("CanvasMain/Description (0, 0, 0) Leave Torvotor World.", end);
        Assert.True(Engine.QuitRequested);
    }
}
