// Part of the stand-in for Google Mobile Ads: the gender an ad request may target.
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
