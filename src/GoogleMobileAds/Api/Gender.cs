namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Declares a constants for the gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Declaration order sets the values: Unknown 0, Male 1, Female 2.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
