// Stand-in for UnityEngine.Events: a UnityEvent runs the calls a designer sets up in the inspector (a method of a target, by name).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public string MethodName;
        /// <summary>The static argument set in the inspector, if the method takes one.</summary>
        public object Argument;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        private List<PersistentCall> PersistentCalls = new List<PersistentCall>();

        /// <summary>Host side: a call set up in the inspector.</summary>
        public void AddPersistentCall(Object target, string methodName, object argument = null) =>
            PersistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName, Argument = argument });

        public void Invoke()
        {
            foreach (PersistentCall call in PersistentCalls.ToArray())
            {
                if (call.Target != null) Engine.InvokeByName(call.Target, call.MethodName, call.Argument);
            }
        }
    }
}
