using PitchInvaders.Shared.Data;
using UnityEngine;

namespace PitchInvaders.ScriptableObjects.GameRules
{
    /// <summary>
    /// The game rules as an asset, for code that runs the match on this device (the local match
    /// server and its AI players) rather than asking the server.
    /// </summary>
    [CreateAssetMenu(fileName = "GameRulesSettings", menuName = "PitchInvaders/GameRulesSettings")]
    public class GameRulesSettings : ScriptableObject
    {
        public GameRulesData data;
    }
}
