/*
 * Exercises the TELSALIA framework through the Engine test host. Each test resets the engine,
 * builds a scene whose services object supplies coroutines, inputs and contexts, moves time with
 * Step and Run, and feeds keys, scrolls and clicks through Device. Services are then reached
 * through static accessors such as API_Camera.Camera or API_Context.Contexts. Most tests end by
 * checking Engine.ErrorCount, so a reported error fails a test even when its results are right.
 * The databases tests write under persistent data and delete that folder afterwards, so a later
 * load finds no file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TELSALIA;
using TELSALIA.Camera.API;
using TELSALIA.Camera.Module;
using TELSALIA.Context.API;
using TELSALIA.Context.Module;
using TELSALIA.Database;
using TELSALIA.Database.API;
using TELSALIA.Events;
using TELSALIA.Grid;
using TELSALIA.Grid.Quad;
using TELSALIA.Input;
using TELSALIA.InstanceGO.Module;
using TELSALIA.Pool.API;
using TELSALIA.Pool.Module;
using TELSALIA.UI;
using TELSALIA.Utils;
using TELSALIA.Utils.Tree;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TelsaliaTests
{
    #region Helpers

    /// <summary>
    /// SaveDatabases writes here; tests delete the folder so a later load starts with no file.
    /// </summary>
    private static string DatabasesFolder => Path.Combine(Application.persistentDataPath, AbstractDatabase_G.DATABASES_FOLDER);

    /// <summary>
    /// Compares positions within a thousandth of a unit, enough to absorb float error from camera
    /// and transform math.
    /// </summary>
    private static void Near(Vector3 _expected, Vector3 _actual) => Assert.True(Vector3.Distance(_expected, _actual) < 1e-3f, $"{_expected} != {_actual}");

    /// <summary>
    /// Down for a frame, then up; an input state needs a frame back at NONE before the next press.
    /// </summary>
    private static void Press(KeyCode _key)
    {
        Device.Key(_key, true);
        Engine.Step();
        Device.Key(_key, false);
        // At the 60 fps the Debug_G test reads, 0.03 s is about two frames: the release frame and
        // one back at NONE.
        Engine.Run(0.03f);
    }

    /// <summary>
    /// The services object of the bootstrap scene: coroutines, inputs and contexts.
    /// </summary>
    private static GameObject NewServices()
    {
        var services = new GameObject("Services");
        services.AddComponent<InstanceGO_G>();
        services.AddComponent<Inputs_G>();
        services.AddComponent<ContextManager_G>();
        return services;
    }

    /// <summary>
    /// A free camera whose eye and target are two children.
    /// </summary>
    private static UnityCamera_G NewFreeCamera()
    {
        var root = new GameObject("FreeCamera");
        var eye = new GameObject("Eye");
        var target = new GameObject("Target");
        eye.transform.SetParent(root.transform);
        target.transform.SetParent(root.transform);
        UnityCamera_G free = root.AddComponent<UnityCamera_G>();
        // Engine.Set writes a private serialized field by name, so each string must match the
        // field's name exactly.
        Engine.Set(free, "m_camera", eye.AddComponent<UnityEngine.Camera>());
        Engine.Set(free, "m_target", target.transform);
        return free;
    }

    #endregion

    #region Databases

    [Fact]
    public void DatabasesAreSavedLoadedBackAndAnswerByIdNameAndButton()
    {
        Engine.Reset();
        var databases = new DatabaseManager_G();
        // Starts from empty tables so values saved by an earlier test do not shift the ids.
        databases.ClearDatabases();
        int cancel = databases.GetOrAddStringIDByValue("Cancel");
        // Asking again for the same text returns the id it already has instead of adding a second
        // string.
        Assert.Equal(cancel, databases.GetOrAddStringIDByValue("Cancel"));

        XboxInputData_G start = databases.AddDataByName<XboxInputDatabase_G, XboxInputData_G>("Cancel");
        start.XboxInput = XboxInput_G.XBOX_BUTTON_START;
        // The entry's NameID is the string id of "Cancel", while its own ID comes from a separate
        // value.
        Assert.Equal(cancel, start.NameID);
        Assert.NotEqual(cancel, start.ID);
        Assert.Same(start, databases.GetDataByName<XboxInputDatabase_G, XboxInputData_G>("Cancel"));
        // Adding a name that already exists hands back the existing entry.
        Assert.Same(start, databases.AddDataByName<XboxInputDatabase_G, XboxInputData_G>("Cancel"));
        ((IDatabases)databases).SaveDatabases();

        // A fresh manager reads only the saved file, so the checks below prove the round trip.
        var loaded = new DatabaseManager_G();
        ((IDatabases)loaded).LoadDatabases();
        Assert.Equal("Cancel", ((IDatabases)loaded).GetString(cancel));
        Assert.Equal(cancel, ((IDatabases)loaded).GetStringID("Cancel"));
        Assert.Equal("Cancel", ((IDatabases_G)loaded).GetXboxInputMapping(XboxInput_G.XBOX_BUTTON_START));
        Assert.Equal(start, loaded.GetData<XboxInputDatabase_G, XboxInputData_G>(start.ID));
        // Ids keep counting after a load, so a new string gets an id above the loaded entry's.
        Assert.True(loaded.GetOrAddStringIDByValue("Jump") > start.ID);
        // Lookups of a missing button or string id throw MissingDataException rather than
        // returning a default.
        Assert.Throws<MissingDataException>(() => ((IDatabases_G)loaded).GetXboxInputMapping(XboxInput_G.XBOX_BUTTON_A));
        Assert.Throws<MissingDataException>(() => ((IDatabases)loaded).GetString(999));

        loaded.ClearDatabases();
        Assert.Equal(0, loaded.GetDataCount<StringDatabase_G, StringData_G>());
        Assert.Equal(0, loaded.GetDataCount<XboxInputDatabase_G, XboxInputData_G>());
        // Removes the saved file so the empty load below, and later tests, find none.
        Directory.Delete(DatabasesFolder, true);

        // With no file, loading gives empty databases.
        var empty = new DatabaseManager_G();
        ((IDatabases)empty).LoadDatabases();
        Assert.Equal(0, empty.GetDataCount<XboxInputDatabase_G, XboxInputData_G>());
        // A missing file is not reported as an error.
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void DatabaseTablesRefuseDuplicatesAndPickAtRandom()
    {
        var strings = new StringDatabase_G();
        // An empty table has nothing to pick, and GetRandomData throws instead of returning null.
        Assert.Throws<ShouldNotHappenedException>(() => strings.GetRandomData());
        strings.AddData(new StringData_G(4, "a"));
        strings.AddData(new StringData_G(5, "b"));
        // A second entry with ID 4 is refused even though its value differs.
        Assert.Throws<ArgumentException>(() => strings.AddData(new StringData_G(4, "c")));
        Assert.Contains(strings.GetRandomID(), new[] { 4, 5 });
        Assert.True(strings.HasDataByValue("b", out StringData_G b) && b.ID == 5);
        // The Get form returns null on a miss; the Has form reports the miss through its result.
        Assert.Null(strings.GetDataByValue("z"));
    }

    #endregion

    #region Text readers and writers

    private class PointReader : AbstractTxtReader_G
    {
        public readonly List<(int, string, float, int)> Rows = new List<(int, string, float, int)>();

        /// <summary>
        /// ';' separates fields, and StringSplitOptions.None keeps empty fields, so positions never
        /// shift.
        /// </summary>
        public PointReader() : base(new[] { ';' }, StringSplitOptions.None, 1) { }

        protected override IEnumerator ProcessLine(LineReader_G _lineReader)
        {
            // C# evaluates tuple elements left to right, so the fields are read in file order:
            // string, then float, then int.
            Rows.Add((_lineReader.LineNumber, _lineReader.ReadString(), _lineReader.ReadFloat(), _lineReader.ReadInt()));
            // ProcessLine is a coroutine; this reader has nothing to wait for, so it ends at once.
            yield break;
        }
    }

    [Fact]
    public void TextFileIsWrittenThenReadIntoDataWhateverTheCulture()
    {
        Engine.Reset();
        new TxtWriter_G().WriteFileInPersistentData("TelsaliaTests", "points.txt", "name;x;n\n a ;1.5;2\n\n//comment\n\"b\";0,25;-3\n", '\n');
        string folder = Path.Combine(Application.persistentDataPath, "TelsaliaTests");
        string path = Path.Combine(folder, "points.txt");
        // The blank line is not written, while spaces, quotes and the comment line are kept as
        // they were.
        Assert.Equal(new[] { "name;x;n", " a ;1.5;2", "//comment", "\"b\";0,25;-3" }, File.ReadAllLines(path));
        Assert.Contains(FileManager_G.GetFiles(folder), _file => _file.Name == "points.txt");

        // Line numbers count from 0 in the written file: the header at 0 and the comment at 2 give
        // no row. The value " a " is trimmed, the quotes around b are removed, and "0,25" reads as
        // 0.25.
        var expected = new[] { (1, "a", 1.5f, 2), (3, "b", 0.25f, -3) };
        // A culture with a comma decimal and a dot group separator, so a parse that followed
        // CurrentCulture would misread 1.5.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        // CurrentCulture is changed below, so the previous value is restored in finally.
        CultureInfo previous = CultureInfo.CurrentCulture;
        try
        {
            foreach (CultureInfo culture in new[] { CultureInfo.InvariantCulture, comma })
            {
                CultureInfo.CurrentCulture = culture;
                var fromFile = new PointReader();
                // Both entry points, the file under persistent data and a content string, must
                // give the same rows.
                fromFile.ReadFileFrom(FolderLocation.PERSISTENT_DATA, Path.Combine("TelsaliaTests", "points.txt"));
                var fromContent = new PointReader();
                fromContent.ReadContent(File.ReadAllText(path));
                Assert.Equal(expected, fromFile.Rows);
                Assert.Equal(expected, fromContent.Rows);
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void LineReaderHandsOutFieldsInOrderUntilTheLast()
    {
        // Line number 7 with '|' fields: padded quoted text, a bool in capitals, an enum name in
        // lower case, a comma list with spaces and a hex color.
        var line = new LineReader_G(7, "\" quoted \"|TRUE|none|1, 2 ,3|#FF0000", '|');
        Assert.Equal(7, line.LineNumber);
        Assert.Equal("quoted", line.ReadString());
        Assert.True(line.ReadBool());
        Assert.Equal(XboxInput_G.NONE, line.ReadEnum<XboxInput_G>());
        Assert.Equal(new List<string> { "1", "2", "3" }, line.ReadArray());
        Assert.Equal(Color.red, line.ReadColor());
        Assert.False(line.HasNext());
        // Reading past the last field throws, while BoolAt reads field 1 directly, apart from the
        // read position.
        Assert.Throws<IndexOutOfRangeException>(() => line.ReadString());
        Assert.True(line.BoolAt(1));
        // Text that is not a number throws FormatException instead of reading 0.
        Assert.Throws<FormatException>(() => new LineReader_G(0, "x", ';').ReadFloat());
    }

    #endregion

    #region Contexts and trees

    [Fact]
    public void ContextsAndModesAnswerThroughTheService()
    {
        Engine.Reset();
        // Only ContextManager_G is needed here; API_Context.Contexts finds it once the scene is
        // built.
        Engine.BuildScene("Test", () => new GameObject("Services").AddComponent<ContextManager_G>());
        IContexts_G contexts = API_Context.Contexts;
        int destroyed = 0;
        contexts.CreateContext("GAME");
        // EDIT is a child of GAME and becomes current; the callback counts how often EDIT is
        // destroyed.
        contexts.CreateContext("EDIT", "GAME", () => destroyed++);
        contexts.AddModeToContext("GAME", API_Context.MODE_MOVING_CAMERA);
        contexts.AddModeToContext("EDIT", API_Context.MODE_EDIT_TEXT_FIELD);

        Assert.True(contexts.HasContext("GAME"));
        Assert.False(contexts.HasCurrentContext("GAME"));
        Assert.True(contexts.HasCurrentContext("EDIT"));
        Assert.True(contexts.HasMode(API_Context.MODE_MOVING_CAMERA));
        // Current modes are only those of the current context, so GAME's mode exists but is not
        // current.
        Assert.False(contexts.HasCurrentMode(API_Context.MODE_MOVING_CAMERA));
        Assert.True(contexts.HasCurrentMode(API_Context.MODE_EDIT_TEXT_FIELD));
        // ToString shows the current context and its modes as "context : modes".
        Assert.Equal("EDIT : MODE_EDIT_TEXT_FIELD", contexts.ToString());

        // Destroying EDIT runs its callback once and makes GAME current again, which brings back
        // its mode.
        contexts.DestroyContext("EDIT", "GAME");
        Assert.Equal(1, destroyed);
        Assert.False(contexts.HasContext("EDIT"));
        Assert.True(contexts.HasCurrentMode(API_Context.MODE_MOVING_CAMERA));
        contexts.RemoveModeToContext("GAME", API_Context.MODE_MOVING_CAMERA);
        Assert.False(contexts.HasMode(API_Context.MODE_MOVING_CAMERA));
        Assert.Equal(0, Engine.ErrorCount);

        // A missing parent is reported as one logged error and no context is made, whereas adding
        // a mode to a missing context throws.
        contexts.CreateContext("LOST", "NOWHERE");
        Assert.False(contexts.HasContext("LOST"));
        Assert.Equal(1, Engine.ErrorCount);
        Assert.Throws<KeyNotFoundException>(() => contexts.AddModeToContext("NOWHERE", "MODE"));
    }

    [Fact]
    public void TreeWalksByLevelOrDepthAndRemovesSubtreesLeavesFirst()
    {
        // Shape: root has children a and b, a has a1, and a1 has a2.
        var tree = new Tree_G<string, Context_G>();
        tree.AddRootNode(new Context_G("root"));
        tree.AddNode("root", new Context_G("a"));
        tree.AddNode("root", new Context_G("b"));
        tree.AddNode("a", new Context_G("a1"));
        tree.AddNode("a1", new Context_G("a2"));
        var order = new List<string>();
        // Horizontal walks level by level, giving root, a, b, a1, a2.
        tree.ApplyFromRootsToLeaves(_node => order.Add(_node.ID), SweepMode.Horizontal | SweepMode.Down);
        Assert.Equal(new[] { "root", "a", "b", "a1", "a2" }, order);
        order.Clear();
        // Vertical goes depth first but takes the later child first: root, then b, then a and its
        // line a1, a2.
        tree.ApplyFromRootsToLeaves(_node => order.Add(_node.ID), SweepMode.Vertical | SweepMode.Down);
        Assert.Equal(new[] { "root", "b", "a", "a1", "a2" }, order);
        // Depth counts edges from the root, which is at 0, so a2 is at 3; the leaves are a2 and b.
        Assert.Equal(3, tree.Depths["a2"]);
        Assert.Equal(new[] { "a2", "b" }, tree.LeafIDs.OrderBy(_id => _id));

        // Removing a also removes a1 and a2 under it, leaving root and b.
        tree.RemoveNodeAuto("root", "a");
        Assert.Equal(new[] { "b", "root" }, tree.NodeIDs.OrderBy(_id => _id));
        Assert.Equal(new[] { "b" }, tree.GetChildrenIDs("root"));
        tree.RemoveNode("root", "b");
        Assert.True(tree.IsLeaf("root"));
        Assert.Empty(tree.GetChildren("root"));
    }

    #endregion

    #region Cameras

    [Fact]
    public void CamerasSwitchMoveAndHidingAnotherKeepsTheCurrentOne()
    {
        Engine.Reset();
        // The static camera template keeps its camera and target on the prefab itself.
        GameObject prefab = Engine.NewPrefab("StaticCamera");
        StaticCamera_G template = prefab.AddComponent<StaticCamera_G>();
        Engine.Set(template, "m_camera", prefab.AddComponent<UnityEngine.Camera>());
        Engine.Set(template, "m_target", prefab.transform);
        UnityCamera_G free = null;
        Transform looker = null;
        Engine.BuildScene("Test", () =>
        {
            // The manager is given the template list; the test then finds a static camera from it,
            // still inactive.
            Engine.Set(NewServices().AddComponent<CamerasManager_G>(), "m_defaultCameraTemplates", new List<Camera_G> { template });
            free = NewFreeCamera();
            looker = new GameObject("Looker").AddComponent<LookAt_G>().transform;
        });
        // The looker stays off until the camera is placed, so its first update aims at the final
        // position.
        looker.gameObject.SetActive(false);
        Engine.Step();

        ICamerasService_G cameras = API_Camera.Camera;
        var staticCamera = (Camera_G)cameras.GetCamera(API_Camera.CAMERA_STATIC);
        Assert.False(staticCamera.gameObject.activeSelf);
        cameras.AddCamera(free);
        // Adding the same camera twice throws ArgumentException.
        Assert.Throws<ArgumentException>(() => cameras.AddCamera(free));
        cameras.ShowCamera(API_Camera.CAMERA_UNITY);
        Assert.True(free.IsRunning && free.gameObject.activeSelf);

        // Hiding a camera that is not shown leaves the current camera as it is.
        cameras.HideCamera(API_Camera.CAMERA_STATIC);
        Assert.Same(free, cameras.GetCamera());
        // Calls without a camera id act on the current camera.
        cameras.SetCameraPosition(new Vector3(0f, 5f, -10f));
        Near(new Vector3(0f, 5f, -10f), cameras.GetCameraPosition(API_Camera.CAMERA_UNITY));
        cameras.SetCameraOrthographic(4f);
        Assert.True(free.Camera.orthographic);
        Assert.Equal(4f, free.Camera.orthographicSize);
        ((CamerasManager_G)cameras).SetCameraPerspective(50f);
        Assert.False(free.Camera.orthographic);
        Assert.Equal(50f, free.Camera.fieldOfView);

        looker.gameObject.SetActive(true);
        Engine.Step();
        // Once on, LookAt_G turns its forward toward the camera position.
        Near((new Vector3(0f, 5f, -10f) - looker.position).normalized, looker.forward);

        // The end point (1,0,-2) is (1,0,1) minus 3 times Vector3.forward. After 0.25 s z lies
        // strictly between -10 and -2, and by 0.75 s it has reached the end.
        cameras.SmoothCamera(new Vector3(1f, 0f, 1f), Vector3.forward, Vector3.up, 3f, 0.5f);
        Engine.Run(0.25f);
        Assert.True(cameras.GetCameraPosition().z > -10f && cameras.GetCameraPosition().z < -2f);
        Engine.Run(0.5f);
        Near(new Vector3(1f, 0f, -2f), cameras.GetCameraPosition());

        // Showing another camera stops and deactivates the one shown before.
        cameras.ShowCamera(API_Camera.CAMERA_STATIC);
        Assert.False(free.IsRunning || free.gameObject.activeSelf);
        Assert.True(staticCamera.IsRunning && staticCamera.gameObject.activeSelf);
        cameras.HideCamera(API_Camera.CAMERA_STATIC);
        // Hiding the shown camera leaves no current camera, and GetCamera then throws.
        Assert.Throws<KeyNotFoundException>(() => cameras.GetCamera());
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void FreeCameraMovesOnlyWhileShownAndInTheMovingMode()
    {
        Engine.Reset();
        UnityCamera_G free = null;
        Engine.BuildScene("Test", () =>
        {
            // An empty template list, so the free camera is the only one.
            Engine.Set(NewServices().AddComponent<CamerasManager_G>(), "m_defaultCameraTemplates", new List<Camera_G>());
            free = NewFreeCamera();
        });
        Engine.Step();
        API_Camera.Camera.AddCamera(free);
        API_Camera.Camera.ShowCamera(API_Camera.CAMERA_UNITY);
        Vector3 start = free.GetCameraPosition();

        Device.Key(KeyCode.Z, true);
        Engine.Run(0.5f);
        Device.Key(KeyCode.Z, false);
        Engine.Run(0.03f);
        // Holding Z outside the moving-camera mode leaves the camera where it was.
        Near(start, free.GetCameraPosition());

        // With the mode on the application context, Z moves the camera forward by about 0.4 to
        // 0.55 units over 0.5 s, along z only.
        API_Context.Contexts.AddModeToContext(API_Context.CONTEXT_APPLICATION, API_Context.MODE_MOVING_CAMERA);
        Device.Key(KeyCode.Z, true);
        Engine.Run(0.5f);
        Device.Key(KeyCode.Z, false);
        Engine.Run(0.03f);
        Vector3 moved = free.GetCameraPosition();
        Assert.InRange(moved.z - start.z, 0.4f, 0.55f);
        Near(new Vector3(start.x, start.y, moved.z), moved);

        Device.Scroll(1f);
        Engine.Step();
        // One scroll step moves exactly one unit forward within a single frame.
        Near(moved + Vector3.forward, free.GetCameraPosition());

        API_Camera.Camera.HideCamera(API_Camera.CAMERA_UNITY);
        Press(KeyCode.Z);
        Device.Key(KeyCode.Z, true);
        Engine.Run(0.25f);
        Device.Key(KeyCode.Z, false);
        // A hidden camera ignores movement keys even in the moving mode.
        Near(moved + Vector3.forward, free.GetCameraPosition());
        Assert.Equal(0, Engine.ErrorCount);
    }

    #endregion

    #region Pools

    private class Bullet : MonoBehaviour { }

    private class BulletFactory : AbstractGameObjectFactory_G
    {
        /// <summary>
        /// Exposes the protected pool creation so the test can build a pool of Bullet.
        /// </summary>
        public void CreatePool(Bullet _prefab) => CreateMonoBehaviourPool(_prefab);
    }

    [Fact]
    public void PoolsHandOutAndTakeBackObjects()
    {
        Engine.Reset();
        GameObject pools = null, crate = null;
        Bullet bullet = null;
        BulletFactory factory = null;
        Engine.BuildScene("Test", () =>
        {
            pools = new GameObject("Pools");
            pools.AddComponent<GameObjectPools_G>();
            crate = new GameObject("Crate");
            bullet = new GameObject("Bullet").AddComponent<Bullet>();
            factory = new GameObject("Factory").AddComponent<BulletFactory>();
        });
        IGameObjectPools_G service = API_Pool.GameObjectPools;
        // Registering deactivates the object and reparents it under the pools object.
        service.RegisterGameObject(crate, true);
        Assert.True(service.HasGameObject("Crate"));
        Assert.False(crate.activeSelf);
        Assert.Same(pools.transform, crate.transform.parent);

        // The first Get hands out the registered object itself; the next one, with none left,
        // hands out a clone that keeps the original name.
        Assert.Same(crate, service.GetGameObject("Crate"));
        GameObject clone = service.GetGameObject("Crate");
        Assert.NotSame(crate, clone);
        Assert.Equal("Crate", clone.name);
        service.AddGameObject(clone);
        Assert.Same(clone, service.GetGameObject("Crate"));
        // The clone is returned twice before unregistering; unregistering destroys the pooled
        // objects on the next frame, so the clone reads as null only after Step.
        service.AddGameObject(clone);
        service.UnregisterGameObject("Crate");
        Engine.Step();
        Assert.False(service.HasGameObject("Crate"));
        Assert.True(clone == null);
        Assert.Throws<KeyNotFoundException>(() => service.GetGameObject("Crate"));

        factory.CreatePool(bullet);
        // Creating the pool deactivates the prefab, and Get hands out a new active copy placed at
        // the given position.
        Assert.False(bullet.gameObject.activeSelf);
        Bullet first = MonoBehaviourPool_G<Bullet>.Get(factory.transform, true, new Vector3(1f, 2f, 3f));
        Assert.NotSame(bullet, first);
        Assert.True(first.gameObject.activeSelf);
        Near(new Vector3(1f, 2f, 3f), first.transform.position);
        MonoBehaviourPool_G<Bullet>.Add(first);
        Assert.False(first.gameObject.activeSelf);
        // Returned objects wait under an object named after the type's full name, and the next Get
        // reuses them.
        Assert.Equal(typeof(Bullet).FullName, first.transform.parent.name);
        Assert.Same(first, MonoBehaviourPool_G<Bullet>.Get());

        List<Bullet> list = ListPool_G<Bullet>.Get();
        list.Add(first);
        ListPool_G<Bullet>.Add(list);
        // A returned list is reused and arrives emptied.
        Assert.Same(list, ListPool_G<Bullet>.Get());
        Assert.Empty(list);
    }

    #endregion

    #region Input and Manager_G

    [Fact]
    public void CombinationOfTwoKeysStartsOnlyInOrderAndWhenAllowed()
    {
        Engine.Reset();
        Engine.BuildScene("Test", () => NewServices());
        Engine.Step();
        bool allowed = false;
        int started = 0;
        var controller = new CombinaisonsController_G("Test");
        // The combination is LeftShift then A; the start callback runs only while the condition
        // returns true.
        controller.RegisterOnStart(new List<Enum> { KeyCode.LeftShift, KeyCode.A }, () => allowed, (_data) => started++);
        controller.StartListening();

        // Holds the first key, presses the second, releases the first, then steps twice so the
        // input states return to NONE.
        void Chord(KeyCode _first, KeyCode _second)
        {
            Device.Key(_first, true);
            Engine.Step();
            Press(_second);
            Device.Key(_first, false);
            Engine.Step();
            Engine.Step();
        }
        Chord(KeyCode.LeftShift, KeyCode.A);
        Assert.Equal(0, started);
        allowed = true;
        Chord(KeyCode.A, KeyCode.LeftShift);
        Assert.Equal(0, started);
        // Only the right order while allowed starts the combination, so the count becomes 1.
        Chord(KeyCode.LeftShift, KeyCode.A);
        Assert.Equal(1, started);
        controller.StopListening();
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void ConfirmationPanelOpensOnTheStartButtonAndIsAnsweredBothWays()
    {
        Engine.Reset();
        // The Start button is read through the "Cancel" button (Escape) of the input settings.
        var databases = new DatabaseManager_G();
        databases.ClearDatabases();
        databases.AddDataByName<XboxInputDatabase_G, XboxInputData_G>("Cancel").XboxInput = XboxInput_G.XBOX_BUTTON_START;
        ((IDatabases)databases).SaveDatabases();

        Manager_G manager = null;
        GameObject panel = null;
        Engine.BuildScene("Test", () =>
        {
            NewServices().AddComponent<InputManager_G>();
            panel = new GameObject("ConfirmPanel");
            panel.SetActive(false);
            manager = new GameObject("Manager").AddComponent<Manager_G>();
            manager.m_allowConfirmPanel = true;
            manager.m_confirmPanel = panel;
        });
        // The file is removed once the scene has started with it, so no saved file is left behind.
        Directory.Delete(DatabasesFolder, true);
        Engine.Step();

        Press(KeyCode.Escape);
        Assert.True(panel.activeSelf);
        // An open panel stops time by setting the custom time scale to 0.
        Assert.Equal(0f, manager.m_customTimeScale);
        Engine.Run(0.25f);
        manager.NegativeAnswer();
        Engine.Step();
        Assert.False(panel.activeSelf);
        // A negative answer closes the panel and sets the custom time scale back to 1.
        Assert.Equal(1f, manager.m_customTimeScale);
        Assert.Equal(0, Engine.ErrorCount);

        Press(KeyCode.Escape);
        Assert.True(panel.activeSelf);
        manager.PositiveAnswer();
        Engine.Step();
        Assert.False(panel.activeSelf);
        // A positive answer closes the panel but leaves the custom time scale at 0.
        Assert.Equal(0f, manager.m_customTimeScale);
    }

    #endregion

    #region Utilities and grids

    [Fact]
    public void UtilitiesConvertTextSerializeAndKeepOneValuePerType()
    {
        // Upper-case words joined by underscores become capitalized words; in normal case,
        // repeated underscores collapse and only the first letter is capitalized.
        Assert.Equal("Loader Layer", "LOADER_LAYER".ToCamelCase());
        Assert.Equal("Loader layer", "loader__layer".ToNormalCase());
        Assert.Equal(new Enum[] { SweepMode.Horizontal, SweepMode.Down }, Extensions_G.GetFlags(SweepMode.Horizontal | SweepMode.Down));
        // PositiveModulo(-1, 4) gives 3, whereas C#'s % gives -1.
        Assert.Equal(3, Utils_G.PositiveModulo(-1, 4));
        Assert.True((-3).IsOdd());

        // An XML round trip keeps the id and the accented text.
        StringData_G back = Serialization_G.DeserializeObject<StringData_G>(Serialization_G.SerializeObject(new StringData_G(3, "Hé")));
        Assert.Equal((3, "Hé"), (back.ID, back.Value));
        // A document with a DOCTYPE that declares an entity is refused with
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => Serialization_G.DeserializeObject<StringData_G>("<!DOCTYPE StringData [<!ENTITY e \"x\">]><StringData ID=\"1\" Value=\"&e;\"/>"));

        // Holds at most one value per type: a second Add of the same type throws, and Get after
        // Remove throws.
        var byType = new TyppedDictionary<object>();
        byType.Add<string>("a");
        Assert.Equal("a", byType.Get<string>());
        Assert.Throws<ArgumentException>(() => byType.Add<string>("b"));
        byType.Remove<string>();
        Assert.False(byType.Contains<string>());
        Assert.Throws<KeyNotFoundException>(() => byType.Get<string>());
        Assert.Same(Singleton_G<List<int>>.Instance, Singleton_G<List<int>>.Instance);
    }

    private class QuadCell : IGridCell_G
    {
        public QuadCoordinates2D_G Coordinates;
        public Color Color;
    }

    private class QuadMesh : AbstractGridMesh_G { }

    private class QuadChunk : AbstractGridChunk_G<QuadCoordinates2D_G, QuadCell>
    {
        public QuadMesh m_mesh;
        /// <summary>
        /// Marking the chunk dirty is what makes it rebuild its mesh on a later frame.
        /// </summary>
        public void AddCell(QuadCell _cell) { m_cells[_cell.Coordinates] = _cell; IsDirty = true; }
        protected override void AssertNotNull() => Assert.NotNull(m_mesh);
        protected override void Clear() => m_mesh.Clear();
        protected override void Apply() => m_mesh.Apply();
        protected override void TriangulateCell(QuadCell _cell)
        {
            var center = new Vector3(_cell.Coordinates.x, 0f, _cell.Coordinates.y);
            // The corners are passed in the order 3, 2, 0, 1, which gives the triangles checked
            // below.
            m_mesh.AddQuad(center + QuadMetrics_G.CORNERS[3], center + QuadMetrics_G.CORNERS[2], center + QuadMetrics_G.CORNERS[0], center + QuadMetrics_G.CORNERS[1]);
            m_mesh.AddQuadColor(_cell.Color);
        }
    }

    [Fact]
    public void QuadGridStepsBetweenCellsAndChunkRebuildsItsMeshOncePerFrame()
    {
        var origin = new QuadCoordinates2D_G(1, 2);
        // NORTH adds 1 to y; the Manhattan distance from (1,2) to (4,-2) is 3 + 4 = 7.
        Assert.Equal(new QuadCoordinates2D_G(1, 3), origin + QuadDirection_G.NORTH);
        Assert.Equal(7, QuadCoordinates2D_G.ManhattanDistance(origin, new QuadCoordinates2D_G(4, -2)));
        // (0,2) is one step west of (1,2); the diagonal (2,3) is not adjacent and gives NONE.
        Assert.Equal((true, QuadDirection_G.WEST), QuadCoordinates2D_G.AreAdjacents(origin, new QuadCoordinates2D_G(0, 2)));
        Assert.Equal((false, QuadDirection_G.NONE), QuadCoordinates2D_G.AreAdjacents(origin, new QuadCoordinates2D_G(2, 3)));
        Assert.Equal(QuadDirection_G.SOUTH, QuadDirection_G.NORTH.Opposite());
        Assert.Equal(QuadDirection_G.NORTH, QuadDirection_G.WEST.NextHorizontal());
        Assert.Equal(QuadDirection_G.EAST, QuadDirection_G.EAST.GetDirectionFromRelativeNorth(QuadDirection_G.SOUTH));
        // TOP has no step on this 2D grid, so adding it throws NotHandledException.
        Assert.Throws<NotHandledException>(() => origin + QuadDirection_G.TOP);

        Engine.Reset();
        QuadChunk chunk = null;
        QuadMesh mesh = null;
        Engine.BuildScene("Test", () =>
        {
            var go = new GameObject("Chunk");
            mesh = go.AddComponent<QuadMesh>();
            // With colors on, the mesh keeps one color per vertex.
            Engine.Set(mesh, "m_useColors", true);
            chunk = go.AddComponent<QuadChunk>();
            chunk.m_mesh = mesh;
        });
        chunk.AddCell(new QuadCell { Coordinates = QuadCoordinates2D_G.Zero, Color = Color.red });
        chunk.AddCell(new QuadCell { Coordinates = origin, Color = Color.blue });
        // One frame rebuilds both cells together and clears the dirty flag.
        Engine.Step();
        Assert.False(chunk.IsDirty);
        Mesh built = mesh.GetComponent<MeshFilter>().mesh;
        // Two cells of 4 vertices give 8; the second quad's indices are the first's plus 4.
        Assert.Equal(8, built.vertexCount);
        Assert.Equal(new[] { 0, 2, 1, 1, 2, 3, 4, 6, 5, 5, 6, 7 }, built.triangles);
        Assert.Equal(8, built.colors.Length);
        Assert.Equal(0, Engine.ErrorCount);
    }

    #endregion

    #region UI helpers

    [Fact]
    public void CanvasIsShownHiddenActivatedAndDeactivatedByName()
    {
        Engine.Reset();
        Canvas canvas = null;
        GameObject root = null, template = null;
        Engine.BuildScene("Test", () =>
        {
            var go = new GameObject("StandardCanvas");
            canvas = go.AddComponent<Canvas>();
            root = new GameObject("Root");
            root.transform.SetParent(go.transform);
            CanvasStandard_G controller = go.AddComponent<CanvasStandard_G>();
            Engine.Set(controller, "m_root", root);
            // HIDE makes the canvas start disabled; the template also turns itself off at start.
            Engine.Set(controller, "actionAtBeginning", CanvasActionAtBeginning.HIDE);
            template = new GameObject("Template");
            template.AddComponent<Canvas>();
            template.AddComponent<CanvasTemplate_G>();
        });
        Assert.False(canvas.enabled);
        Assert.False(template.activeSelf);

        EventSystem_G.FireEvent(new ShowCanvas_Evt(CanvasNames_G.STANDARD));
        Assert.True(canvas.enabled);
        // Hiding another canvas name leaves this one shown.
        EventSystem_G.FireEvent(new HideCanvas_Evt(CanvasNames_G.LOADING));
        Assert.True(canvas.enabled);
        EventSystem_G.FireEvent(new DeactivateCanvas_Evt(CanvasNames_G.STANDARD));
        // Deactivating switches the root object off rather than disabling the canvas.
        Assert.False(root.activeSelf);
        EventSystem_G.FireEvent(new ActivateCanvas_Evt(CanvasNames_G.STANDARD));
        Assert.True(root.activeSelf);
        EventSystem_G.FireEvent(new HideCanvas_Evt(CanvasNames_G.STANDARD));
        Assert.False(canvas.enabled);

        UnityEngine.Object.Destroy(canvas.gameObject);
        Engine.Step();
        // After destruction, the show event must no longer reach the canvas or report an error.
        EventSystem_G.FireEvent(new ShowCanvas_Evt(CanvasNames_G.STANDARD), false);
        Assert.False(canvas.enabled);
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void SliderTextAndButtonsFollowTheirEventsAndClicks()
    {
        Engine.Reset();
        Text valueText = null;
        TextMeshProUGUI label = null;
        GameObject details = null;
        Engine.BuildScene("Test", () =>
        {
            var volume = new GameObject("Volume");
            Slider slider = volume.AddComponent<Slider>();
            // The maximum of 10 is why 12.5 is clamped to 10 below.
            slider.maxValue = 10f;
            valueText = new GameObject("VolumeText").AddComponent<Text>();
            Slider_G sliderG = volume.AddComponent<Slider_G>();
            Engine.Set(sliderG, "m_slider", slider);
            Engine.Set(sliderG, "m_valueText", valueText);
            sliderG.ID = "TelsaliaVolume";
            label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            label.gameObject.AddComponent<TextMeshProListener_G>().TextID = "TelsaliaLabel";
            details = new GameObject("Details");
            Engine.Set(new GameObject("DetailsButton").AddComponent<ShowHideButton_G>(), "m_contentDetails", details);
            new GameObject("ExitButton").AddComponent<ExitApplicationButton_G>();
        });
        Engine.Step();

        var changed = new List<float>();
        void OnChanged(OnSliderValueChanged_Evt _event) => changed.Add(_event.Slider.Value);
        EventSystem_G<OnSliderValueChanged_Evt>.Instance.RegisterListener(OnChanged);
        EventSystem_G.FireEvent(new SetSliderValue_Evt("TelsaliaVolume", 12.5f));
        EventSystem_G.FireEvent(new SetSliderValue_Evt("Other", 3f));
        EventSystem_G<OnSliderValueChanged_Evt>.Instance.UnregisterListener(OnChanged);
        // Only the slider with the matching ID answered, once, with the clamped value, and its
        // text shows "10".
        Assert.Equal(new[] { 10f }, changed);
        Assert.Equal("10", valueText.text);

        // The label with TextID "TelsaliaLabel" takes both the text and the given color; the text
        // for "Other" is ignored.
        EventSystem_G.FireEvent(new SetText_Evt("TelsaliaLabel", "Hello", Color.green));
        EventSystem_G.FireEvent(new SetText_Evt("Other", "Bye"));
        Assert.Equal("Hello", label.text);
        Assert.Equal(Color.green, label.color);

        // Destroyed, the slider and the text no longer follow their events.
        UnityEngine.Object.Destroy(GameObject.Find("Volume"));
        UnityEngine.Object.Destroy(label.gameObject);
        Engine.Step();
        EventSystem_G<OnSliderValueChanged_Evt>.Instance.RegisterListener(OnChanged);
        EventSystem_G.FireEvent(new SetSliderValue_Evt("TelsaliaVolume", 2f), false);
        EventSystem_G<OnSliderValueChanged_Evt>.Instance.UnregisterListener(OnChanged);
        EventSystem_G.FireEvent(new SetText_Evt("TelsaliaLabel", "Gone"), false);
        Assert.Equal(new[] { 10f }, changed);
        Assert.Equal("Hello", label.text);

        Assert.False(details.activeSelf);
        // Each click on the button toggles the details object.
        Device.Pointer("click", "DetailsButton");
        Assert.True(details.activeSelf);
        Device.Pointer("click", "DetailsButton");
        Assert.False(details.activeSelf);

        Device.Pointer("click", "ExitButton");
        // The exit button asks the host to quit.
        Assert.True(Engine.QuitRequested);
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void TextFieldTakesTypedLettersInEditModeUntilReturnOrCancel()
    {
        Engine.Reset();
        TextMeshProController_G field = null;
        GameObject defaultField = null, entryField = null;
        Engine.BuildScene("Test", () =>
        {
            NewServices();
            field = new GameObject("NameField").AddComponent<TextMeshProController_G>();
            defaultField = new GameObject("Default");
            entryField = new GameObject("Entry");
            Engine.Set(field, "m_defaultField", defaultField);
            Engine.Set(field, "m_defaultText", defaultField.AddComponent<TextMeshProUGUI>());
            Engine.Set(field, "m_entryField", entryField);
            Engine.Set(field, "m_entryText", entryField.AddComponent<TextMeshProUGUI>());
        });
        Engine.Step();
        // At start the default field is shown and the entry field hidden.
        Assert.True(defaultField.activeSelf && !entryField.activeSelf);

        string result = null;
        bool cancel = false;
        // Yielding the inner enumerator runs it to its end; its last Current is then the edited
        // text.
        IEnumerator Edit()
        {
            IEnumerator edit = field.UpdateFieldEnumerator(() => cancel);
            yield return edit;
            result = edit.Current as string;
        }
        field.StartCoroutine(Edit());
        Press(KeyCode.H);
        // Outside the edit-text mode, typed keys are ignored.
        Assert.Equal("", field.GetEntry());
        API_Context.Contexts.AddModeToContext(API_Context.CONTEXT_APPLICATION, API_Context.MODE_EDIT_TEXT_FIELD);
        Device.Key(KeyCode.LeftShift, true);
        Press(KeyCode.H);
        Device.Key(KeyCode.LeftShift, false);
        Press(KeyCode.I);
        Press(KeyCode.X);
        Press(KeyCode.Backspace);
        // Shift+H gives "H", then "i"; the "x" is typed and then erased by Backspace.
        Assert.Equal("Hi", field.GetEntry());
        Assert.True(entryField.activeSelf && !defaultField.activeSelf);
        Press(KeyCode.Return);
        Engine.Run(0.1f);
        // Return ends the edit and hands back the entry, "Hi".
        Assert.Equal("Hi", result);

        result = null;
        field.StartCoroutine(Edit());
        Press(KeyCode.Space);
        Press(KeyCode.O);
        cancel = true;
        Engine.Run(0.1f);
        // Cancelling hands back the last text kept, "Hi", while the entry still shows "Hi o".
        Assert.Equal("Hi", result);
        Assert.Equal("Hi o", field.GetEntry());
        Press(KeyCode.P);
        // Once the edit has ended, keys no longer reach the field.
        Assert.Equal("Hi o", field.GetEntry());
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void SceneHelpersDestroyKeepLogAndSwitchCursors()
    {
        Engine.Reset();
        GameObject kept = null, gone = null;
        TextMeshProUGUI logs = null, fps = null;
        Engine.BuildScene("Test", () =>
        {
            NewServices();
            gone = new GameObject("Gone");
            gone.AddComponent<SelfDestroy_G>();
            kept = new GameObject("Kept");
            kept.AddComponent<DontDestroyOnLoad_G>();
            var debug = new GameObject("Debug").AddComponent<Debug_G>();
            fps = new GameObject("Fps").AddComponent<TextMeshProUGUI>();
            Engine.Set(debug, "m_fpsTextMeshPro", fps);
            logs = new GameObject("Logs").AddComponent<TextMeshProUGUI>();
            Engine.Set(debug, "m_logsTextMeshPro", logs);
            var cursors = new GameObject("Cursors").AddComponent<CursorManager_G>();
            Engine.Set(cursors, "m_state", CursorState.READY);   // not mapped: reported once applied at start
            Engine.Set(cursors, "m_cursors", new List<CursorFeatures> { new CursorFeatures { m_state = CursorState.IDLE } });
        });
        // The log is shown for 0.1 s, so it is gone after the 0.25 s run below.
        Debug_G.AddLog("TelsaliaNote", "hello", 0.1f);
        Engine.Step();
        Assert.True(gone == null);
        // DontDestroyOnLoad_G moves its object out of the test scene.
        Assert.Equal("DontDestroyOnLoad", kept.scene.name);
        Assert.Contains("hello", logs.text);
        // The debug log also lists the current modes.
        Assert.Contains("Current modes: CONTEXT_APPLICATION", logs.text);
        Engine.Run(0.25f);
        Assert.DoesNotContain("hello", logs.text);
        // One frame at 60 fps is 1000 / 60, about 16.7 ms.
        Assert.Equal("16.7 ms (60 fps)", fps.text);

        // The single error comes from the READY state set at start, which has no cursor entry.
        Assert.Equal(1, Engine.ErrorCount);
        EventSystem_G.FireEvent(new ChangeCursorState_Event(CursorState.READY));
        // Asking again for READY adds no error.
        Assert.Equal(1, Engine.ErrorCount);
        EventSystem_G.FireEvent(new ChangeCursorState_Event(CursorState.INVALID));
        // INVALID has no entry either, and reports a second error.
        Assert.Equal(2, Engine.ErrorCount);
        EventSystem_G.FireEvent(new ChangeCursorState_Event(CursorState.IDLE));
        // IDLE has an entry, so switching to it reports nothing.
        Assert.Equal(2, Engine.ErrorCount);
    }

    #endregion
}
