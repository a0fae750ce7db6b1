namespace PitchInvaders.Shared
{
    /// <summary>
    /// The squad a user plays with. Slots hold team player character values and CoachId a coach
    /// character value, as ints so the server can store them as they are.
    /// </summary>
    public class TeamSetup
    {
        public string FormationId;
        public int PlayerSlot0;
        public int PlayerSlot1;
        public int PlayerSlot2;
        public int CoachId;
        public string OutfitId;
    }
}
