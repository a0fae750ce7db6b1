using UnityEngine;

namespace PitchInvaders.ScriptableObjects.Client
{
    /// <summary>
    /// Coach presentation settings, referenced by the mana menu; nothing is read from it yet.
    /// </summary>
    [CreateAssetMenu(menuName = "Game Data/Client/Coach Settings", fileName = "CoachSettings.asset")]
    public class CoachSettings : ScriptableObject
    {
    }
}
