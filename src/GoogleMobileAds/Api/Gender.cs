namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents an enumeration of the different kinds of genders that a user can be described
    /// with.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// An unknown gender.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// A male gender.
        /// </summary>
        Male = 1,

        /// <summary>
        /// A female gender.
        /// </summary>
        Female = 2,
    }
}
