/*
 * Drives the app's form through the phone's text commands and checks the printed screen, the
 * stored TimeTable rows, the General settings row, the pending alarms and the held wake locks.
 * Each test inherits PhoneTest, which boots a fresh phone on an emptied database. Run types
 * commands and returns the reports and screen that follow. Save optionally picks start and end
 * times, types the title and taps SAVE.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using App2.View_Model;
using Xunit;

namespace App2.Tests
{
    public class FormTests : PhoneTest
    {
        [Fact]
        public void StartShowsTheNewWindowFormWithABanner()
        {
            string screen = this.Phone.Screen();

            Assert.StartsWith("== MainActivity", screen);
            Assert.Contains("textTitle: EditText \"\"", screen);
            DateTime start = Convert.ToDateTime(((Android.Widget.TextView)this.Phone.Find("main_startTimeSelectorTextView")).Text);
            DateTime end = Convert.ToDateTime(((Android.Widget.TextView)this.Phone.Find("main_endTimeSelectorTextView")).Text);
            Assert.InRange((DateTime.Now - start).TotalMinutes, 0, 1);
            // The shift by 1440 before the modulo keeps a form opened just before midnight at 5
            // when its end wraps to the next day: start 23:57 and end 00:02 give -1435 + 1440 = 5.
            Assert.Equal(5, ((end - start).TotalMinutes + 1440) % 1440);
            Assert.Contains("txtMain_Repeat: TextView \"Every Day\"", screen);
            Assert.Contains("startServiceButton: Button \"SAVE\"", screen);
            Assert.Contains("stopServiceButton: Button \"CANCEL\"", screen);
            Assert.Contains("banner: AdView", screen);
        }

        [Fact]
        public void SaveStoresTheWindowAndDefaultSettingsThenShowsTheList()
        {
            string screen = Run("tap lblMain_Repeat", "check mondayCheckBox", "ok", "check switchCompat");
            screen = Save("Lunch", "13:30", "14:00");

            TimeTable item = Items.Single();
            // Only Monday was checked, so repeat reads "Mon". The switchCompat check beforehand is
            // what sets IsViberate to true.
            Assert.Equal(("Lunch", new TimeSpan(13, 30, 0), new TimeSpan(14, 0, 0), "Mon", true), (item.title, item.start_time, item.end_time, item.repeat, item.IsViberate));
            General general = App.Database.GetGeneralAsync().Result;
            // The settings screen was never opened, so the General row holds Scheduler and
            // Notification on and volume 7, as written by the save.
            Assert.Equal((true, true, 7), (general.Scheduler, general.Notification, general.Volume));
            Assert.StartsWith("== SecondActivity", screen);
            Assert.Contains("0: Lunch  01:30 PM - 02:00 PM  Mon", screen);
            Assert.Single(Device.Alarms);
            // Saving leaves exactly one alarm pending and releases every wake lock it took.
            Assert.Equal(0, WakeLocks);
        }

        [Fact]
        public void EqualStartAndEndStoreAnEndOneMinuteLater()
        {
            Save("Nap", "23:59", "23:59");

            // An end equal to the start is stored one minute later, so 23:59 ends at 24:00, a
            // TimeSpan of 24 hours rather than zero.
            Assert.Equal(TimeSpan.FromHours(24), Items.Single().end_time);
        }

        [Fact]
        public void RepeatDialogWritesTheDayLabels()
        {
            Assert.Contains("\"Mon, Wed\"", Run("tap txtMain_Repeat", "check mondayCheckBox", "check wednesdayCheckBox", "ok"));
            Run("tap txtMain_Repeat");
            // All seven boxes are checked, "sat" being that checkbox's id as it stands, and the ok
            // that follows must write "Every Day" instead of a list of days.
            foreach (string day in new[] { "sunday", "monday", "tuesday", "wednesday", "thursday", "friday", "sat" })
            {
                Run("check " + day + "CheckBox");
            }
            Assert.Contains("\"Every Day\"", Run("ok"));
            // Pressing ok straight away writes "Never", so the test expects the reopened dialog to
            // start with no day checked; with cancel, the label is left as it was even after a box
            // is checked.
            Assert.Contains("\"Never\"", Run("tap txtMain_Repeat", "ok"));
            Assert.Contains("\"Never\"", Run("tap txtMain_Repeat", "check fridayCheckBox", "cancel"));
        }

        [Fact]
        public void ARowOpensTheFilledFormWhoseSaveUpdatesThatRow()
        {
            Save("Lunch", "13:30", "14:00");
            Run("back");
            Save("Night", "22:00", "07:00");

            // Row 1 is "Night", saved second; the form opens filled with its values, and its
            // second button reads DELETE instead of CANCEL.
            string screen = Run("item list 1");
            Assert.Contains("textTitle: EditText \"Night\"", screen);
            Assert.Contains("main_startTimeSelectorTextView: TextView \"22:00\"", screen);
            Assert.Contains("stopServiceButton: Button \"DELETE\"", screen);
            // No times are given, so only the title changes, and the loaded row is updated in
            // place rather than a third row being added.
            screen = Save("Late");

            Assert.Equal(new[] { "Lunch", "Late" }, Items.Select(i => i.title));
            Assert.Contains("1: Late  10:00 PM - 07:00 AM  Every Day", screen);
        }

        [Fact]
        public void TimesKeepTheirHalfOfTheDayInACultureWithoutAmPm()
        {
            Save("Night", "22:00", "07:00");
            CultureInfo original = CultureInfo.CurrentCulture;
            // A clone of the invariant culture with empty AM and PM designators, so a 12-hour time
            // would lose its half of the day; the finally restores the culture for later tests.
            CultureInfo.CurrentCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator = "";
            try
            {
                Run("item list 0", "tap startServiceButton");
                // A new boot opens a fresh form under this culture, so "Now" is stored with the
                // form's default start, which the last assert expects to be the current time.
                new Phone();
                Save("Now");
            }
            finally
            {
                CultureInfo.CurrentCulture = original;
            }

            Assert.Equal(new TimeSpan(22, 0, 0), Items[0].start_time);
            Assert.InRange((DateTime.Now.TimeOfDay - Items[1].start_time).TotalMinutes, 0, 1);
        }

        [Fact]
        public void DeleteRemovesALoadedWindowAndCancelStoresNothing()
        {
            Save("Lunch", "13:30", "14:00");
            Run("back");
            Save("Night", "22:00", "07:00");

            // Row 0 is "Lunch", and DELETE on a loaded row removes it and returns to the list.
            string screen = Run("item list 0", "tap stopServiceButton");
            Assert.Equal("Night", Items.Single().title);
            Assert.StartsWith("== SecondActivity", screen);
            Run("back", "back", "back");
            // On a blank form, stopServiceButton is CANCEL: it shows the list and adds no row.
            Assert.StartsWith("== SecondActivity", Run("tap stopServiceButton"));
            Assert.Single(Items);
            Assert.Equal(0, WakeLocks);
        }
    }
}
