// TELSALIA's own start (Player argument --telsalia): FlowManager_G's bootstrap scene with the network
// objects that outlive the connection scene and the application's buttons, and the scenes the flow
// loads, "SceneLogo_G" and "SceneConnection_G". The server address and port are ServerDiscovery_G's
// loopback settings.
using System.Collections.Generic;
using TELSALIA;
using TELSALIA.Camera.Module;
using TELSALIA.InstanceGO.Module;
using TELSALIA.Network;
using TELSALIA.Network.Module;
using TELSALIA.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class TelsaliaScenes
{
    public const string ARGUMENT = "--telsalia";
    public const string BOOTSTRAP = "SceneBootstrap_G";
    public const string LOGO = "SceneLogo_G";
    public const string CONNECTION = "SceneConnection_G";

    /// <summary>
    /// Registers the flow's scenes and builds the bootstrap scene; the server listens on _port.
    /// </summary>
    public static void Start(int _port = 54010)
    {
        SceneManager.RegisterScene(LOGO, () => Game.BuildLogo());
        SceneManager.RegisterScene(CONNECTION, BuildConnection);
        Engine.BuildScene(BOOTSTRAP, () => BuildBootstrap(_port));
    }

    private static void BuildBootstrap(int _port)
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var services = new GameObject("Services");
        services.AddComponent<InstanceGO_G>();
        Engine.Set(services.AddComponent<CamerasManager_G>(), "m_defaultCameraTemplates", new List<Camera_G>());

        // The connection screen reads the server even on a client, and the client's connection
        // lasts after the connection scene is unloaded.
        var network = new GameObject("Network");
        Engine.Set(network.AddComponent<ServerDiscovery_G>(), "m_port", _port);
        network.AddComponent<ServerConnection_G>();
        network.AddComponent<ClientConnection_G>();

        // Logo and connection on (the inspector's defaults).
        new GameObject("FlowManager").AddComponent<FlowManager_G>();

        var application = new GameObject("APPLICATION");
        application.AddComponent<Canvas>();
        Button<SendMessageToServerButton>(application, "SendToServer");
        Button<SendMessageToAllClientsButton>(application, "SendToAllClients");
        Button<SendMessageToOtherClientsButton>(application, "SendToOtherClients");
        Button<SendMessageToClientsButton>(application, "ServerSendToClients");
        Button<StartServerButton>(application, "StartServer");
        Button<StopServerButton>(application, "StopServer");
        Button<ConnectClientButton>(application, "ConnectClient");
        Button<DisconnectClientButton>(application, "DisconnectClient");
    }

    private static void BuildConnection()
    {
        var canvas = new GameObject(CanvasConnection_G.CONNECTION);
        canvas.AddComponent<Canvas>();
        var controller = canvas.AddComponent<CanvasConnection_G>();
        Engine.Set(controller, "m_debug", true);
        Engine.Set(controller, "actionAtBeginning", CanvasActionAtBeginning.HIDE);

        var show = new AnimationClip("ButtonShow", 0.5f);
        var hide = new AnimationClip("ButtonHide", 0.5f);
        var connected = new AnimationClip("Connected", 1f);
        TextMeshProUGUI text = Game.Text(canvas, "ConnectedText");
        Animator textAnimator = text.gameObject.AddComponent<Animator>();
        textAnimator.runtimeAnimatorController = new AnimatorController()
            .State("Idle", null, 0f)
            .State("Connected", a => a.GetBool("Connected"), connected, Game.ClipEnd(connected));

        var manager = canvas.AddComponent<ConnectionManager_G>();
        Engine.Set(manager, "m_hostButtonAnimator", Game.ShowHideAnimator(Button<HostButton_G>(canvas, "Host"), show, hide));
        Engine.Set(manager, "m_joinButtonAnimator", Game.ShowHideAnimator(Button<JoinButton_G>(canvas, "Join"), show, hide));
        Engine.Set(manager, "m_showAnimation", show);
        Engine.Set(manager, "m_hideAnimation", hide);
        Engine.Set(manager, "m_connectedText", text);
        Engine.Set(manager, "m_connectedAnimator", textAnimator);
        Engine.Set(manager, "m_connectedAnimation", connected);
    }

    /// <summary>
    /// A UI button under _parent, its clicks logged.
    /// </summary>
    private static GameObject Button<T>(GameObject _parent, string _name) where T : AbstractInteractibleUI_G
    {
        var button = new GameObject(_name);
        button.transform.SetParent(_parent.transform, false);
        Engine.Set(button.AddComponent<T>(), "m_debug", true);
        return button;
    }
}
