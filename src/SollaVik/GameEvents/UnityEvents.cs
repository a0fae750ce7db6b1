/*
 * Declares concrete, serializable UnityEvent subclasses for fixed argument types, because Unity's
 * serializer needs a non-generic type before it can store these events as fields and show them in
 * the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SollaVik.GameEvents
{
    [System.Serializable]
    public class UnityFloatEvent : UnityEvent<float>
    {
    }

    [System.Serializable]
    public class UnityGameObjectEvent : UnityEvent<GameObject>
    {
    }

    [System.Serializable]
    public class UnityIntEvent : UnityEvent<int>
    {
    }

    [System.Serializable]
    public class UnityStringEvent : UnityEvent<string>
    {
    }

    [System.Serializable]
    public class UnityVector2Int : UnityEvent<Vector2Int>
    {
    }

    /// <summary>
    /// The handlers receive two arguments, first the Vector3 and then the int.
    /// </summary>
    [System.Serializable]
    public class UnityVector3AndIntEvent : UnityEvent<Vector3, int>
    {
    }

    [System.Serializable]
    public class UnityVector3Event : UnityEvent<Vector3>
    {
    }

    [System.Serializable]
    public class UnityVector3IntEvent : UnityEvent<Vector3Int>
    {
    }
}
