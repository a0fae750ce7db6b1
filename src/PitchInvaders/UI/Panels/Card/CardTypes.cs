/*
 * Banner and blocker kinds a card can show, with None meaning neither is shown.
 */
namespace PitchInvaders.UI.Panels.Card
{
    public enum CardBannerTypes
    {
        None,
        Buy,
        Upgrade
    }

    public enum CardBlockerTypes
    {
        None,
        InSquad,
        Training,
        StaminaExhaustion
    }
}
