using UnityEngine;

namespace SollaVik.GameEvents
{
    /// <summary>
    /// Lets a scene object react to an IntEvent asset from the inspector: while enabled it
    /// is registered with the asset and passes each payload to its response.
    /// </summary>
    public class IntEventListener : MonoBehaviour
    {
        [SerializeField]
        private IntEvent _event;
        [SerializeField]
        private UnityIntEvent _response;

        private void OnEnable()
        {
            _event.AddListener(this);
        }

        private void OnDisable()
        {
            _event.RemoveListener(this);
        }

        public void OnEventInvoked(int payload)
        {
            _response.Invoke(payload);
        }
    }
}
