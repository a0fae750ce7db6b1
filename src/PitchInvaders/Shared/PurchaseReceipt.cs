namespace PitchInvaders.Shared
{
    /// <summary>
    /// Single-device purchase receipt — data from the Google Play or Apple store.
    /// Passed from client to server so that we can verify the signature.
    /// </summary>
    public class PurchaseReceipt
    {
        /// <summary>
        /// The store identifier for this item.
        /// </summary>
        public string ItemId;

        /// <summary>
        /// Receipt payload from store — Base64 encoded.
        /// </summary>
        public string ReceiptPayload;

        /// <summary>
        /// The signature of the receipt payload.
        /// </summary>
        public string ReceiptSignature;
    }
}
