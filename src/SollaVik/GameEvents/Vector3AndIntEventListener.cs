using UnityEngine;

namespace SollaVik.GameEvents
{
    /// <summary>
    /// Lets a scene object react to a Vector3AndIntEvent asset from the inspector: while enabled it
    /// is registered with the asset and passes each payload to its response.
    /// </summary>
    public class Vector3AndIntEventListener : MonoBehaviour
    {
        [SerializeField]
        private Vector3AndIntEvent _event;
        [SerializeField]
        private UnityVector3AndIntEvent _response;

        private void OnEnable()
        {
            _event.AddListener(this);
        }

        private void OnDisable()
        {
            _event.RemoveListener(this);
        }

        public void OnEventInvoked(Vector3 payload1, int payload2)
        {
            _response.Invoke(payload1, payload2);
        }
    }
}
