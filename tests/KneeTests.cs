/*
 * Checks the four view buttons of the Knee scene through simulated pointer events and key presses.
 * Each button's Hover and Select animator booleans are read as one compact string. Button 0 starts
 * hovered and selected, and the hover follows the pointer or the arrows. A selection fires
 * UnselectViewButton_Evt for the old button before SelectViewButton_Evt for the new one.
 */
using System.Collections.Generic;
using System.Linq;
using Knee;
using Knee.Events;
using TELSALIA.Events;
using TELSALIA.Input;
using TELSALIA.InstanceGO.Module;
using TELSALIA.Utils;
using UnityEngine;
using Xunit;

/// <summary>Knee: the bar of view buttons in Scene_knee, by pointer and by keyboard.</summary>
public class KneeTests
{
    /// <summary>The bootstrap's input and coroutine services, then the Knee scene, one frame on.</summary>
    static void Open()
    {
        Engine.Reset();
        Engine.BuildScene("Boot", () => { var services = new GameObject("Services"); services.AddComponent<InstanceGO_G>(); services.AddComponent<Inputs_G>(); });
        Engine.BuildScene(KneeScene.NAME, KneeScene.Build);
        Engine.Step();
    }

    static ViewButton_K Button(int _i) => GameObject.Find($"ViewButton_{_i}").GetComponent<ViewButton_K>();

    /// <summary>Each button's animator as H(over) and S(elect), "-" when off.</summary>
    static string States() => string.Join(" ", Enumerable.Range(0, 4).Select(_i => Button(_i).GetComponent<Animator>())
        .Select(_a => (_a.GetBool("Hover") ? "H" : "-") + (_a.GetBool("Select") ? "S" : "-")));

    static void Key(KeyCode _key) { Device.Key(_key, true); Engine.Step(); Device.Key(_key, false); Engine.Step(); }

    [Fact]
    public void PointerEnterHoversAndExitReturnsHoverToTheSelectedButton()
    {
        Open();
        Assert.Equal("HS -- -- --", States());
        // IndexOrder matches the number in each button's name.
        Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(_i => Button(_i).IndexOrder));

        Device.Pointer("enter", "ViewButton_2");
        // While another button is hovered, the selected one keeps Select but loses Hover; exit
        // gives Hover back to it.
        Assert.Equal("-S -- H- --", States());
        Device.Pointer("exit", "ViewButton_2");
        Assert.Equal("HS -- -- --", States());
    }

    [Fact]
    public void ClickSelectsTheHoveredButtonAfterUnselectingTheOldOne()
    {
        Open();
        var log = new List<string>();
        System.Action<UnselectViewButton_Evt> unselect = _e => log.Add("unselect " + _e.ViewButton.name);
        System.Action<SelectViewButton_Evt> select = _e => log.Add("select " + _e.ViewButton.name);
        Singleton_G<EventSystem_G<UnselectViewButton_Evt>>.Instance.RegisterListener(unselect);
        Singleton_G<EventSystem_G<SelectViewButton_Evt>>.Instance.RegisterListener(select);
        try
        {
            Device.Pointer("enter", "ViewButton_2");
            Device.Pointer("click", "ViewButton_2");
            // The old button's unselect is logged before the new button's select, and the game
            // manager's current selection is then button 2.
            Assert.Equal(new[] { "unselect ViewButton_0", "select ViewButton_2" }, log);
            Assert.Same(Button(2), Knee.Utils.Utils.GameManager.CurrentSelectedViewButton);
            Assert.Equal("-- -- HS --", States());

            // Clicking the selected button again changes nothing.
            Device.Pointer("click", "ViewButton_2");
            // Still two entries, so no events fired for the repeat click.
            Assert.Equal(2, log.Count);
        }
        finally
        {
            Singleton_G<EventSystem_G<UnselectViewButton_Evt>>.Instance.UnregisterListener(unselect);
            Singleton_G<EventSystem_G<SelectViewButton_Evt>>.Instance.UnregisterListener(select);
        }
    }

    [Fact]
    public void ArrowsStepTheHoverClampedAndSelectAfterTheDelayReturnAtOnce()
    {
        Open();
        // LeftArrow at index 0 stays at 0, and five RightArrow presses stop at index 3.
        Key(KeyCode.LeftArrow);
        Engine.Run(2f);
        Assert.Equal("HS -- -- --", States());

        for (int i = 0; i < 5; i++)
        {
            Key(KeyCode.RightArrow);
        }
        Assert.Equal("-S -- -- H-", States());
        // The selection follows the hover only after a delay between 0.9 s and 1.1 s.
        Engine.Run(0.9f);
        Assert.Equal("-S -- -- H-", States());
        Engine.Run(0.2f);
        Assert.Equal("-- -- -- HS", States());

        Key(KeyCode.LeftArrow);
        // Return selects the hovered button at once, with no delay.
        Key(KeyCode.Return);
        Assert.Equal("-- -- HS --", States());
        Engine.Run(2f);
        Assert.Equal("-- -- HS --", States());
    }

    [Fact]
    public void ClicksOtherThanTheLeftButtonAreIgnored()
    {
        Open();
        Device.Pointer("enter", "ViewButton_1");
        // Right and middle clicks leave the selection unchanged; only the left click selects.
        Device.Pointer("rclick", "ViewButton_1");
        Device.Pointer("mclick", "ViewButton_1");
        Assert.Equal("-S H- -- --", States());

        Device.Pointer("click", "ViewButton_1");
        Assert.Equal("-- HS -- --", States());
    }
}
