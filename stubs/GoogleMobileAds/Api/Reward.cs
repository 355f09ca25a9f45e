// Part of the stand-in for Google Mobile Ads: the reward of a watched rewarded video (none is watched here).
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
    }
}
