using Android.Widget;
using Com.Facebook.Ads;

namespace App2
{
    public partial class MainActivity
    {
        /// <summary>
        /// Adds an Audience Network banner to the layout's banner container and loads it.
        /// </summary>
        private void ShowBanner()
        {
            this.adView = new AdView(this, "YOUR_PLACEMENT_ID", AdSize.BannerHeight50);
            FindViewById<LinearLayout>(Resource.Id.banner_container).AddView(this.adView);
            this.adView.LoadAd();
        }
    }

    public partial class SettingsActivity
    {
        /// <summary>
        /// Adds an Audience Network banner to the layout's banner container and loads it.
        /// </summary>
        private void ShowBanner()
        {
            this.adView = new AdView(this, "YOUR_PLACEMENT_ID", AdSize.BannerHeight50);
            FindViewById<LinearLayout>(Resource.Id.banner_container).AddView(this.adView);
            this.adView.LoadAd();
        }
    }
}
