/*
 * Checks the settings screen, with its ads and its settings stored on every change, and the drawer
 * and options menu entries, which open store and web links, share the store link or close the app.
 */
using Android.App;
using App2.View_Model;
using Xunit;

namespace App2.Tests
{
    public class NavigationTests : PhoneTest
    {
        [Fact]
        public void SettingsShowTheInterstitialThenTheBannerAndStoreEachChange()
        {
            Save("Lunch");
            // The first visit to Settings from the drawer shows an interstitial that hides the
            // banner until back closes it.
            string screen = Run("back", "drawer Settings");
            Assert.Contains("-- interstitial ad", screen);
            Assert.DoesNotContain("banner: AdView", screen);
            Assert.Contains("banner: AdView", Run("back"));

            Run("check Scheduler", "check Notifications", "seek seekBarVolume 3");
            General general = App.Database.GetGeneralAsync().Result;
            // Each toggle and seek is stored at once, before the screen is left.
            Assert.Equal((false, false, 3), (general.Scheduler, general.Notification, general.Volume));
            // The screen is reopened to check that the stored values are shown again.
            screen = Run("back", "drawer Settings", "back");
            Assert.Contains("Scheduler: SwitchCompat \"Scheduler\" [ ]", screen);
            Assert.Contains("Notifications: SwitchCompat \"Notifications\" [ ]", screen);
            Assert.Contains("seekBarVolume: SeekBar 3/15", screen);
        }

        [Fact]
        public void DrawerAndOptionsMenuOpenLinksShareAndExit()
        {
            Assert.Contains("drawer open: Settings | Rate Us | Privacy Policy | More Apps | Share | Exit", Run("drawer"));
            Assert.DoesNotContain("drawer open", Run("back"));
            Assert.Equal(typeof(MainActivity), Device.Top.GetType());

            Assert.Contains("* browser opens http://play.google.com/store/apps/details?id=", Run("drawer Rate Us"));
            Assert.Contains("* browser opens http://play.google.com/store/search?q=pub:", Run("drawer More Apps"));
            Assert.Contains("* browser opens http://play.google.com/store/search?q=pub:", Run("option More Apps"));
            Assert.Contains("* share sheet: http://play.google.com/store/apps/details?id=", Run("drawer Share"));
            Assert.Contains("* browser opens https://", Run("drawer Privacy Policy"));
            Run("drawer Settings", "back");
            Assert.Contains("* browser opens http://play.google.com/store/apps/details?id=", Run("drawer Rate Us"));
            // Exit closes the app, so the screen prints only the closed notice.
            Assert.Contains("(the app is closed)", Run("drawer Exit"));
        }
    }
}
