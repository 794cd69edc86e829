// Stand-in for UnityEngine.Events: UnityEvent with the inspector's persistent calls (target and method name) and runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A call set up in the inspector: a method of a target object, by name, with an optional argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public string MethodName;
        public string StringArgument;
        public bool HasArgument;
        public float FloatArgument;
        public bool BoolArgument;
        public int IntArgument;
        public Object ObjectArgument;

        internal void Invoke(object dynamicArgument)
        {
            if (Target == null) return;
            object argument = dynamicArgument;
            if (HasArgument)
            {
                System.Reflection.MethodInfo m = Engine.FindMethod(Target.GetType(), MethodName);
                Type p = m != null && m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;
                argument = p == typeof(string) ? StringArgument : p == typeof(float) ? FloatArgument : p == typeof(bool) ? BoolArgument
                    : p == typeof(int) ? (object)IntArgument : ObjectArgument;
            }
            Engine.InvokeByName(Target, MethodName, argument);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> PersistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount() => PersistentCalls.Count;

        public string GetPersistentMethodName(int index) => PersistentCalls[index].MethodName;

        /// <summary>Host side: the call a designer sets up in the inspector.</summary>
        public PersistentCall AddPersistentCall(Object target, string methodName)
        {
            PersistentCall call = new PersistentCall { Target = target, MethodName = methodName };
            PersistentCalls.Add(call);
            return call;
        }

        protected void InvokePersistent(object argument)
        {
            foreach (PersistentCall call in PersistentCalls.ToArray()) call.Invoke(argument);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction> Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => (Listeners ??= new List<UnityAction>()).Add(call);
        public void RemoveListener(UnityAction call) => Listeners?.Remove(call);
        public void RemoveAllListeners() => Listeners?.Clear();

        public void Invoke()
        {
            InvokePersistent(null);
            if (Listeners == null) return;
            foreach (UnityAction call in Listeners.ToArray()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction<T0>> Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => (Listeners ??= new List<UnityAction<T0>>()).Add(call);
        public void RemoveListener(UnityAction<T0> call) => Listeners?.Remove(call);
        public void RemoveAllListeners() => Listeners?.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            if (Listeners == null) return;
            foreach (UnityAction<T0> call in Listeners.ToArray()) call(arg0);
        }
    }
}
