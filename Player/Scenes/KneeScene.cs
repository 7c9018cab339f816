// Stand-in for the Unity scene "Scene_knee": the player builds it in code, with the values the inspector would hold.
using Knee;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Scene_knee": the main canvas with its bar of four view buttons (animator Hover/Select/Click and a
/// text each), the button manager (arrows move the hover, Return selects) and the game manager.
/// </summary>
public static class KneeScene
{
    public const string NAME = "Scene_knee";

    public static readonly string[] VIEWS = { "View 1", "View 2", "View 3", "View 4" };

    public static void Build()
    {
        var canvas = new GameObject(CanvasNames.CANVAS_MAIN);
        canvas.AddComponent<Canvas>();
        Engine.Set(canvas.AddComponent<Knee.CanvasMain>(), "m_root", canvas);

        var buttons = new ViewButton_K[VIEWS.Length];
        for (int i = 0; i < VIEWS.Length; i++)
        {
            var button = new GameObject($"ViewButton_{i}");
            button.transform.SetParent(canvas.transform, false);
            button.transform.localPosition = new Vector3(-300f + 200f * i, -450f, 0f);
            var text = Game.Text(button, "Text");
            text.text = VIEWS[i];
            buttons[i] = button.AddComponent<ViewButton_K>();
            Engine.Set(buttons[i], "m_animator", button.AddComponent<Animator>());
            Engine.Set(buttons[i], "m_text", text);
        }

        // Keyboard stepping selects the hovered button after this delay.
        Engine.Set(new GameObject("ButtonManager").AddComponent<ButtonManager_K>(), "m_durationBeforeSelected", 1f);
        Engine.Set(new GameObject("GameManager").AddComponent<GameManager_K>(), "m_viewButtons", buttons);
    }
}
