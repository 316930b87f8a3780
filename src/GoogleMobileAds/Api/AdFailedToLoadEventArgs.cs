namespace GoogleMobileAds.Api
{
    using System;

    // Defines the class of AdFailedToLoad event arguments.
    public class AdFailedToLoadEventArgs : EventArgs
    {
        // Gets or sets a message of failure ad event.
        public string Message { get; set; }
    }
}
