// Part of the stand-in for Google Mobile Ads: the size of a banner, or the smart banner that takes the
// screen's width.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 0);

        public AdSize(int width, int height)
        {
        }
    }
}
