using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A custom in-app purchase object.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the product's identifier.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Records the state of the in-app purchase and sets it to finished once the result is
        /// known.
        /// </summary>
        /// <param name="resolution">
        /// The state of the in-app purchase. Possible values are: success, cancelled, failure and
        /// invalid product.
        /// </param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
