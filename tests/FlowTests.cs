/*
 * Runs the full startup through the scripted test world and checks the log lines and scene after
 * each scripted wait. The first phase shows and hides the logo canvas and sets the welcome text.
 * The second loads Scene_main, hides the loading UI and never requests quit.
 */
using TELSALIA.Loading.API;
using TELSALIA.Service;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FlowTests
{
    [Fact]
    public void StartShowsLogosAndWelcomeThenLoadsTheHubAndWaits()
    {
        TestWorld.Start();

        string logos = TestWorld.Lines("wait 4");
        Assert.Contains("Show canvas > CANVAS_LOGOS", logos);
        Assert.Contains("Hide canvas > CANVAS_LOGOS", logos);
        Assert.Equal("Welcome to Torvotor World !", Engine.FindActive("LoadingText").GetComponent<TextMeshProUGUI>().text);

        // After the hub loads, the loading text is cleared to an empty string rather than left on
        // the welcome line.
        string hub = TestWorld.Lines("wait 16");
        Assert.Contains("Load main", hub);
        Assert.True(SceneManager.GetSceneByName("Scene_main").isLoaded);
        Assert.False(Services_G.Get<ILoading>().IsLoadingUIShown());
        Assert.Equal(string.Empty, Engine.FindActive("LoadingText").GetComponent<TextMeshProUGUI>().text);
        Assert.False(Engine.QuitRequested);
    }
}
