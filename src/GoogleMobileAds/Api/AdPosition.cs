namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the vertical and horizontal position of ads in an application. To specify
    /// xy-coordinates with a specific pixel density, use <code>AdPosition.Custom</code> with
    /// <c>BannerView</c>'s constructor.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Aligns the ad to the top of the screen, centered horizontally.
        /// </summary>
        Top = 0,

        /// <summary>
        /// Aligns the ad to the bottom of the screen, centered horizontally.
        /// </summary>
        Bottom = 1,

        /// <summary>
        /// Aligns the ad to the top of the screen, left-justified.
        /// </summary>
        TopLeft = 2,

        /// <summary>
        /// Aligns the ad to the top of the screen, right-justified.
        /// </summary>
        TopRight = 3,

        /// <summary>
        /// Aligns the ad to the bottom of the screen, left-justified.
        /// </summary>
        BottomLeft = 4,

        /// <summary>
        /// Aligns the ad to the bottom of the screen, right-justified.
        /// </summary>
        BottomRight = 5,

        /// <summary>
        /// Aligns the ad to the center of the screen.
        /// </summary>
        Center = 6,
    }
}
