using System;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// One coach the user owns.
    /// </summary>
    [Serializable]
    public class CoachDocument
    {
        public CoachCharacterEnum Character;
        /// <summary>
        /// Starts at 1; the highest level is the count of the character's level upgrades.
        /// </summary>
        public int Level;
        /// <summary>
        /// Progress toward the next level as a 0..1 fraction; 1 means an upgrade can be bought.
        /// </summary>
        public float Experience;

        public CoachDocument()
        {
        }

        public CoachDocument(CoachDocument other)
        {
            Character = other.Character;
            Level = other.Level;
            Experience = other.Experience;
        }
    }
}
