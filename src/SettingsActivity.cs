/*
 * Settings screen backed by the single General row in the local database. OnCreate wires the
 * toolbar, the navigation drawer and the controls, loads the stored values into the two switches
 * and the volume bar, and only then subscribes change handlers that each rewrite the whole row. It
 * also requests an interstitial ad, which is shown as soon as it loads; dismissing it calls
 * ShowBanner. Drawer items and the options menu open store pages, sharing, a policy page, or close
 * the app.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using App2.Data;
using App2.View_Model;
using Android.Net.Wifi;
using Android.Media;
using Android.Net;
using Android.Bluetooth;
using Java.Lang.Reflect;
using Java.Util;
using Android.Support.V7.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views.InputMethods;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.OS;
using Android.Preferences;
using Com.Facebook.Ads;

namespace App2
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar")]
    public partial class SettingsActivity : AppCompatActivity, NavigationView.IOnNavigationItemSelectedListener, IInterstitialAdListener
    {
        InterstitialAd interstitialAd;

        AdView adView;

        SwitchCompat Notifications;
        SwitchCompat Scheduler;
        SeekBar seekBarVolume;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_settings);




                Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar_set);
                SetSupportActionBar(toolbar);

                DrawerLayout drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout_set);
                ActionBarDrawerToggle toggle = new ActionBarDrawerToggle(this, drawer, toolbar, Resource.String.navigation_drawer_open, Resource.String.navigation_drawer_close);
                drawer.AddDrawerListener(toggle);
                toggle.SyncState();

                NavigationView navigationView = FindViewById<NavigationView>(Resource.Id.nav_view_otp);
                navigationView.SetNavigationItemSelectedListener(this);



                Notifications = FindViewById<SwitchCompat>(Resource.Id.Notifications);
                Scheduler = FindViewById<SwitchCompat>(Resource.Id.Scheduler);
                seekBarVolume = FindViewById<SeekBar>(Resource.Id.seekBarVolume);

            AudioManager audioManager = (AudioManager)this.GetSystemService(Context.AudioService);
            // The bar's range is set to the ring stream's maximum before stored values are
            // applied. SeekBar clamps Progress to Max, so a saved volume above the default range
            // would otherwise be cut down.
            seekBarVolume.Max = audioManager.GetStreamMaxVolume(global::Android.Media.Stream.Ring);
            PopulateGeneral();
                // Handlers are attached after PopulateGeneral so that filling the controls from
                // storage does not fire CheckedChange or ProgressChanged and write the row
                // straight back.
                seekBarVolume.ProgressChanged += SeekBarVolume_ProgressChanged;
                this.Notifications.CheckedChange += Notifications_CheckedChange;
                this.Scheduler.CheckedChange += Scheduler_CheckedChange;





            interstitialAd = new InterstitialAd(this, "YOUR_PLACEMENT_ID");

            interstitialAd.SetAdListener(this);

            // Loading is asynchronous and the listener callbacks below drive what follows. OnError
            // does nothing, so a failed load shows no interstitial and never reaches ShowBanner
            // from here.
            interstitialAd.LoadAd();

        }

        public void OnInterstitialDismissed(IAd p0)
        {
            ShowBanner();
        }

        public void OnInterstitialDisplayed(IAd p0)
        {
        }

        public void OnAdClicked(IAd p0)
        {
        }

        public void OnAdLoaded(IAd p0)
        {
            if (interstitialAd != null)
            {
                interstitialAd.Show();
            }
        }

        public void OnError(IAd p0, AdError p1)
        {
        }

        public void OnLoggingImpression(IAd p0)
        {
        }

        private void SeekBarVolume_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            UpdateGeneral();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.main, menu);
            return true;
        }

        private void PopulateGeneral()
        {
            try
            {
                // Result blocks until the query finishes. A missing row falls back to a new
                // General, and any exception is swallowed so the controls keep their layout
                // defaults.
                var values = App.Database.GetGeneralAsync().Result;
                if (values == null)
                {
                    values = new General();
                }
                this.Scheduler.Checked = values.Scheduler;
                this.Notifications.Checked = values.Notification;
                this.seekBarVolume.Progress = values.Volume;
            }
            catch (Exception)
            {

            }
        }

        private void Scheduler_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            UpdateGeneral();
        }

        private void Notifications_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            UpdateGeneral();
        }

        /// <summary>
        /// Runs on every switch toggle and every seek bar step, so dragging the bar writes
        /// repeatedly. Each call reads the current row, overwrites all three fields from the
        /// controls and saves it; the save inserts or updates depending on the row's id.
        /// </summary>
        private void UpdateGeneral()
        {
            var values = App.Database.GetGeneralAsync().Result;
            if (values == null)
            {
                values = new General();
            }
            values.Scheduler = this.Scheduler.Checked;
            values.Notification = this.Notifications.Checked;
            values.Volume = this.seekBarVolume.Progress;
            // Wait makes each save finish before the handler returns, so back-to-back changes are
            // written one after another.
            App.Database.SaveGenSettings(values).Wait();
        }

        public bool OnNavigationItemSelected(IMenuItem item)
        {

            // Items are matched by their displayed title text. A title changed in the menu
            // resource matches no branch, and the selection then only closes the drawer.
            var itemTitle = item.TitleFormatted.ToString();
            if (itemTitle == "Settings")
            {
                // Starts a new copy of this screen on top of the current one.
                StartActivity(new Intent(this, typeof(SettingsActivity)));

            }
            else if (itemTitle == "Rate Us")
            {
                // The market: link needs a store app to handle it. If StartActivity throws because
                // no app can, the catch opens the same listing over http instead.
                try
                {
                    StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.examplestudio.silentscheduler")));
                }
                catch
                {
                    StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=com.examplestudio.silentscheduler")));
                }

            }
            else if (itemTitle == "More Apps")
            {
                MoreApps();

            }
            else if (itemTitle == "Share")
            {
                var intent = new Intent(Intent.ActionSend);
                intent.SetType("text/plain");
                intent.PutExtra(Intent.ExtraText, "http://play.google.com/store/apps/details?id=com.examplestudio.silentscheduler");
                StartActivity(Intent.CreateChooser(intent, "Share"));

            }
            else if (itemTitle == "Privacy Policy")
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://privacy.example/privacy-policy")));
            }

            else if (itemTitle == "Exit")
            {
                // Finishes this activity and those below it in the task that share its affinity.
                FinishAffinity();
            }

            // The drawer is closed after every selection, including titles that match no branch.
            DrawerLayout drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout_set);
            drawer.CloseDrawer(GravityCompat.Start);
            return true;
        }


        /// <summary>
        /// Every options menu item, whatever its id, opens the publisher search.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            MoreApps();
            return true;
        }

        /// <summary>
        /// Uses the same fallback as the rating link: the store app first, then the web search if
        /// nothing handles the market: scheme.
        /// </summary>
        private void MoreApps()
        {
            try
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://search?q=" + "pub:Example+Studio")));
            }
            catch
            {
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/search?q=" + "pub:Example+Studio")));
            }
        }
    }
}
