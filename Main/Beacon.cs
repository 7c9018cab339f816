/*
 * Drives one project marker. It listens for trigger events from its own collider, toggles the
 * animator's near state and shows or hides the project's description. While the player is near,
 * the E key requests loading that project. The animator's near flag doubles as state, so repeated
 * enters or exits do not act twice, and a separate event marks the project as visited. Listeners
 * are registered in Awake and removed in OnDestroy.
 */
using UnityEngine;
using TELSALIA;
using TELSALIA.Events;
using TELSALIA.Input;

namespace Main
{ 
    public class Beacon : MonoBehaviour
    {
        private const string ANIMATOR_BOOL_NEAR = "Near"; 
        private const string ANIMATOR_BOOL_VISITED = "Visited";

        [SerializeField]
        private BeaconScriptableObject m_beaconScriptableObject;

        [SerializeField]
        private BeaconCollider m_beaconCollider;

        [SerializeField]
        private Animator m_animator;

        private CombinaisonsController_G InputStateController { get; set; }

        void Awake()
        {
            // The EXIT marker is switched off in WebGL builds before any listener is registered.
            if(m_beaconScriptableObject.m_project == Project.EXIT && Application.platform == RuntimePlatform.WebGLPlayer)
            {
                this.gameObject.SetActive(false);
                return;
            }
            EventSystem_G<BeaconTriggerEnter_Evt>.Instance.RegisterListener(BeaconTriggerEnter_Rcv);
            EventSystem_G<BeaconTriggerExit_Evt>.Instance.RegisterListener(BeaconTriggerExit_Rcv);
            EventSystem_G<ProjectVisited_Evt>.Instance.RegisterListener(ProjectVisited_Rcv);
        }

        void Start()
        {
            // The key controller exists only from Start on and listens only between an enter and
            // the matching exit.
            this.InputStateController = new CombinaisonsController_G($"Beacon {m_beaconScriptableObject.m_project}");
            this.InputStateController.RegisterOnStart(KeyCode.E, OnKeycodeStart);
        }

        void OnDestroy()
        {
            // Start does not run on an object deactivated in Awake, so the controller can still be
            // null here.
            if(this.InputStateController != null)
            {
                this.InputStateController.UnregisterOnStart(KeyCode.E, OnKeycodeStart);
                if(this.InputStateController.IsListening)
                {
                    this.InputStateController.StopListening();
                }
            }
            EventSystem_G<ProjectVisited_Evt>.Instance.UnregisterListener(ProjectVisited_Rcv);
            EventSystem_G<BeaconTriggerEnter_Evt>.Instance.UnregisterListener(BeaconTriggerEnter_Rcv);
            EventSystem_G<BeaconTriggerExit_Evt>.Instance.UnregisterListener(BeaconTriggerExit_Rcv);
        }

        private void OnKeycodeStart(CombinationData_G _data)
        {
            // The key only requests the load; the project value comes from the assigned asset.
            EventSystem_G.FireEvent(new LoadProject_Evt(m_beaconScriptableObject.m_project));
        }

        private void BeaconTriggerEnter_Rcv(BeaconTriggerEnter_Evt _data)
        {
            // Every beacon receives every beacon's events, so each one filters on its own
            // collider.
            if(_data.BeaconCollider != m_beaconCollider)
            {
                return;
            }
            if(m_animator.GetBool(ANIMATOR_BOOL_NEAR)) 
            {
                return;
            }
            m_animator.SetBool(ANIMATOR_BOOL_NEAR, true);
            this.InputStateController.StartListening();
            EventSystem_G.FireEvent(new ShowProjectDescription_Evt(m_beaconScriptableObject.m_project, m_beaconScriptableObject.m_year, m_beaconScriptableObject.m_description));
        }

        private void BeaconTriggerExit_Rcv(BeaconTriggerExit_Evt _data)
        {
            if(_data.BeaconCollider != m_beaconCollider)
            {
                return;
            }
            if(!m_animator.GetBool(ANIMATOR_BOOL_NEAR)) 
            {
                return;
            }   
            this.InputStateController.StopListening();
            m_animator.SetBool(ANIMATOR_BOOL_NEAR, false);
            // The hide event carries no data, so null is sent.
            EventSystem_G.FireEvent<HideProjectDescription_Evt>(null);
        }

        private void ProjectVisited_Rcv(ProjectVisited_Evt _data)
        {
            if(_data.Project != m_beaconScriptableObject.m_project)
            {
                return;
            }
            m_animator.SetBool(ANIMATOR_BOOL_VISITED, true);
        }   
    }
}
