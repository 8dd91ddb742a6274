using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Media;
using App2;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App2.Tests
{
    /// <summary>
    /// Each test starts a new phone on an emptied database of the tests' own.
    /// </summary>
    public abstract class PhoneTest
    {
        static readonly string Home = Path.Combine(Path.GetTempPath(), "app2-tests");

        protected readonly Phone Phone;

        protected PhoneTest()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            this.Phone = new Phone();
            App.Database.GetItemsAsync().Wait();
            using (var db = new SQLiteConnection(Path.Combine(Home, "Documents", "ScheduleSilencer.db3")))
            {
                db.Execute("delete from TimeTable");
                db.Execute("delete from General");
            }
        }

        protected static List<TimeTable> Items => App.Database.GetItemsAsync().Result;

        protected static AudioManager Audio => (AudioManager)Device.Context.GetSystemService(Context.AudioService);

        protected static int WakeLocks => ((Android.OS.PowerManager)Device.Context.GetSystemService(Context.PowerService)).Held;

        /// <summary>
        /// Types the phone's commands and returns what it then reports and shows.
        /// </summary>
        protected string Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                this.Phone.Run(line);
            }
            return this.Phone.Screen();
        }

        /// <summary>
        /// Saves a window from the form, picking start and end as hh:mm when given.
        /// </summary>
        protected string Save(string title, string start = null, string end = null)
        {
            if (start != null)
            {
                Run("tap main_startTimeSelectorTextView", "time " + start, "tap main_endTimeSelectorTextView", "time " + end);
            }
            return Run("type textTitle " + title, "tap startServiceButton");
        }

        protected static string At(double hoursFromNow) => DateTime.Now.AddHours(hoursFromNow).ToString("HH:mm");
    }
}
