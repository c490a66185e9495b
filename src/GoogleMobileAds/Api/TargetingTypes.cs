// Collection of target types.
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Screen placements accepted when creating banner and native express ad views.
    /// </summary>
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    };

    /// <summary>
    /// Gender values; Unknown, listed first, is the enum's default.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    };
}
