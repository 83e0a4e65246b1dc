namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the state of an in-app purchase dispatch flow.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// The in-app purchase was not successfully dispatched or finished.
        /// </summary>
        Failure = 0,

        /// <summary>
        /// The in-app purchase was successfully dispatched and finished.
        /// </summary>
        Success = 1,

        /// <summary>
        /// The in-app purchase was cancelled by the user.
        /// </summary>
        Cancelled = 2,

        /// <summary>
        /// The in-app purchase failed because the product is invalid.
        /// </summary>
        InvalidProduct = 3,
    }
}
