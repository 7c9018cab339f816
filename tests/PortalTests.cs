using System.Collections.Generic;
using System.Linq;
using Portal;
using TELSALIA;
using TELSALIA.Camera.Module;
using TELSALIA.Events;
using TELSALIA.Service;
using UnityEngine;
using Xunit;

/// <summary>Portal: crossing faces keeps the pose, hidden previews, their return, captures per world.</summary>
public class PortalTests
{
    static PlayerController Player => Services_G.Get<IPlayerController>().Instance;

    static Transform Face(PortalName _name, Direction _direction) => Utils.PortalFaces[new PortalDescription { m_portalName = _name, m_direction = _direction }].transform;

    static bool ShowPreview(PortalName _name, Direction _direction) => Face(_name, _direction).GetComponent<Animator>().GetBool("ShowPreview");

    /// <summary>The started project (its camera shown, so the player walks), the player placed relative to A's FORWARD face.</summary>
    static Transform Scene(Vector3 _localPosition, Vector3 _localForward)
    {
        Engine.Reset();
        Engine.BuildScene("Boot", () => Engine.Set(new GameObject("Cameras").AddComponent<CamerasManager_G>(), "m_defaultCameraTemplates", new List<Camera_G>()));
        Engine.BuildScene(PortalsScene.NAME, PortalsScene.Build);
        Engine.Step();
        EventSystem_G.FireEvent(new StartProject_Evt(Project.PORTALS));
        Transform a = Face(PortalName.PORTAL_A, Direction.FORWARD);
        Player.UpdateTransform(a.TransformPoint(_localPosition), a.TransformDirection(_localForward));
        return a;
    }

    /// <summary>Walks forward until the player is in world 2 (B is 100 m up), then stops.</summary>
    static void WalkToWorld2()
    {
        Device.Key(KeyCode.Z, true);
        for (int i = 0; i < 300 && Player.transform.position.y < 50f; i++) Engine.Step();
        Device.Key(KeyCode.Z, false);
        Assert.True(Player.transform.position.y > 50f, "not teleported");
    }

    static void Turn(float _degrees)
    {
        Device.MouseMove(new Vector2(_degrees, 0f));
        Engine.Step();
    }

    [Fact]
    public void Crossing_KeepsPositionAndFacingRelativeToTheFaces()
    {
        Vector3 start = new Vector3(0.3f, 0f, -2f), forward = new Vector3(0.2f, 0f, 1f).normalized;
        Scene(start, forward);
        WalkToWorld2();
        // Walking through A's area hid no face of another portal.
        Assert.All(new[] { PortalName.PORTAL_C, PortalName.PORTAL_D }, _name => Assert.True(ShowPreview(_name, Direction.BACKWARD) && ShowPreview(_name, Direction.FORWARD)));

        Transform b = Face(PortalName.PORTAL_B, Direction.FORWARD);
        Vector3 position = b.InverseTransformPoint(Player.transform.position);
        Vector3 direction = b.InverseTransformDirection(Player.transform.forward);
        // Just past B's plane, on the line walked from the start relative to A.
        Assert.InRange(position.z, 0f, 0.2f);
        Assert.Equal(start.x + (position.z - start.z) * forward.x / forward.z, position.x, 2);
        Assert.Equal(0f, position.y, 3);
        Assert.True(Vector3.Distance(forward, direction) < 1e-3f, $"facing {direction}");
    }

    [Fact]
    public void HiddenPreview_CrossingBackDoesNotTeleport()
    {
        Scene(new Vector3(0f, 0f, -2f), Vector3.forward);
        WalkToWorld2();
        Assert.False(ShowPreview(PortalName.PORTAL_B, Direction.BACKWARD));

        // Turn back and walk through B again: its preview is hidden, so the player stays in world 2.
        Turn(180f);
        Device.Key(KeyCode.Z, true);
        Engine.Run(1f);
        Device.Key(KeyCode.Z, false);

        Assert.True(Player.transform.position.y > 50f);
        Assert.True(Face(PortalName.PORTAL_B, Direction.FORWARD).InverseTransformPoint(Player.transform.position).z < -1f);
    }

    [Fact]
    public void Preview_ShowsAgainOnlyOutOfTheAreaAndOutOfSight()
    {
        Scene(new Vector3(0f, 0f, -2f), Vector3.forward);
        WalkToWorld2();
        Engine.Run(0.5f);
        Assert.False(ShowPreview(PortalName.PORTAL_B, Direction.FORWARD));

        // Facing B, backing out of its area: still seen, still hidden.
        Turn(180f);
        Device.Key(KeyCode.S, true);
        Engine.Run(1f);
        Device.Key(KeyCode.S, false);
        Engine.Run(0.5f);
        Assert.True(Face(PortalName.PORTAL_B, Direction.FORWARD).InverseTransformPoint(Player.transform.position).z > 3f);
        Assert.False(ShowPreview(PortalName.PORTAL_B, Direction.FORWARD));

        // Looking away: both faces show again.
        Turn(180f);
        Engine.Step();
        Assert.True(ShowPreview(PortalName.PORTAL_B, Direction.FORWARD));
        Assert.True(ShowPreview(PortalName.PORTAL_B, Direction.BACKWARD));
    }

    [Fact]
    public void Capture_IsOnOnlyForFacesInTheArrivalWorld()
    {
        Scene(new Vector3(0f, 0f, -2f), Vector3.forward);
        PortalName[] Capturing() => Object.FindObjectsOfType<PortalCapture>().Where(_c => Engine.Get<Camera>(_c, "m_camera").enabled)
            .Select(_c => _c.GetComponentInParent<Portal.Portal>().m_portalName).Distinct().OrderBy(_n => _n).ToArray();

        WalkToWorld2();
        Assert.Equal(new[] { PortalName.PORTAL_B }, Capturing());

        // C and D are both in world 1.
        Utils.TeleportPlayer(Face(PortalName.PORTAL_C, Direction.FORWARD).GetComponent<PortalFace>().PortalDescription, Face(PortalName.PORTAL_D, Direction.FORWARD).GetComponent<PortalFace>().PortalDescription);
        Assert.Equal(new[] { PortalName.PORTAL_A, PortalName.PORTAL_C, PortalName.PORTAL_D }, Capturing());
    }
}
