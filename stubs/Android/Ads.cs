// Stand-in for the Audience Network SDK (Com.Facebook.Ads): there is no ad network here. A banner
// is a blank placeholder; an interstitial loads once the current work is done and the back key
// closes it.
using Android.App;
using Android.Content;

namespace Com.Facebook.Ads
{
    public interface IAd
    {
    }

    public class AdError
    {
    }

    public interface IInterstitialAdListener
    {
        void OnError(IAd p0, AdError p1);

        void OnAdLoaded(IAd p0);

        void OnAdClicked(IAd p0);

        void OnLoggingImpression(IAd p0);

        void OnInterstitialDisplayed(IAd p0);

        void OnInterstitialDismissed(IAd p0);
    }

    public class AdSize
    {
        public static readonly AdSize BannerHeight50 = new AdSize();
    }

    public class AdView : Android.Views.View, IAd
    {
        public AdView(Context context, string placementId, AdSize adSize)
        {
        }

        public void LoadAd()
        {
        }
    }

    public class InterstitialAd : IAd
    {
        IInterstitialAdListener listener;

        public InterstitialAd(Context context, string placementId)
        {
        }

        public void SetAdListener(IInterstitialAdListener adListener) => this.listener = adListener;

        public void LoadAd() => Device.Posted.Enqueue(() => this.listener.OnAdLoaded(this));

        public bool Show()
        {
            Device.Ad = this;
            this.listener.OnInterstitialDisplayed(this);
            return true;
        }

        internal void Close()
        {
            Device.Ad = null;
            this.listener.OnInterstitialDismissed(this);
        }
    }
}
