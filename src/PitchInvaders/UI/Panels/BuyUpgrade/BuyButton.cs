/*
 * A buy button that shows a price and greys itself out when the purchase is not possible. SetData
 * stores the price and enables the button only when the user's soft currency covers the price and
 * the XP fraction is full. SetEnabled swaps the background and effect colours to match.
 */
using SollaVik.UI.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PitchInvaders.UI.Panels.BuyUpgrade
{
    public class BuyButton : BasicButton
    {
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Outline _outline;
        [SerializeField]
        private Outline _shadow;

        [SerializeField]
        private TextMeshProUGUI _lblPrice;

        [SerializeField]
        private Color _bgColourEnabled;
        [SerializeField]
        private Color _bgColourDisabled;
        [SerializeField]
        private Color _effectColourEnabled;
        [SerializeField]
        private Color _effectColourDisabled;

        public float currentPrice { get; private set; }

        public void SetData( float price, float xpPerc )
        {
            currentPrice = price;

            _lblPrice.text = price.ToString();

            // Price 100 with 150 currency but xpPerc 0.9 stays disabled; xpPerc must reach 1.0,
            // and the price may equal the balance.
            SetEnabled(price <= Networking.Data.NetworkUserData.GetCurrentSoftCurrency() && xpPerc >= 1.0f);
        }

        public override void SetEnabled(bool isEnabled)
        {
            base.SetEnabled(isEnabled);
            _background.color = isEnabled ? _bgColourEnabled : _bgColourDisabled;
            _outline.effectColor = _shadow.effectColor = isEnabled ? _effectColourEnabled : _effectColourDisabled;
        }
    }
}
