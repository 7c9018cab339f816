/*
 * Shows a target face's capture texture on this face's preview mesh and moves the player to that
 * target face when they cross this face's teleport trigger. Each frame the player camera's pose,
 * in this face's local space, goes to the capture along with the target description. Awake
 * registers the face in Utils.PortalFaces and subscribes to global events, and OnDestroy undoes
 * both. Two coroutines hold the state: one watches the player cross the trigger plane, and the
 * other hides the preview until the player has left the area while the preview is unseen.
 */
using TELSALIA;
using TELSALIA.Events;
using TELSALIA.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Portal
{
    public enum Direction
    {
        NONE,
        FORWARD,
        BACKWARD,
    }

    public class PortalFace : MonoBehaviour
    {
        /// <summary>
        /// Built anew on each read from the owning portal's name and this face's direction. Awake
        /// adds and OnDestroy removes the Utils.PortalFaces entry under this value, so the two must
        /// match or the Remove misses the entry.
        /// </summary>
        public PortalDescription PortalDescription
        {
            get
            {
                return new PortalDescription()
                {
                    m_portalName = m_portal.m_portalName,
                    m_direction = m_portalDirection
                };
            }
        }

        /// <summary>
        /// True only while the animator's ShowPreview flag is set and the preview renderer is
        /// visible to some camera; the crossing loop checks it once, after the player has crossed.
        /// </summary>
        private bool CanTeleport
        {
            get => m_animator.GetBool(ShowPreviewID) && m_preview.isVisible;
        }

        private static readonly int TextureID = Shader.PropertyToID("Texture");
        private static readonly int ShowPreviewID = Animator.StringToHash("ShowPreview");

        [SerializeField]
        private Portal m_portal = null;
        [SerializeField]
        private Direction m_portalDirection = Direction.NONE;

        [SerializeField]
        private PortalDescription m_targetPortalDescription;

        [Space]
        [SerializeField]
        private Animator m_animator = null;

        [Space]
        [SerializeField]
        private PortalCapture m_portalCapture = null;

        [SerializeField]
        private MeshRenderer m_preview = null;

        [SerializeField]
        private AreaCollider m_areaCollider = null;
        [SerializeField]
        private Teleport m_teleport = null;

        private Coroutine PlayerInTeleportCoroutine { get; set; }
        private Coroutine ConditionShowPreviewCoroutine { get; set; }

        #region Mono
        private void Awake()
        {
            m_targetPortalDescription.AssertClass();

            // Dictionary.Add throws if a face with the same portal name and direction has already
            // registered.
            Utils.PortalFaces.Add(PortalDescription, this);

            Singleton_G<EventSystem_G<CaptureTextureChanged_Evt>>.Instance.RegisterListener(CaptureTextureChanged_Rcv);
            Singleton_G<EventSystem_G<OnTriggerEnter_Evt>>.Instance.RegisterListener(OnTriggerEnter_Rcv);
            Singleton_G<EventSystem_G<PlayerEnterTeleport_Evt>>.Instance.RegisterListener(PlayerEnterTeleport_Rcv);
            Singleton_G<EventSystem_G<PlayerExitTeleport_Evt>>.Instance.RegisterListener(PlayerExitTeleport_Rcv);
            Singleton_G<EventSystem_G<TeleportToPortal_Evt>>.Instance.RegisterListener(TeleportToPortal_Rcv);
        }

        private void OnDestroy()
        {
            Singleton_G<EventSystem_G<TeleportToPortal_Evt>>.Instance.UnregisterListener(TeleportToPortal_Rcv, true);
            Singleton_G<EventSystem_G<PlayerEnterTeleport_Evt>>.Instance.UnregisterListener(PlayerEnterTeleport_Rcv, true);
            Singleton_G<EventSystem_G<PlayerExitTeleport_Evt>>.Instance.UnregisterListener(PlayerExitTeleport_Rcv, true);
            Singleton_G<EventSystem_G<OnTriggerEnter_Evt>>.Instance.UnregisterListener(OnTriggerEnter_Rcv, true);
            Singleton_G<EventSystem_G<CaptureTextureChanged_Evt>>.Instance.UnregisterListener(CaptureTextureChanged_Rcv, true);

            Utils.PortalFaces.Remove(PortalDescription);
        }

        /// <summary>
        /// Every frame, the player camera's position and view direction in this face's local space
        /// go to the capture with the target description.
        /// </summary>
        private void LateUpdate()
        {
            Debug_G.AddLog($"PortalFace_{name}", $"{name} > IsVisible: {m_preview.isVisible}");

            var playerCameraTransform = GetRelativePlayerCameraTransformFromPortalPreview();

            m_portalCapture.UpdateTransform(m_targetPortalDescription, playerCameraTransform.position, playerCameraTransform.direction);
        }
        #endregion

        private (Vector3 position, Vector3 direction) GetRelativePlayerCameraTransformFromPortalPreview()
        {
            PlayerController player = TELSALIA.Service.Services_G.Get<IPlayerController>().Instance;
            Vector3 pos = transform.InverseTransformPoint(player.GetCameraPosition());
            Vector3 dir = transform.InverseTransformDirection(player.GetCameraRotation() * Vector3.forward);

            return (pos, dir);
        }
        /// <summary>
        /// Uses the player body rather than its camera; Utils.TeleportPlayer calls this on the
        /// source face and maps the result into the target face's space.
        /// </summary>
        public (Vector3 position, Vector3 direction) GetRelativePlayerTransformFromPortal()
        {
            PlayerController player = TELSALIA.Service.Services_G.Get<IPlayerController>().Instance;
            Vector3 pos = transform.InverseTransformPoint(player.transform.position);
            Vector3 dir = transform.InverseTransformDirection(player.transform.forward);

            return (pos, dir);
        }

        #region Event
        private void CaptureTextureChanged_Rcv(CaptureTextureChanged_Evt _data)
        {
            if (_data.PortalCapture != m_portalCapture)
            {
                return;
            }

            m_preview.material.SetTexture(TextureID, _data.RenderTexture);
        }

        private void PlayerEnterTeleport_Rcv(PlayerEnterTeleport_Evt _data)
        {
            // Enter events are global, so only this face's own trigger counts.
            if(_data.Teleport != m_teleport)
            {
                return;
            }

            // Stops any earlier loop first, so a second enter never leaves one running.
            StopPlayerInTeleportCoroutine();
            PlayerInTeleportCoroutine = StartCoroutine(PlayerInTeleportAsync());
        }
        private void PlayerExitTeleport_Rcv(PlayerExitTeleport_Evt _data)
        {
            if(_data.Teleport != m_teleport)
            {
                return;
            }

            StopPlayerInTeleportCoroutine();
        }
        private void StopPlayerInTeleportCoroutine()
        {
            if(PlayerInTeleportCoroutine == null)
            {
                return;
            }

            StopCoroutine(PlayerInTeleportCoroutine);
            PlayerInTeleportCoroutine = null;
        }

        private IEnumerator PlayerInTeleportAsync()
        {
            PlayerController player = TELSALIA.Service.Services_G.Get<IPlayerController>().Instance;
            // The sign against the trigger's forward gives the side. With the trigger at the
            // origin facing +Z, a player at z = -1 gives 1, so the loop runs. A player at z = 1
            // gives -1, so the coroutine ends at once.
            if(Vector3.Dot(m_teleport.transform.position - player.transform.position, m_teleport.transform.forward) < 0)
            {
                StopPlayerInTeleportCoroutine();
                yield break;
            }

            // Polls once per frame until the player reaches the forward side. If the player exits
            // the trigger first, the exit handler stops the coroutine and no teleport happens.
            while(true)
            {
                Debug_G.AddLog($"Portal teleport {name}", $"{name} > Ready to tp", 0.1f);
                if (0 < Vector3.Dot(player.transform.position - m_teleport.transform.position, m_teleport.transform.forward))
                {
                    break;
                }
                yield return null;
            }

            // A crossing while the preview is hidden or unseen ends the loop without teleporting;
            // only a new trigger entry starts another try.
            if (CanTeleport)
            {
                Utils.TeleportPlayer(PortalDescription, m_targetPortalDescription);
            }
            
            StopPlayerInTeleportCoroutine();
        }

        /// <summary>
        /// Every face reacts to every teleport, and its capture is on only when the destination
        /// portal shares this portal's world. Then only the destination portal's faces hide their
        /// preview and wait.
        /// </summary>
        private void TeleportToPortal_Rcv(TeleportToPortal_Evt _data)
        {
            Portal targetPortal = Utils.Portals[_data.PortalName];
            m_portalCapture.SetCapture(targetPortal.m_world == m_portal.m_world);

            if (_data.PortalName != m_portal.m_portalName)
            {
                return;
            }

            StartConditionShowPreviewCoroutine();
        }

        private void OnTriggerEnter_Rcv(OnTriggerEnter_Evt _data)
        {
            // Only entries into this face's own area count.
            if (_data.AbstractInteractibleCollider != m_areaCollider)
            {
                return;
            }

            PlayerController player = TELSALIA.Service.Services_G.Get<IPlayerController>().Instance;
            // A positive dot means the player is behind the face. Facing +Z at the origin, a
            // player at z = -2 gives 2 and is ignored, and one at z = 2 gives -2 and starts the
            // wait.
            Vector3 toPlayer = transform.position - player.transform.position;

            if (0 < Vector3.Dot(toPlayer, transform.forward))
            {
                return;
            }

            StartConditionShowPreviewCoroutine();
        }

        private void StartConditionShowPreviewCoroutine()
        {
            // A request during a running wait is ignored: it neither restarts the wait nor resets
            // its exit flag.
            if (ConditionShowPreviewCoroutine != null)
            {
                return;
            }

            ConditionShowPreviewCoroutine = StartCoroutine(ConditionShowPreviewAsync());
        }

        private IEnumerator ConditionShowPreviewAsync()
        {
            m_animator.SetBool(ShowPreviewID, false);

            bool exit = false;
            void ExitRcv(OnTriggerExit_Evt _data)
            {
                // The OR keeps the flag set once this face's area reports an exit, and exits of
                // other colliders never clear it.
                exit |= _data.AbstractInteractibleCollider == m_areaCollider;
            }

            Debug_G.AddLog($"Waiting_{m_portalDirection}", $"Waiting for {m_portalDirection}");
            Singleton_G<EventSystem_G<OnTriggerExit_Evt>>.Instance.RegisterListener(ExitRcv);
            // Resumes only when the preview is not visible and the player has left the area.
            yield return new WaitWhile(() => m_preview.isVisible || (exit == false));
            Singleton_G<EventSystem_G<OnTriggerExit_Evt>>.Instance.UnregisterListener(ExitRcv, true);
            Debug_G.RemoveLog($"Waiting_{m_portalDirection}");

            m_animator.SetBool(ShowPreviewID, true);

            ConditionShowPreviewCoroutine = null;
        }
        #endregion
    }
}
