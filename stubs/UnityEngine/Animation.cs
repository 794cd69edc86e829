// Stand-in for Unity's animation: AnimationCurve, and an Animator that runs a placeholder controller the host gives it
// (states with a length, transitions on triggers, bools or exit time, animation events, StateMachineBehaviours).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        /// <summary>Hermite interpolation between the keys; clamped outside them.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time) return last.value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0f) return b.value;
                float t = (time - a.time) / dt;
                float t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                    + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
            }
            return last.value;
        }
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; } = "";
    }

    public struct AnimatorStateInfo
    {
        internal string Name;
        internal float Length;
        internal float Time;

        public bool IsName(string name) => name == Name || name.EndsWith("." + Name, StringComparison.Ordinal);
        public float normalizedTime => Length > 0f ? Time / Length : 1f;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>A placeholder controller: just the states, transitions, events and lengths the code waits for.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            internal string Name;
            internal float Length;
            internal bool Loops;
            internal Vector3 RootVelocity;
            internal Vector3 RootVelocityAtOne;
            internal string RootBlendParameter;
            internal float RootTurn;
            internal string RootTurnParameter;
            internal readonly List<AnimationEvent> Events = new List<AnimationEvent>();
            internal readonly List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
        }

        internal sealed class Transition
        {
            internal string From;
            internal string To;
            internal string Parameter;
            internal bool BoolValue;
            internal float ExitTime = -1f;
            internal float Duration;
        }

        internal readonly List<State> States = new List<State>();
        internal readonly List<Transition> Transitions = new List<Transition>();

        /// <summary>Host side: a state; the first one added is the entry state.</summary>
        public RuntimeAnimatorController AddState(string stateName, float length, bool loops = false)
        {
            States.Add(new State { Name = stateName, Length = length, Loops = loops });
            return this;
        }

        /// <summary>Host side: from a state (or "Any") to another when a trigger is set or a bool has a value; the blend
        /// lasts duration seconds, during which the target is the next state.</summary>
        public RuntimeAnimatorController AddTransition(string from, string to, string parameter, bool boolValue = true, float duration = 0f)
        {
            Transitions.Add(new Transition { From = from, To = to, Parameter = parameter, BoolValue = boolValue, Duration = duration });
            return this;
        }

        /// <summary>Host side: from a state to another once its normalized time reaches exitTime.</summary>
        public RuntimeAnimatorController AddExitTransition(string from, string to, float exitTime = 1f, float duration = 0f)
        {
            Transitions.Add(new Transition { From = from, To = to, ExitTime = exitTime, Duration = duration });
            return this;
        }

        /// <summary>Host side: an animation event at a time (seconds) of a state's clip.</summary>
        public RuntimeAnimatorController AddEvent(string stateName, float time, string functionName, int intParameter = 0, string stringParameter = "")
        {
            FindState(stateName).Events.Add(new AnimationEvent
            {
                functionName = functionName, time = time, intParameter = intParameter, stringParameter = stringParameter
            });
            return this;
        }

        /// <summary>Host side: the root motion of a state's clips, a velocity in the object's local space; with a blend
        /// parameter, the state blends two clips by that float, from the first velocity at 0 to the second at 1.</summary>
        public RuntimeAnimatorController AddRootMotion(string stateName, Vector3 localVelocity, string blendParameter = null, Vector3 localVelocityAtOne = default)
        {
            State state = FindState(stateName);
            state.RootVelocity = localVelocity;
            state.RootBlendParameter = blendParameter;
            state.RootVelocityAtOne = localVelocityAtOne;
            return this;
        }

        /// <summary>Host side: the root turn of a state's clips, in degrees a second about the object's up axis; with a
        /// parameter, scaled by that float (a blend from a left turn at -1 to a right turn at 1).</summary>
        public RuntimeAnimatorController AddRootTurn(string stateName, float degreesPerSecond, string parameter = null)
        {
            State state = FindState(stateName);
            state.RootTurn = degreesPerSecond;
            state.RootTurnParameter = parameter;
            return this;
        }

        /// <summary>Host side: a StateMachineBehaviour on a state.</summary>
        public RuntimeAnimatorController AddBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            // The same behaviour object serves every Animator that uses this controller, whereas
            // Unity gives each Animator its own copy.
            FindState(stateName).Behaviours.Add(behaviour);
            return this;
        }

        internal State FindState(string stateName) => States.Find(s => s.Name == stateName);
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        [NonSerialized]
        private readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
        [NonSerialized]
        private readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        [NonSerialized]
        private readonly HashSet<string> Triggers = new HashSet<string>();
        [NonSerialized]
        private RuntimeAnimatorController.State Current;
        [NonSerialized]
        private float StateTime;
        [NonSerialized]
        private RuntimeAnimatorController.State Next;
        [NonSerialized]
        private float NextTime;
        [NonSerialized]
        private float BlendLeft;

        [NonSerialized]
        private Vector3 RootDelta;
        [NonSerialized]
        private Quaternion RootTurn = Quaternion.identity;

        /// <summary>This frame's root turn.</summary>
        public Quaternion deltaRotation => RootTurn;

        /// <summary>Where this frame's root motion takes the object.</summary>
        public Vector3 rootPosition => transform.position + RootDelta;
        public Quaternion rootRotation => transform.rotation * RootTurn;

        /// <summary>
        /// Any name is accepted here, where Unity warns that a parameter not in the controller does
        /// not exist.
        /// </summary>
        public void SetTrigger(string name) => Triggers.Add(name);
        public void ResetTrigger(string name) => Triggers.Remove(name);
        public void SetBool(string name, bool value) => Bools[name] = value;
        public void SetFloat(string name, float value) => Floats[name] = value;
        /// <summary>
        /// Eases by a plain Lerp at deltaTime/dampTime, snapping once deltaTime reaches dampTime,
        /// unlike Unity's smoothed damping; from 0 toward 1 with dampTime 0.5 and deltaTime 0.1 it
        /// gives 0.2.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            Floats[name] = dampTime > 0f ? Mathf.Lerp(current, value, deltaTime / dampTime) : value;
        }
        public float GetFloat(string name) => Floats.TryGetValue(name, out float f) ? f : 0f;

        public void Play(string stateName)
        {
            EnsureState();
            RuntimeAnimatorController.State target = runtimeAnimatorController?.FindState(stateName);
            if (target == null)
            {
                Debug.LogWarning("Animator.Play: state " + stateName + " could not be found");
                return;
            }
            // Enters the state at once, running OnStateExit and OnStateEnter inside the call,
            // whereas Unity switches at the Animator's next update.
            EnterState(target, 0f);
        }

        /// <summary>
        /// layerIndex is ignored: every index reads the one state machine, where Unity logs an
        /// error for an index outside its layers.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureState();
            return Info(Current, StateTime);
        }

        /// <summary>The state a transition in progress goes to; none outside a transition.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => Info(Next, NextTime);

        private static AnimatorStateInfo Info(RuntimeAnimatorController.State state, float time) =>
            state == null ? new AnimatorStateInfo() : new AnimatorStateInfo
            {
                Name = state.Name, Length = state.Length, Time = time
            };

        private void EnsureState()
        {
            if (Current == null && runtimeAnimatorController != null && runtimeAnimatorController.States.Count > 0)
            {
                EnterState(runtimeAnimatorController.States[0], 0f);
            }
        }

        private void EnterState(RuntimeAnimatorController.State next, float time)
        {
            RuntimeAnimatorController.State previous = Current;
            Next = null;
            if (previous != null)
            {
                foreach (StateMachineBehaviour b in previous.Behaviours) b.OnStateExit(this, Info(previous, StateTime), 0);
            }
            Current = next;
            StateTime = time;
            foreach (StateMachineBehaviour b in next.Behaviours) b.OnStateEnter(this, Info(next, StateTime), 0);
        }

        internal override void EngineUpdate()
        {
            if (runtimeAnimatorController == null) return;
            EnsureState();
            if (Current == null) return;
            float before = StateTime;
            StateTime += Time.deltaTime * speed;
            Vector3 rootVelocity = Current.RootBlendParameter == null ? Current.RootVelocity
                : Vector3.Lerp(Current.RootVelocity, Current.RootVelocityAtOne, GetFloat(Current.RootBlendParameter));
            RootDelta = transform.rotation * (rootVelocity * (Time.deltaTime * speed));
            float turn = Current.RootTurnParameter == null ? Current.RootTurn : Current.RootTurn * GetFloat(Current.RootTurnParameter);
            RootTurn = Quaternion.Euler(0f, turn * Time.deltaTime * speed, 0f);
            MoveRoot();
            FireEvents(Current, before, StateTime);
            foreach (StateMachineBehaviour b in Current.Behaviours.ToArray()) b.OnStateUpdate(this, Info(Current, StateTime), 0);
            // While a transition blends, only the current state moves the root and fires events;
            // events of the target state within the blend time are skipped, since it is entered at
            // NextTime, whereas Unity fires and blends both states.
            if (Next != null)
            {
                NextTime += Time.deltaTime * speed;
                BlendLeft -= Time.deltaTime * speed;
                if (BlendLeft <= 0f) EnterState(Next, NextTime);
                return;
            }
            foreach (RuntimeAnimatorController.Transition t in runtimeAnimatorController.Transitions)
            {
                if (t.From != Current.Name && t.From != "Any") continue;
                // An Any transition never leads back into the current state here, whereas Unity's
                // Any State transitions can by default.
                if (t.From == "Any" && t.To == Current.Name) continue;
                bool go;
                if (t.ExitTime >= 0f)
                {
                    go = Current.Length <= 0f || StateTime / Current.Length >= t.ExitTime;
                }
                else if (Triggers.Contains(t.Parameter))
                {
                    Triggers.Remove(t.Parameter);
                    go = true;
                }
                else
                {
                    go = Bools.TryGetValue(t.Parameter, out bool b) && b == t.BoolValue;
                }
                if (go)
                {
                    RuntimeAnimatorController.State target = runtimeAnimatorController.FindState(t.To);
                    if (t.Duration > 0f)
                    {
                        Next = target;
                        NextTime = 0f;
                        BlendLeft = t.Duration;
                    }
                    else
                    {
                        EnterState(target, 0f);
                    }
                    return;
                }
            }
        }

        /// <summary>The object's scripts that have OnAnimatorMove apply the root motion; without one, applyRootMotion does.</summary>
        private void MoveRoot()
        {
            bool handled = false;
            foreach (Component c in gameObject.Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.EnabledState && Engine.HasMethod(mb, "OnAnimatorMove"))
                {
                    handled = true;
                    Engine.Call(mb, "OnAnimatorMove");
                }
            }
            if (!handled && applyRootMotion)
            {
                transform.position = rootPosition;
                transform.rotation = rootRotation;
            }
            RootDelta = Vector3.zero;
            RootTurn = Quaternion.identity;
        }

        private void FireEvents(RuntimeAnimatorController.State state, float from, float to)
        {
            foreach (AnimationEvent e in state.Events)
            {
                float length = state.Length > 0f ? state.Length : 1f;
                bool crossed = state.Loops
                    ? Mathf.Floor((from - e.time) / length) < Mathf.Floor((to - e.time) / length) && to >= e.time
                    : from < e.time && to >= e.time || from == 0f && e.time == 0f;
                if (!crossed) continue;
                foreach (Component c in gameObject.Components.ToArray())
                {
                    MethodInfo m = c is MonoBehaviour mb && mb.EnabledState ? Engine.FindMethod(c.GetType(), e.functionName) : null;
                    // A function that no script has is skipped silently, where Unity logs that the
                    // event has no receiver.
                    if (m != null) Engine.Invoke(c, m, EventArgument(m, e));
                }
            }
        }

        private static object EventArgument(MethodInfo m, AnimationEvent e)
        {
            ParameterInfo[] p = m.GetParameters();
            if (p.Length == 0) return null;
            Type t = p[0].ParameterType;
            if (t == typeof(AnimationEvent)) return e;
            if (t == typeof(int)) return e.intParameter;
            // A float or Object parameter gets null here, as this event has no floatParameter or
            // objectReferenceParameter, which Unity passes.
            return t == typeof(string) ? e.stringParameter : null;
        }
    }
}
