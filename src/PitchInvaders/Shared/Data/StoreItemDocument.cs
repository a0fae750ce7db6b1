using System;

namespace PitchInvaders.Shared.Data
{
    /// <summary>
    /// One item of the store catalogue.
    /// </summary>
    [Serializable]
    public class StoreItemDocument
    {
        public string ItemId;
        /// <summary>
        /// Matched exactly, case included, when the catalogue is grouped by category.
        /// </summary>
        public string CategoryId;
        public float SoftPrice;

        /// <summary>
        /// Readable in log lines that print the catalogue.
        /// </summary>
        public override string ToString()
        {
            return string.Format("StoreItem(ItemId={0}, CategoryId={1}, SoftPrice={2})", ItemId, CategoryId, SoftPrice);
        }
    }
}
