/*
 * Defines the event payload classes, all derived from EventInfo_G, and a hub that delivers each
 * event to listeners registered for its exact type. A caller builds a payload and calls the static
 * EventSystem_G.FireEvent<T>, which forwards it to the Singleton_G instance of EventSystem_G<T>.
 * That instance runs its parameterless listeners, then its typed ones. Listener lists are kept per
 * closed generic type, so a listener must be registered on the same T's instance before the event
 * fires, or the event only produces a warning.
 */
using System;
using System.Collections.Generic;
using TELSALIA.Utils;
using UnityEngine;

namespace TELSALIA.Events
{
    #region Events

    // Debug Event

    public class DebugEventInfo : EventInfo_G
    {
        public int VerbosityLevel;
    }

    // Networked Events

    public class ClientConnected_Evt : EventInfo_G { }
    public class ClientDisconnected_Evt : EventInfo_G { }

    public class ServerStarted_Evt : EventInfo_G { }
    public class ServerStopped_Evt : EventInfo_G { }

    public class ClientConnectionStarted_Evt : EventInfo_G 
    {
        public string ClientID { get; private set; }

        /// <summary>
        /// Each constructor in this file passes null to the EventInfo_G base constructor. The
        /// payload is held only in the subclass's own properties.
        /// </summary>
        public ClientConnectionStarted_Evt(string _clientID) : base(null)
        {
            ClientID = _clientID;
        }
    }

    public class ClientConnectionStopped_Evt : EventInfo_G
    {
        public string ClientID { get; private set; }

        public ClientConnectionStopped_Evt(string _clientID) : base(null)
        {
            ClientID = _clientID;
        }
    }

    // AbstractInteractibleCollider_G Event

    public class Collision_Evt : EventInfo_G
    {
        /// <summary>
        /// These properties are get-only and can be set only in the constructor, unlike the private
        /// setters used elsewhere in this file.
        /// </summary>
        public AbstractInteractibleCollider_G AbstractInteractibleCollider { get; }
        public Collision Collision { get; }

        public Collision_Evt(AbstractInteractibleCollider_G _abstractInteractibleCollider, Collision _collision) : base(null)
        {
            AbstractInteractibleCollider = _abstractInteractibleCollider;
            Collision = _collision;
        }
    }

    /// <summary>
    /// The enter and exit subclasses add nothing but their type. That type alone picks the hub, so
    /// listeners on Collision_Evt do not receive an OnCollisionEnter_Evt fired under its own type.
    /// </summary>
    public class OnCollisionEnter_Evt : Collision_Evt
    {
        public OnCollisionEnter_Evt(AbstractInteractibleCollider_G _abstractInteractibleCollider, Collision _collision) : base(_abstractInteractibleCollider, _collision) { }
    }

    public class OnCollisionExit_Evt : Collision_Evt
    {
        public OnCollisionExit_Evt(AbstractInteractibleCollider_G _abstractInteractibleCollider, Collision _collision) : base(_abstractInteractibleCollider, _collision) { }
    }

    public class Trigger_Evt : EventInfo_G
    {
        public AbstractInteractibleCollider_G AbstractInteractibleCollider { get; private set; }
        public Collider Collider { get; private set; }

        public Trigger_Evt(AbstractInteractibleCollider_G _abstractInteractibleCollider, Collider _collider) : base(null)
        {
            AbstractInteractibleCollider = _abstractInteractibleCollider;
            Collider = _collider;
        }
    }

    public class OnTriggerEnter_Evt : Trigger_Evt
    {
        public OnTriggerEnter_Evt(AbstractInteractibleCollider_G _abstractInteractibleCollider, Collider _collider) : base(_abstractInteractibleCollider, _collider) { }
    }

    public class OnTriggerExit_Evt : Trigger_Evt
    {
        public OnTriggerExit_Evt(AbstractInteractibleCollider_G _abstractInteractibleCollider, Collider _collider) : base(_abstractInteractibleCollider, _collider) { }
    }

    // Logo Event

    public class ShowLogos_Evt : EventInfo_G { }
    public class ShowLogosEnded_Evt : EventInfo_G { }

    // Slider Event

    public class OnSliderValueChanged_Evt : EventInfo_G
    {
        public UI.Slider_G Slider { get; private set; }

        public OnSliderValueChanged_Evt(UI.Slider_G _slider) : base(null)
        {
            Slider = _slider;
        }
    }

    /// <summary>
    /// The target slider is named by an ID string, while OnSliderValueChanged_Evt carries the
    /// slider object itself.
    /// </summary>
    public class SetSliderValue_Evt : EventInfo_G
    {
        public string ID { get; private set; }
        public float Value { get; private set; }

        public SetSliderValue_Evt(string _ID, float _value) : base(null)
        {
            ID = _ID;
            Value = _value;
        }
    }

    // Canvas Event

    public class Canvas_Evt : EventInfo_G
    {
        public string CanvasName { get; private set; }

        public Canvas_Evt(string _canvasName) : base(null)
        {
            CanvasName = _canvasName;
        }
    }

    /// <summary>
    /// The four canvas subclasses differ only by type: the type selects the action, and CanvasName
    /// selects the target.
    /// </summary>
    public class ActivateCanvas_Evt : Canvas_Evt
    {
        public ActivateCanvas_Evt(string _canvasName) : base(_canvasName) { }
    }

    public class DeactivateCanvas_Evt : Canvas_Evt
    {
        public DeactivateCanvas_Evt(string _canvasName) : base(_canvasName) { }
    }

    public class ShowCanvas_Evt : Canvas_Evt
    {
        public ShowCanvas_Evt(string _canvasName) : base(_canvasName) { }
    }

    public class HideCanvas_Evt : Canvas_Evt
    {
        public HideCanvas_Evt(string _canvasName) : base(_canvasName) { }
    }

    // Animation Event

    public class AnimationStart_Evt : EventInfo_G
    {
        public string AnimationName { get; private set; }

        public AnimationStart_Evt(string _animationName):base(null)
        {
            AnimationName = _animationName;
        }
    }

    public class AnimationEnd_Evt : EventInfo_G
    {
        public Animator Animator { get; private set; }
        public string AnimationName { get; private set; }

        public AnimationEnd_Evt(Animator _animator, string _animationName) : base(null)
        {
            Animator = _animator;
            AnimationName = _animationName;
        }

        #region Comparison

        /// <summary>
        /// Matches on animation name only; the animator is ignored. Null equals only null.
        /// </summary>
        public static bool operator ==(AnimationEnd_Evt _left, AnimationEnd_Evt _right)
        {
            if (_left is null || _right is null)
            {
                // Two nulls compare equal. Exactly one null compares unequal.
                return _left is null && _right is null;
            }
            // String == is an ordinal comparison, so ends of "Jump" from two different animators
            // are equal.
            return _left.AnimationName == _right.AnimationName;
        }

        public static bool operator !=(AnimationEnd_Evt _left, AnimationEnd_Evt _right)
        {
            return !(_left == _right);
        }

        public override bool Equals(object obj)
        {
            // The as cast turns any object that is not an AnimationEnd_Evt into null, and the
            // typed overload then returns false.
            return Equals(obj as AnimationEnd_Evt);
        }

        public bool Equals(AnimationEnd_Evt other)
        {
            // If both are the same instance, they're equal
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // If other is null, they're not equal
            if (other is null)
            {
                return false;
            }

            // Both sides are non-null here, so this reaches the name comparison in operator ==.
            return this == other;
        }

        public override int GetHashCode()
        {
            // The hash uses only the name, matching Equals. As dictionary or set keys, events with
            // the same name from different animators therefore collapse into one entry.
            return AnimationName.GetHashCode();
        }

        #endregion

    }
    #endregion

    #region Event System

    /// <summary>
    /// Routes to the per-type singleton, so each event type has its own listener lists.
    /// </summary>
    public static class EventSystem_G
    {
        /// <summary>
        /// T is inferred from the argument's compile-time type, not its runtime type. An
        /// OnTriggerEnter_Evt held in a Trigger_Evt variable therefore goes to the Trigger_Evt hub.
        /// With no argument, T must be given explicitly, and typed listeners receive null.
        /// </summary>
        public static void FireEvent<T>(T _eventInfo = null, bool _fireWarning = true) where T : EventInfo_G
        {
            // The Instance property is read on every call, so all static fires of one T reach the
            // same listener lists.
            Singleton_G<EventSystem_G<T>>.Instance.FireEvent(_eventInfo, _fireWarning);
        }
    }


    /// <summary>
    /// One hub per event type T; listeners of a base type do not receive derived events.
    /// </summary>
    public class EventSystem_G<T> : Singleton_G<EventSystem_G<T>> where T : EventInfo_G
    {
        /// <summary>
        /// Registration order is kept, and each list is invoked in that order.
        /// </summary>
        List<Action> Actions { get; } = new List<Action>();
        List<Action<T>> ActionsWithParams { get; } = new List<Action<T>>();

        #region Subscriptions

        public void RegisterListener(Action _action)
        {
            // Duplicates are allowed and then invoked once per registration.
            Actions.Add(_action);
        }

        public void RegisterListener(Action<T> _action)
        {
            ActionsWithParams.Add(_action);
        }

        public void UnregisterListener(Action _action, bool _safe = true)
        {
            // Removes only the first matching registration; _safe is not read.
            Actions.Remove(_action);
        }

        /// <summary>
        /// Remove uses delegate equality, which matches the same method and target. A method group
        /// can be removed with a freshly made method group, but a separately written lambda is a
        /// different method and never matches.
        /// </summary>
        public void UnregisterListener(Action<T> _action, bool _safe = true)
        {
            ActionsWithParams.Remove(_action);
        }
        #endregion

        /// <summary>
        /// Parameterless listeners run before typed ones. _eventInfo may be null, and typed
        /// listeners then receive null.
        /// </summary>
        public void FireEvent(T _eventInfo = null, bool _fireWarning = true)
        {
            // The warning is skipped only when both lists are empty. Passing false for
            // _fireWarning silences it, for example for events that may legitimately go unheard.
            if (Actions.Count == 0 && ActionsWithParams.Count == 0)
            {
                if (_fireWarning)
                {
                    // typeof(T) formats as the full type name, such as
                    // TELSALIA.Events.ShowLogos_Evt.
                    Debug.LogWarning(string.Format("No receiver for {0}", typeof(T)));
                }
                return;
            }

            // Iterates a copy so listeners can register or unregister during dispatch without
            // breaking the loop.
            foreach (Action _action in new List<Action>(Actions))
            {
                // An exception thrown by a listener propagates out of FireEvent. The listeners
                // after it and all typed listeners are then skipped.
                _action.Invoke();
            }

            foreach (Action<T> _actionWithParam in new List<Action<T>>(ActionsWithParams))
            {
                // Every typed listener receives the same payload instance. A change one listener
                // makes to a public field, such as VerbosityLevel, is seen by the listeners after
                // it.
                _actionWithParam.Invoke(_eventInfo);
            }
        }

    }
    #endregion
}
