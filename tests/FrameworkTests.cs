/*
 * Exercises framework pieces one at a time: the typed event bus, the type-keyed service registry,
 * key-combination callbacks driven by the engine loop, the stoppable coroutine wrapper, and
 * hexagonal coordinate maths. Tests that touch game objects first reset the engine and build a
 * scene holding the instance and input services before stepping the loop. Event listeners and
 * services live in static registries shared by every test, so each test unregisters or removes
 * what it added.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELSALIA;
using TELSALIA.API;
using TELSALIA.Events;
using TELSALIA.Grid.Hex;
using TELSALIA.InstanceGO.API;
using TELSALIA.InstanceGO.Module;
using TELSALIA.Input;
using TELSALIA.Loading.API;
using TELSALIA.Service;
using TELSALIA.Utils;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// Private event type, so only this test's listener can receive these pings; Value shows which
    /// fire reached it.
    /// </summary>
    private class Ping_Evt : EventInfo_G { public int Value; }

    [Fact]
    public void EventBusDeliversToListenersUntilUnregisteredAndWarnsWithoutReceiver()
    {
        var received = new List<int>();
        void Listener(Ping_Evt _data) => received.Add(_data.Value);

        EventSystem_G<Ping_Evt>.Instance.RegisterListener(Listener);
        EventSystem_G.FireEvent(new Ping_Evt { Value = 1 });
        EventSystem_G<Ping_Evt>.Instance.UnregisterListener(Listener);
        // Fired after unregistering and with the extra false argument; received must still hold
        // only 1.
        EventSystem_G.FireEvent(new Ping_Evt { Value = 2 }, false);
        Assert.Equal(new[] { 1 }, received);

        // Console output is captured to read the warning for a fire with no listener, and restored
        // in finally so a throwing fire cannot leave later tests writing into this buffer.
        var output = new System.IO.StringWriter();
        var previous = System.Console.Out;
        System.Console.SetOut(output);
        try { EventSystem_G.FireEvent(new Ping_Evt { Value = 3 }); }
        finally { System.Console.SetOut(previous); }
        Assert.Contains("No receiver", output.ToString());

        // Only checks that an AnimationEnd_Evt can be built with a null first argument.
        Assert.True(new AnimationEnd_Evt(null, "Open") != null);
    }

    /// <summary>
    /// Stub ILoading whose coroutines end at once; the registry test only compares instances.
    /// </summary>
    private class Loading : ILoading
    {
        public List<System.Type> Dependencies => null;
        public void SetDotNumber(int _value) { }
        public IEnumerator LoadScene(string _sceneName, string _text, float _minDuration) { yield break; }
        public IEnumerator UnloadScene(string _sceneName, string _text, float _minDuration) { yield break; }
        public IEnumerator ShowLoadingUI(string _text, int _dotNumber) { yield break; }
        public IEnumerator HideLoadingUI() { yield break; }
        public bool IsLoadingUIShown() => false;
    }

    [Fact]
    public void ServicesAreKeyedByTheirTypeAndOnlyTheirOwnInstanceRemovesThem()
    {
        var first = new Loading();
        var second = new Loading();
        // A second Add under the same type replaces the first, so Get returns second.
        Services_G.Add<ILoading>(first);
        Services_G.Add<ILoading>(second);
        Assert.Same(second, Services_G.Get<ILoading>());

        // Removing with an instance that is no longer registered leaves the entry in place; only
        // removing second clears it, and Get then yields null.
        Services_G.Remove<ILoading>(first);
        Assert.True(Services_G.Has<ILoading>());

        Services_G.Remove<ILoading>(second);
        Assert.False(Services_G.Has<ILoading>());
        Assert.Null(Services_G.Get<ILoading>());
    }

    [Fact]
    public void CombinationOnOneKeyStartsProcessesAndEndsThroughTheLoop()
    {
        Engine.Reset();
        Engine.BuildScene("Test", () =>
        {
            var services = new GameObject("Services");
            services.AddComponent<InstanceGO_G>();
            services.AddComponent<Inputs_G>();
        });
        Engine.Step();

        var calls = new List<string>();
        var controller = new CombinaisonsController_G("Test");
        controller.RegisterOnStart(KeyCode.Space, (_data) => calls.Add("start"));
        controller.RegisterOnProcess(KeyCode.Space, (_data) => calls.Add("process"));
        controller.RegisterOnEnd(KeyCode.Space, (_data) => calls.Add("end"));
        // A callback registers another combination while the callbacks are being fired.
        controller.RegisterOnStart(KeyCode.Return, (_data) => controller.RegisterOnStart(KeyCode.Tab, (_other) => { }));
        // Listening starts only after all combinations are registered.
        controller.StartListening();

        // Return is pressed and released first, so the Tab registration inside its start callback
        // runs while callbacks are being fired; ErrorCount staying 0 at the end covers that nested
        // registration.
        Device.Key(KeyCode.Return, true);
        Engine.Step();
        Device.Key(KeyCode.Return, false);
        Engine.Step();

        // Space is held for two steps and released for two; Distinct collapses repeated process
        // calls, so the order start, process, end is checked while the number of process calls is
        // left free.
        Device.Key(KeyCode.Space, true);
        Engine.Step();
        Engine.Step();
        Device.Key(KeyCode.Space, false);
        Engine.Step();
        Engine.Step();

        Assert.Equal(new[] { "start", "process", "end" }, calls.Distinct());
        Assert.Equal("start", calls.First());
        Assert.Equal("end", calls.Last());
        Assert.Equal(0, Engine.ErrorCount);

        controller.StopListening();
        Assert.False(controller.IsListening);
    }

    [Fact]
    public void CoroutineRunsUntilStopped()
    {
        Engine.Reset();
        Engine.BuildScene("Test", () => new GameObject("Services").AddComponent<InstanceGO_G>());

        int ticks = 0;
        // Endless local iterator that counts one tick each time it is resumed.
        IEnumerator Tick()
        {
            while (true)
            {
                ticks++;
                yield return null;
            }
        }
        var coroutine = new Coroutine_G(Tick);
        coroutine.StartCoroutine();
        Engine.Step();
        Engine.Step();
        Assert.True(coroutine.IsRunning);
        int atStop = ticks;
        // Two steps give at least 2 ticks; the exact count is left open.
        Assert.True(atStop >= 2);

        coroutine.StopCoroutine();
        // One step after StopCoroutine, IsRunning is false and ticks is unchanged, so the iterator
        // was not resumed again.
        Engine.Step();
        Assert.False(coroutine.IsRunning);
        Assert.Equal(atStop, ticks);
    }

    [Fact]
    public void HexCoordinatesMeasureConvertAndRing()
    {
        var origin = new HexCoordinates_G(0, 0);
        // Worked distances: (0,0) to (2,-1) is 2, and (-1,2) to (2,0) is 3.
        Assert.Equal(2, origin.DistanceTo(new HexCoordinates_G(2, -1)));
        Assert.Equal(3, new HexCoordinates_G(-1, 2).DistanceTo(new HexCoordinates_G(2, 0)));

        foreach (var cell in new[] { origin, new HexCoordinates_G(3, -2), new HexCoordinates_G(-4, 5) })
        {
            // Round trip through world space returns the same cell, also after an offset of 0.3
            // units inside the cell.
            Assert.Equal(cell, HexCoordinates_G.FromWorldPosition(cell.GetWorldPosition()));
            Assert.Equal(cell, HexCoordinates_G.FromWorldPosition(cell.GetWorldPosition() + new Vector3(0.3f, 0f, -0.3f)));
        }

        var center = new HexCoordinates_G(1, 1);
        HashSet<HexCoordinates_G> area = HexMetrics_G.GetNeighborCoordinates(center, 2);
        // A radius-2 area holds 1 + 6 + 12 = 19 cells, each within distance 2 of the center.
        Assert.Equal(19, area.Count);
        Assert.All(area, _cell => Assert.True(center.DistanceTo(_cell) <= 2));

        List<HexCoordinates_G> clock = HexMetrics_G.GetClockNeighborCoordinates(center, 2);
        // The clock order holds the same cells as the area, compared after sorting by string. Its
        // distances from the center must already be non-decreasing, so inner rings come first.
        Assert.Equal(area.OrderBy(_c => _c.ToString()), clock.OrderBy(_c => _c.ToString()));
        Assert.Equal(clock.Select(_c => center.DistanceTo(_c)).OrderBy(_d => _d), clock.Select(_c => center.DistanceTo(_c)));
    }
}
