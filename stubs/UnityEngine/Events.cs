// Stand-in for UnityEngine.Events (Unity is not on these machines): listeners added at run time,
// invoked in the order added. A copy made by Instantiate starts with none.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        private readonly List<Action> _listeners = new List<Action>();

        public void AddListener(Action call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (Action listener in _listeners.ToArray()) listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<Action<T0>> _listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call)
        {
            _listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Action<T0> listener in _listeners.ToArray()) listener(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1>
    {
        private readonly List<Action<T0, T1>> _listeners = new List<Action<T0, T1>>();

        public void AddListener(Action<T0, T1> call)
        {
            _listeners.Add(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Action<T0, T1> listener in _listeners.ToArray()) listener(arg0, arg1);
        }
    }
}
