// Stand-in for UnityEngine.Events: UnityEvent with 1 or 2 arguments (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>An event with one argument; listeners run in the order added.</summary>
    public class UnityEvent<T0>
    {
        private readonly List<Action<T0>> _listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) { _listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Action<T0> listener in _listeners.ToArray()) listener(arg0);
        }
    }

    /// <summary>An event with two arguments; listeners run in the order added.</summary>
    public class UnityEvent<T0, T1>
    {
        private readonly List<Action<T0, T1>> _listeners = new List<Action<T0, T1>>();

        public void AddListener(Action<T0, T1> call) { _listeners.Add(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Action<T0, T1> listener in _listeners.ToArray()) listener(arg0, arg1);
        }
    }
}
