// Stand-in for the Unity scene "Scene_portals": the player builds it in code, with the values the inspector would hold.
using Portal;
using UnityEngine;

/// <summary>
/// "Scene_portals": two worlds (World_2 100 m above World_1), portal A (world 1) paired with B (world 2)
/// and C with D (both in world 1, D 50 m above C so its captures never film A), each with a FORWARD and a
/// BACKWARD face (animator "ShowPreview", preview, area, teleport, capture), the player (Z/Q/S/D, mouse
/// turns, camera 2 m behind) and the project.
/// </summary>
public static class PortalsScene
{
    public const string NAME = "Scene_portals";

    public static void Build()
    {
        var world1 = new GameObject("World_1").AddComponent<World>();
        var world2 = new GameObject("World_2").AddComponent<World>();
        world2.transform.position = new Vector3(0f, 100f, 0f);

        // Captures start on in the player's world only.
        NewPortal(PortalName.PORTAL_A, PortalName.PORTAL_B, world1, new Vector3(0f, 0f, 6f), 0f, true);
        NewPortal(PortalName.PORTAL_B, PortalName.PORTAL_A, world2, new Vector3(6f, 0f, 0f), 90f, false);
        NewPortal(PortalName.PORTAL_C, PortalName.PORTAL_D, world1, new Vector3(-10f, 0f, -4f), -90f, true);
        NewPortal(PortalName.PORTAL_D, PortalName.PORTAL_C, world1, new Vector3(-10f, 50f, -4f), -90f, true);

        var player = new GameObject("Player");
        var rigidbody = player.AddComponent<Rigidbody>();
        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;
        var body = player.AddComponent<CapsuleCollider>();
        body.center = new Vector3(0f, 0.9f, 0f);
        body.radius = 0.3f;
        body.height = 1.8f;
        var camera = Child(player, "Camera", new Vector3(0f, 1.6f, -2f), 0f);
        camera.tag = "MainCamera";
        var controller = player.AddComponent<PlayerController>();
        Engine.Set(controller, "m_camera", camera.AddComponent<Camera>());
        Engine.Set(controller, "m_target", camera.transform);
        Engine.Set(controller, "m_distance", 0f);

        Engine.Set(new GameObject("PortalProject").AddComponent<PortalProject>(), "m_player", controller);
    }

    static void NewPortal(PortalName _name, PortalName _target, World _world, Vector3 _position, float _yaw, bool _capture)
    {
        var root = Child(_world.gameObject, _name.ToString(), _position, _yaw);
        // One kinematic body: the portal's own triggers never meet each other.
        root.AddComponent<Rigidbody>().isKinematic = true;
        var portal = root.AddComponent<Portal.Portal>();
        portal.m_portalName = _name;
        portal.m_world = _world;

        foreach (Direction direction in new[] { Direction.FORWARD, Direction.BACKWARD })
        {
            var go = Child(root, direction.ToString(), Vector3.zero, direction == Direction.FORWARD ? 0f : 180f);
            var face = go.AddComponent<PortalFace>();
            Engine.Set(face, "m_portal", portal);
            Engine.Set(face, "m_portalDirection", direction);
            Engine.Set(face, "m_targetPortalDescription", new PortalDescription { m_portalName = _target, m_direction = direction });

            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new AnimatorController()
                .State("Shown", a => a.GetBool("ShowPreview"), 0.25f)
                .State("Hidden", a => !a.GetBool("ShowPreview"), 0.25f);
            animator.SetBool("ShowPreview", true);
            Engine.Set(face, "m_animator", animator);

            var preview = Child(go, "Preview", new Vector3(0f, 1.5f, 0f), 0f).AddComponent<MeshRenderer>();
            preview.material = new Material(Shader.Find("Portal/Preview"));
            Engine.Set(face, "m_preview", preview);

            Engine.Set(face, "m_areaCollider", Trigger<AreaCollider>(go, "Area", new Vector3(3f, 3f, 4f)));
            Engine.Set(face, "m_teleport", Trigger<Teleport>(go, "Teleport", new Vector3(2f, 3f, 1f)));

            var capture = Child(go, "Capture", Vector3.zero, 0f);
            var portalCapture = capture.AddComponent<PortalCapture>();
            Engine.Set(portalCapture, "m_camera", capture.AddComponent<Camera>());
            Engine.Set(portalCapture, "m_capture", _capture);
            Engine.Set(face, "m_portalCapture", portalCapture);
        }
    }

    static T Trigger<T>(GameObject _parent, string _name, Vector3 _size) where T : Component
    {
        var go = Child(_parent, _name, Vector3.zero, 0f);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0f, 1.5f, 0f);
        box.size = _size;
        return go.AddComponent<T>();
    }

    static GameObject Child(GameObject _parent, string _name, Vector3 _localPosition, float _yaw)
    {
        var go = new GameObject(_name);
        go.transform.SetParent(_parent.transform, false);
        go.transform.localPosition = _localPosition;
        go.transform.localRotation = Quaternion.Euler(0f, _yaw, 0f);
        return go;
    }
}
