using SollaVik;

namespace PitchInvaders.Cutscene
{
    /// <summary>
    /// A cutscene has finished playing, mid-match or after the final whistle.
    /// </summary>
    public class NCutsceneComplete : Message
    {
    }
}
