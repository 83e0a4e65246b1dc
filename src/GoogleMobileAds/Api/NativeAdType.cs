namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the possible native ad types.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom template ad. You can load one of these ads by calling
        /// <c>AdLoader.LoadAd()</c> with an <c>AdRequest</c>. Upon ad loading, the
        /// <c>OnCustomNativeTemplateAdLoaded</c> event is fired. This template's images will be
        /// lazy loaded, and clients must request the image paths through
        /// <c>CustomNativeTemplateAd.GetImage()</c> before the template can be rendered.
        /// </summary>
        CustomTemplate = 0,
    }
}
