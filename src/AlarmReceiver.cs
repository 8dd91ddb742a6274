using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using App2;
using App2.View_Model;

namespace SilentScheduler
{
    /// <summary>
    /// Recomputes the schedule each time its alarm fires: silences or vibrates the ringer inside an
    /// active window, restores it once no window is active, and sets its own next alarm at the
    /// nearest coming start or end of any window.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    public class AlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            General general = App.Database.GetGeneralAsync().Result ?? new General();
            List<TimeTable> items = App.Database.GetItemsAsync().Result;
            DateTime now = DateTime.Now;

            // With the scheduler off the ringer and the rows are left as they are.
            if (general.Scheduler)
            {
                AudioManager audioManager = (AudioManager)context.GetSystemService(Context.AudioService);
                TimeTable active = items.FirstOrDefault(i => IsActive(i, now));
                if (active != null)
                {
                    audioManager.RingerMode = active.IsViberate ? RingerMode.Vibrate : RingerMode.Silent;
                    if (active.state != "set")
                    {
                        active.state = "set";
                        App.Database.SaveItemAsync(active).Wait();
                        if (general.Notification)
                        {
                            Notify(context, active.title, "Silent until " + DateTime.Today.Add(active.end_time).ToString("hh:mm tt"));
                        }
                    }
                }
                else if (items.Any(i => i.state == "set"))
                {
                    audioManager.RingerMode = RingerMode.Normal;
                    audioManager.SetStreamVolume(Stream.Ring, general.Volume, VolumeNotificationFlags.None);
                    App.Database.UpdateAll("unset").Wait();
                    if (general.Notification)
                    {
                        Notify(context, "Ringer restored", "Ring volume " + general.Volume);
                    }
                }
            }

            // Each start and end comes next today if still ahead, else tomorrow.
            List<DateTime> changes = items.SelectMany(i => new[] { i.start_time, i.end_time })
                .Select(t => now.Date.Add(t) > now ? now.Date.Add(t) : now.Date.AddDays(1).Add(t)).ToList();
            if (changes.Count == 0)
            {
                return;
            }
            var alarmIntent = new Intent(context, typeof(AlarmReceiver));
            PendingIntent pi = PendingIntent.GetBroadcast(context, 0, alarmIntent, PendingIntentFlags.UpdateCurrent);
            AlarmManager manager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            long at = new DateTimeOffset(changes.Min()).ToUnixTimeMilliseconds();
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                manager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, at, pi);
            }
            else
            {
                manager.SetExact(AlarmType.RtcWakeup, at, pi);
            }
        }

        /// <summary>
        /// Active when the window repeats today ("Every Day", or a label holding today's "Sun".."Sat")
        /// and the time of day lies in [start, end); an end before the start runs over midnight.
        /// </summary>
        public static bool IsActive(TimeTable item, DateTime now)
        {
            if (item.repeat != "Every Day" && !item.repeat.Contains(now.DayOfWeek.ToString().Substring(0, 3)))
            {
                return false;
            }
            TimeSpan time = now.TimeOfDay;
            if (item.end_time < item.start_time)
            {
                return time >= item.start_time || time < item.end_time;
            }
            return time >= item.start_time && time < item.end_time;
        }

        private static void Notify(Context context, string title, string text)
        {
            Notification notification = new Notification.Builder(context)
                .SetSmallIcon(Android.Resource.Drawable.IcLockSilentMode)
                .SetContentTitle(title)
                .SetContentText(text)
                .Build();
            NotificationManager manager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            manager.Notify(0, notification);
        }
    }
}
