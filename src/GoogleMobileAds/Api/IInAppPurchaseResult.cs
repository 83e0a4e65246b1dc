using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// In-app purchase result object. This object is given when an in-app purchase
    /// is 'processed'.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }

        /// <summary>
        /// Finishes the in app purchase by marking this purchase as complete.
        /// Once this is called, a purchase cannot be completed anymore.
        /// </summary>
        void FinishPurchase();
    }
}
