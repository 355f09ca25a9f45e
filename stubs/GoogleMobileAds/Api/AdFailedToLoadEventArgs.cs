// Part of the stand-in for Google Mobile Ads: why an ad failed to load.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>The answer to a request that no ad fills.</summary>
        internal const string NoFill = "No fill";

        public string Message { get; set; }
    }
}
