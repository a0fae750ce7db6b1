using UnityEngine;

namespace SollaVik.GameEvents
{
    /// <summary>
    /// Lets a scene object react to a Vector3IntEvent asset from the inspector: while enabled it
    /// is registered with the asset and passes each payload to its response.
    /// </summary>
    public class Vector3IntEventListener : MonoBehaviour
    {
        [SerializeField]
        private Vector3IntEvent _event;
        [SerializeField]
        private UnityVector3IntEvent _response;

        private void OnEnable()
        {
            _event.AddListener(this);
        }

        private void OnDisable()
        {
            _event.RemoveListener(this);
        }

        public void OnEventInvoked(Vector3Int payload)
        {
            _response.Invoke(payload);
        }
    }
}
