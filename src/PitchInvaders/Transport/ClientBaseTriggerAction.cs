using System;
using PitchInvaders.Shared;

namespace PitchInvaders.Transport
{
    /// <summary>
    /// A move sent to the match server. The subtype tells the server which kind of move it is.
    /// </summary>
    [Serializable]
    public abstract class ClientBaseTriggerAction
    {
    }

    /// <summary>
    /// A move that triggers an ability, player or coach.
    /// </summary>
    [Serializable]
    public abstract class ClientBaseTriggerAction<T> : ClientBaseTriggerAction
    {
        public T abilityID;
    }

    /// <summary>
    /// A player's ability; physicsID is the player's body on the pitch.
    /// </summary>
    [Serializable]
    public class ClientPlayerTriggerAction : ClientBaseTriggerAction<TeamPlayerAbilitiesEnum>
    {
        public int physicsID;
    }

    [Serializable]
    public class ClientCoachTriggerAction : ClientBaseTriggerAction<CoachAbilitiesEnum>
    {
    }

    /// <summary>
    /// Gives up the rest of the active side's turn.
    /// </summary>
    [Serializable]
    public class ClientSkipTurnAction : ClientBaseTriggerAction
    {
    }
}
