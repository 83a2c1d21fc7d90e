// Stand-in of the app stores' receipt check used by the game's server, written for this project; it
// is not a real store. No purchase is ever paid here unless a test says so.
namespace GameServer
{
    /// <summary>
    /// The store's answer to "was this purchase paid?". It refuses every receipt, except the next
    /// one after a test's call to ApproveNextPurchase, which it confirms as a paid purchase of the
    /// approved product.
    /// </summary>
    public static class Billing
    {
        private static readonly object gate = new object();
        private static string approvedProduct;

        /// <summary>
        /// Makes the next receipt check confirm a paid purchase of productId (a DataCashItem dataId,
        /// e.g. "whed_devildecides_tier_1"). Only tests call this.
        /// </summary>
        public static void ApproveNextPurchase(string productId)
        {
            lock (gate)
            {
                approvedProduct = productId;
            }
        }

        /// <summary>
        /// Checks a receipt: the store, transaction and payload of a store receipt, or only the
        /// product id asked for. Returns the paid product's id; refuses "InvalidReceipt" for a receipt
        /// of no known store or without a transaction, "NotPaid" when nothing is approved and
        /// "ProductMismatch" when the asked product is not the approved one. A check uses up the
        /// approval.
        /// </summary>
        internal static string Check(string store, string transactionId, string payload, string productId)
        {
            if (productId == null && ((store != "Google" && store != "Apple")
                || string.IsNullOrEmpty(transactionId) || string.IsNullOrEmpty(payload)))
            {
                throw new Refusal("InvalidReceipt");
            }
            string paid;
            lock (gate)
            {
                paid = approvedProduct;
                approvedProduct = null;
            }
            if (paid == null)
            {
                throw new Refusal("NotPaid");
            }
            if (productId != null && productId != paid)
            {
                throw new Refusal("ProductMismatch");
            }
            return paid;
        }
    }
}
