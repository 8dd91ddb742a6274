/*
 * Checks how saved windows drive the ringer, notifications and the next alarm, through saves, boot
 * and power broadcasts, and AlarmReceiver.IsActive called directly. Save without times keeps the
 * form's default window, which starts now and ends five minutes later, so it covers the current
 * time. At gives hh:mm times relative to now.
 */
using System;
using System.Linq;
using Android.App;
using Android.Media;
using SilentScheduler;
using Xunit;

namespace App2.Tests
{
    public class ScheduleTests : PhoneTest
    {
        /// <summary>
        /// The time of day of the single pending alarm; Single throws unless exactly one alarm is
        /// set.
        /// </summary>
        static TimeSpan Alarm => Device.Alarms.Values.Single().Wall.TimeOfDay;

        [Fact]
        public void AWindowCoveringNowSilencesOrVibratesNotifiesAndWakesAtItsEnd()
        {
            string screen = Save("Lunch");

            Assert.Contains("* notification: Lunch: Silent until", screen);
            Assert.Equal(RingerMode.Silent, Audio.RingerMode);
            Assert.Equal("set", Items.Single().state);
            // While the window is active, the alarm is set for its end.
            Assert.Equal(Items.Single().end_time, Alarm);
            // Turning vibrate on for the saved row switches the ringer from Silent to Vibrate.
            Run("item list 0", "check switchCompat", "tap startServiceButton");
            Assert.Equal(RingerMode.Vibrate, Audio.RingerMode);
        }

        [Fact]
        public void ABootBroadcastSetsTheAlarmAndTheReceiverSilences()
        {
            Save("Lunch");
            // A new phone stands for a reboot; the boot broadcast alone must set the alarm and
            // silence the ringer.
            var phone = new Phone();

            phone.Run("broadcast android.intent.action.BOOT_COMPLETED");
            Assert.Equal(RingerMode.Silent, Audio.RingerMode);
            Assert.Single(Device.Alarms);
            Assert.Equal(0, WakeLocks);
        }

        [Fact]
        public void OnceNoWindowIsActiveTheRingerIsRestoredToTheStoredVolume()
        {
            // The window ran from two hours ago until one hour ago, so nothing covers now.
            Save("Lunch", At(-2), At(-1));
            Run("back", "drawer Settings", "back", "seek seekBarVolume 3");
            // Every row is marked "set" and the ringer is made silent, as if the window had
            // silenced it, so the power broadcast must undo this.
            App.Database.UpdateAll("set").Wait();
            Audio.RingerMode = RingerMode.Silent;

            string screen = Run("broadcast android.intent.action.ACTION_POWER_CONNECTED");
            Assert.Equal((RingerMode.Normal, 3), (Audio.RingerMode, Audio.GetStreamVolume(Stream.Ring)));
            Assert.Contains("* notification: Ringer restored", screen);
            Assert.Equal("unset", Items.Single().state);
        }

        [Fact]
        public void WithTheSchedulerOffTheRingerIsLeftAloneButTheNextAlarmIsSet()
        {
            Run("drawer Settings", "back", "check Scheduler", "check Scheduler", "back");
            Save("Lunch");

            // The window covers now, yet the ringer stays Normal, while the alarm is still set at
            // the window's end.
            Assert.Equal(RingerMode.Normal, Audio.RingerMode);
            Assert.Equal(Items.Single().end_time, Alarm);
        }

        [Fact]
        public void TheNextAlarmIsTheNearestComingStartOrEnd()
        {
            // With now at 12:00 these are 10:00, 11:00, 13:00 and 16:00; Past is over, so the
            // nearest coming boundary is Soon's start at 13:00.
            string[] hours = { At(-2), At(-1), At(1), At(4) };
            Save("Past", hours[0], hours[1]);
            Run("back");
            Save("Soon", hours[2], hours[3]);
            Assert.Equal(hours[2], Alarm.ToString("hh\\:mm"));

            Run("item list 1", "tap stopServiceButton");
            // Once Soon is deleted, the nearest boundary is Past's start, which has already passed
            // today, so the alarm falls on tomorrow, after now.
            Assert.Equal(hours[0], Alarm.ToString("hh\\:mm"));
            Assert.True(Device.Alarms.Values.Single().Wall > DateTime.Now);
        }

        [Fact]
        public void AWindowIsActiveOnItsDaysInsideItsHoursAndAcrossMidnight()
        {
            // 14 December 2026 is a Monday, so the hour argument gives a Monday time.
            DateTime monday = new DateTime(2026, 12, 14);
            Func<string, int, int, int, bool> active = (repeat, start, end, hour) => AlarmReceiver.IsActive(
                new TimeTable { repeat = repeat, start_time = TimeSpan.FromHours(start), end_time = TimeSpan.FromHours(end) }, monday.AddHours(hour));

            Assert.True(active("Mon, Wed", 9, 17, 9));
            // The start hour counts as inside and the end hour as outside: 9 is active, 17 is not.
            Assert.False(active("Mon, Wed", 9, 17, 17));
            Assert.False(active("Tue, Wed", 9, 17, 10));
            Assert.False(active("Never", 9, 17, 10));
            // A window from 22 to 7 spans midnight: 23 and 6 fall inside and 12 falls outside.
            Assert.True(active("Every Day", 22, 7, 23));
            Assert.True(active("Every Day", 22, 7, 6));
            Assert.False(active("Every Day", 22, 7, 12));
        }
    }
}
