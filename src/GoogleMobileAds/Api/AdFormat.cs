/*
 * Declares two enums: a three-value gender and a native ad type that has only a custom template
 * member.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    public enum NativeAdType 
    {
        CustomTemplate
    }
}
