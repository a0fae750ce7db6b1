/*
 * Provides an int event stored as an asset. Listeners register once through AddListener, which
 * ignores duplicates, and leave through RemoveListener. Invoke hands the payload to each
 * registered listener's OnEventInvoked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SollaVik.GameEvents
{
    [CreateAssetMenu(menuName = "Game Events/Int", fileName = "IntEvent.asset")]
    public class IntEvent : ScriptableObject
    {
        private readonly List<IntEventListener> _evtListeners = new List<IntEventListener>();

        public void Invoke(int payload)
        {
            // Reverse order keeps a self-removing listener from causing another to be skipped; the
            // most recently added runs first.
            for (var i = _evtListeners.Count - 1; i >= 0; i--)
                _evtListeners[i].OnEventInvoked(payload);
        }

        public void AddListener(IntEventListener listener)
        {
            if (!_evtListeners.Contains(listener)) _evtListeners.Add(listener);
        }

        public void RemoveListener(IntEventListener listener)
        {
            _evtListeners.Remove(listener);
        }
    }
}
