using System;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// One team player the user owns.
    /// </summary>
    [Serializable]
    public class PlayerDocument
    {
        public TeamPlayerCharacterEnum Character;
        /// <summary>
        /// Starts at 1; the highest level is the count of the character's level upgrades.
        /// </summary>
        public int Level;
        /// <summary>
        /// Progress toward the next level as a 0..1 fraction; 1 means an upgrade can be bought.
        /// </summary>
        public float Experience;
        /// <summary>
        /// From 0 (exhausted) up to the character's maxStamina in the rules.
        /// </summary>
        public int Stamina;

        public PlayerDocument()
        {
        }

        public PlayerDocument(PlayerDocument other)
        {
            Character = other.Character;
            Level = other.Level;
            Experience = other.Experience;
            Stamina = other.Stamina;
        }
    }
}
