// Stand-in for the Unity engine: plain animation (Animator with a stand-in controller, state machine behaviours, rigging, NavMeshAgent). Written from the game scripts' calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A placeholder clip: a name and a length in seconds.</summary>
    public class AnimationClip : Object
    {
        /// <summary>
        /// Settable here and 1 by default; in Unity a clip's length is read-only and comes from its
        /// curves.
        /// </summary>
        public float length { get; set; } = 1f;
        public AnimationClip() { }
        /// <summary>Stand-in only.</summary>
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    public abstract class RuntimeAnimatorController : Object
    {
        public virtual AnimationClip[] animationClips => new AnimationClip[0];
    }

    /// <summary>
    /// Stand-in only: the scene declares the states. The animator moves to the first other state whose
    /// condition holds (checked in declaration order); the first state is the default one.
    /// A state with a null condition is only entered as default or through its `then` state after its clip ends.
    /// Example: new AnimatorController().State("Hidden", a => !a.GetBool("Show"), 0f).State("Show", a => a.GetBool("Show"), 0.5f, behaviour)
    /// </summary>
    public class AnimatorController : RuntimeAnimatorController
    {
        internal sealed class StateDef
        {
            public string name; public Func<Animator, bool> when; public AnimationClip clip; public string then;
            public StateMachineBehaviour[] behaviours;
        }
        internal readonly List<StateDef> m_states = new List<StateDef>();

        public AnimatorController State(string name, Func<Animator, bool> when, float length = 1f, params StateMachineBehaviour[] behaviours)
            => State(name, when, new AnimationClip(name, length), behaviours);
        public AnimatorController State(string name, Func<Animator, bool> when, AnimationClip clip, params StateMachineBehaviour[] behaviours)
        {
            m_states.Add(new StateDef { name = name, when = when, clip = clip, behaviours = behaviours });
            return this;
        }
        /// <summary>When the last declared state's clip has played, go to the named state (an exit-time transition).</summary>
        public AnimatorController Then(string next) { m_states[m_states.Count - 1].then = next; return this; }

        public override AnimationClip[] animationClips => m_states.Select(s => s.clip).Where(c => c != null).ToArray();
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => name == m_name || name == "Base Layer." + m_name;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    /// <summary>Keeps its parameters; its controller's states are entered and left after each frame's Update.</summary>
    public class Animator : Behaviour, IDumpable
    {
        Dictionary<int, object> m_params = new Dictionary<int, object>();
        Dictionary<int, string> m_names = new Dictionary<int, string>();
        HashSet<int> m_triggers = new HashSet<int>();
        RuntimeAnimatorController m_controller;
        int m_state = -1;
        float m_stateTime;
        Dictionary<StateMachineBehaviour, StateMachineBehaviour> m_behaviours = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_controller;
            set { m_controller = value; m_state = -1; m_behaviours.Clear(); }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        #region Parameters
        int Key(string name) { int id = StringToHash(name); m_names[id] = name; return id; }
        /// <summary>
        /// An unknown parameter gives the default value here, without the warning Unity logs.
        /// </summary>
        T Get<T>(int id) => m_params.TryGetValue(id, out object v) && v is T t ? t : default;
        public void SetBool(string name, bool value) => m_params[Key(name)] = value;
        public void SetBool(int id, bool value) => m_params[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);
        public void SetInteger(string name, int value) => m_params[Key(name)] = value;
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public void SetTrigger(string name) => m_triggers.Add(Key(name));
        /// <summary>Stand-in only, for controller conditions: is the trigger set (it is used up when a state is entered).</summary>
        public bool GetTrigger(string name) => m_triggers.Contains(StringToHash(name));
        #endregion

        #region States
        List<AnimatorController.StateDef> States => (m_controller as AnimatorController)?.m_states;
        AnimatorController.StateDef Current => m_state >= 0 && States != null && m_state < States.Count ? States[m_state] : null;

        /// <summary>
        /// layerIndex is ignored here and in GetCurrentAnimatorClipInfo; Unity answers for the
        /// given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorController.StateDef s = Current;
            float length = s?.clip?.length ?? 0f;
            return new AnimatorStateInfo { m_name = s?.name, length = length, normalizedTime = length > 0f ? m_stateTime / length : 1f };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => Current?.clip != null ? new[] { new AnimatorClipInfo { clip = Current.clip } } : new AnimatorClipInfo[0];

        StateMachineBehaviour Own(StateMachineBehaviour shared)
        {
            if (!m_behaviours.TryGetValue(shared, out StateMachineBehaviour own)) m_behaviours[shared] = own = Object.Instantiate(shared);
            return own;
        }

        void Enter(int index)
        {
            AnimatorController.StateDef old = Current;
            if (old != null)
            {
                AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
                foreach (StateMachineBehaviour b in old.behaviours) Debug.Guard(() => Own(b).OnStateExit(this, info, 0));
            }
            m_state = index;
            m_stateTime = 0f;
            AnimatorStateInfo entered = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in States[index].behaviours) Debug.Guard(() => Own(b).OnStateEnter(this, entered, 0));
        }

        /// <summary>One animator update: default state first, then the first other state whose condition holds.</summary>
        internal void Evaluate(float deltaTime)
        {
            List<AnimatorController.StateDef> states = States;
            if (states == null || states.Count == 0) { m_triggers.Clear(); return; }
            if (m_state < 0) { Enter(0); return; }
            m_stateTime += deltaTime * speed;
            AnimatorController.StateDef current = states[m_state];
            int next = -1;
            for (int i = 0; i < states.Count && next < 0; i++)
                if (i != m_state && states[i].when != null && Guarded(states[i].when)) next = i;
            if (next < 0 && current.then != null && m_stateTime >= (current.clip?.length ?? 0f))
                next = states.FindIndex(s => s.name == current.then);
            // In this stub, entering any state clears every trigger, used or not; in Unity a
            // trigger stays set until a transition consumes it or ResetTrigger is called.
            if (next >= 0) { Enter(next); m_triggers.Clear(); }
            else
            {
                AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
                foreach (StateMachineBehaviour b in current.behaviours) Debug.Guard(() => Own(b).OnStateUpdate(this, info, 0));
            }
        }
        bool Guarded(Func<Animator, bool> when) { try { return when(this); } catch (Exception ex) { Debug.LogException(ex); return false; } }

        internal static void StepAll(float deltaTime)
        {
            foreach (Animator a in Engine.AllActiveComponents<Animator>())
                if (a.enabled && !a.m_destroyed) a.Evaluate(deltaTime);
        }
        #endregion

        internal override void OnCloned(Component original)
        {
            var o = (Animator)original;
            m_params = new Dictionary<int, object>(o.m_params);
            m_names = new Dictionary<int, string>(o.m_names);
            m_triggers = new HashSet<int>(o.m_triggers);
            m_behaviours = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
            m_state = -1;
        }

        public string DumpText()
        {
            var parts = m_params.Select(p => (m_names.TryGetValue(p.Key, out string n) ? n : p.Key.ToString()) + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)).OrderBy(s => s, StringComparer.Ordinal);
            return $"[animator {Current?.name ?? "-"}" + (m_params.Count > 0 ? " " + string.Join(" ", parts) : "") + "]";
        }
    }
}

namespace UnityEngine.Animations.Rigging
{
    [Serializable]
    public struct TwoBoneIKConstraintData
    {
        public Transform root, mid, tip, target, hint;
        public float targetPositionWeight, targetRotationWeight, hintWeight;
    }

    /// <summary>Keeps its data; the bones are not moved.</summary>
    public class TwoBoneIKConstraint : MonoBehaviour
    {
        [SerializeField] TwoBoneIKConstraintData m_Data = new TwoBoneIKConstraintData { targetPositionWeight = 1f, targetRotationWeight = 1f, hintWeight = 1f };
        public ref TwoBoneIKConstraintData data => ref m_Data;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves toward its destination at its speed on the ground plane (the height is kept).</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_destination;
        bool m_hasPath;
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public bool hasPath => m_hasPath;
        public Vector3 destination { get => m_hasPath ? m_destination : transform.position; set => SetDestination(value); }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        /// <summary>
        /// Always returns true and sets hasPath at once, with no path search; Unity can return
        /// false, for instance when the agent is not on a NavMesh, and computes the path over the
        /// NavMesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            m_destination = new Vector3(target.x, transform.position.y, target.z);
            m_hasPath = Flat(m_destination - transform.position).magnitude > stoppingDistance + 1e-4f;
            return true;
        }

        /// <summary>
        /// Moves in a straight line at full speed from the first frame; Unity's agent accelerates
        /// with its acceleration setting and steers around the NavMesh.
        /// </summary>
        internal void Move(float deltaTime)
        {
            if (!m_hasPath || isStopped) { velocity = Vector3.zero; return; }
            Vector3 to = Flat(m_destination - transform.position);
            float dist = to.magnitude, step = speed * deltaTime;
            if (dist - stoppingDistance <= step)
            {
                transform.position += to.normalized * Mathf.Max(0f, dist - stoppingDistance);
                m_hasPath = false;
                velocity = Vector3.zero;
                return;
            }
            velocity = to.normalized * speed;
            transform.position += to.normalized * step;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(to);
        }

        internal static void StepAll(float deltaTime)
        {
            foreach (NavMeshAgent a in Engine.AllActiveComponents<NavMeshAgent>())
                if (a.enabled && !a.m_destroyed) a.Move(deltaTime);
        }
    }
}
