// Stand-in for the Android platform (Mono.Android): activities, intents, receivers, alarms,
// power, audio and notifications, run in-process on one thread. Device holds the phone's state.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// The phone itself: back stack, posted work, pending alarms, system services, what is on
    /// top of the screen and what the phone reported (toasts, notifications, links, shares).
    /// </summary>
    public static class Device
    {
        public static Assembly App;
        public static List<Activity> Stack = new List<Activity>();
        public static List<string> Reports = new List<string>();
        public static Queue<Action> Posted = new Queue<Action>();
        public static Dictionary<string, (long At, DateTime Wall, PendingIntent Intent)> Alarms = new Dictionary<string, (long, DateTime, PendingIntent)>();
        public static Dictionary<string, object> Services;
        public static Dialog Dialog;
        public static Com.Facebook.Ads.InterstitialAd Ad;
        public static Context Context = new Application();
        internal static Stopwatch Clock = Stopwatch.StartNew();

        public static Activity Top => Stack.LastOrDefault();

        /// <summary>
        /// Starts the phone afresh and launches the app's MainLauncher activity.
        /// </summary>
        public static void Boot(Assembly app)
        {
            App = app;
            Stack.Clear();
            Reports.Clear();
            Posted.Clear();
            Alarms.Clear();
            Dialog = null;
            Ad = null;
            Clock = Stopwatch.StartNew();
            Services = new Dictionary<string, object>
            {
                [Context.PowerService] = new PowerManager(),
                [Context.AlarmService] = new AlarmManager(),
                [Context.AudioService] = new AudioManager(),
                [Context.NotificationService] = new NotificationManager(),
            };
            Start(new Intent(Context, app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
            Settle();
        }

        internal static void Start(Intent intent)
        {
            // Each intent with a component creates a new instance and pushes it onto the stack at
            // once. Launch modes and intent flags are not honored, and no manifest is consulted.
            if (intent.Component != null)
            {
                ((Activity)Activator.CreateInstance(intent.Component, true)).Launch(intent);
            }
            else if (intent.Action == Intent.ActionView && (intent.Data.Scheme == "http" || intent.Data.Scheme == "https"))
            {
                Reports.Add("browser opens " + intent.Data);
            }
            else if (intent.Action == Intent.ActionChooser)
            {
                Reports.Add("share sheet: " + ((Intent)intent.Extras[Intent.ExtraIntent]).GetStringExtra(Intent.ExtraText));
            }
            else
            {
                throw new ActivityNotFoundException("No Activity found to handle " + intent.Action + " " + intent.Data);
            }
        }

        /// <summary>
        /// The back key: closes the interstitial, else the dialog, else goes to the activity.
        /// </summary>
        public static void Back()
        {
            if (Ad != null)
            {
                Ad.Close();
            }
            else if (Dialog != null)
            {
                Dialog.Dismiss();
            }
            else
            {
                Top?.OnBackPressed();
            }
        }

        /// <summary>
        /// A system broadcast, delivered to each receiver whose IntentFilter names the action.
        /// </summary>
        public static void Broadcast(string action)
        {
            foreach (Type type in App.GetTypes().Where(t => t.GetCustomAttribute<IntentFilterAttribute>()?.Actions.Contains(action) == true))
            {
                ((BroadcastReceiver)Activator.CreateInstance(type, true)).OnReceive(Context, new Intent(action));
            }
        }

        /// <summary>
        /// Runs what was posted and the alarms due now or within a second.
        /// </summary>
        public static void Settle()
        {
            while (true)
            {
                while (Posted.Count > 0)
                {
                    Posted.Dequeue()();
                }
                if (!FireNext(SystemClock.ElapsedRealtime() + 1000))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Lets time pass; the alarms that come due fire on time.
        /// </summary>
        public static void Wait(double seconds)
        {
            long end = SystemClock.ElapsedRealtime() + (long)(seconds * 1000);
            while (FireNext(end))
            {
                Settle();
            }
            Sleep(end);
        }

        static bool FireNext(long until)
        {
            var due = Alarms.OrderBy(a => a.Value.At).FirstOrDefault(a => a.Value.At <= until);
            if (due.Key == null)
            {
                return false;
            }
            Sleep(due.Value.At);
            Alarms.Remove(due.Key);
            Intent intent = due.Value.Intent.Intent;
            ((BroadcastReceiver)Activator.CreateInstance(intent.Component, true)).OnReceive(Context, intent);
            return true;
        }

        static void Sleep(long until)
        {
            long left = until - SystemClock.ElapsedRealtime();
            if (left > 0)
            {
                System.Threading.Thread.Sleep((int)left);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            this.Actions = actions;
        }

        public string[] Actions { get; }
    }

    public class Application : Context
    {
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public View Content { get; private set; }
        public Menu OptionsMenu { get; private set; }
        public FragmentManager FragmentManager => new FragmentManager { Activity = this };
        public LayoutInflater LayoutInflater => new LayoutInflater();
        public MenuInflater MenuInflater => new MenuInflater();

        /// <summary>
        /// OnCreate gets a null bundle, and OnCreateOptionsMenu runs straight after it, with no
        /// OnStart or OnResume. On Android, startActivity returns before the new activity is
        /// created.
        /// </summary>
        internal void Launch(Intent intent)
        {
            Device.Stack.Add(this);
            this.Intent = intent;
            OnCreate(null);
            this.OptionsMenu = new Menu();
            OnCreateOptionsMenu(this.OptionsMenu);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Neither OnSaveInstanceState nor OnNewIntent is ever called here.
        /// </summary>
        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        public void SetContentView(int layoutResId)
        {
            this.Content = Resources.Inflate(layoutResId);
        }

        public T FindViewById<T>(int id) where T : View => this.Content.FindViewById<T>(id);

        public void StartActivity(Intent intent) => Device.Start(intent);

        /// <summary>
        /// Removes the activity at once without OnPause or OnDestroy, unlike Android, where
        /// finishing is asynchronous.
        /// </summary>
        public void Finish() => Device.Stack.Remove(this);

        public void FinishAffinity() => Device.Stack.Clear();
    }

    public class FragmentManager
    {
        internal Activity Activity;
    }

    public class DialogFragment
    {
        public Activity Activity { get; private set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => null;

        public void Show(FragmentManager manager, string tag)
        {
            this.Activity = manager.Activity;
            // Builds the dialog immediately and never calls OnCreate. On Android, Show commits a
            // fragment transaction, and OnCreate runs before OnCreateDialog.
            OnCreateDialog(null).Show();
        }
    }

    public class Dialog
    {
        public void Show() => Device.Dialog = this;

        public void Dismiss()
        {
            if (Device.Dialog == this)
            {
                Device.Dialog = null;
            }
        }
    }

    public class AlertDialog : Dialog
    {
        public View View { get; private set; }
        public string[] Buttons { get; } = new string[2];
        readonly EventHandler<DialogClickEventArgs>[] handlers = new EventHandler<DialogClickEventArgs>[2];

        /// <summary>
        /// Presses the positive (OK) or the negative button; the dialog then closes.
        /// </summary>
        public void Press(bool positive)
        {
            int which = positive ? 0 : 1;
            this.handlers[which]?.Invoke(this, new DialogClickEventArgs());
            Dismiss();
        }

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetView(View view)
            {
                this.dialog.View = view;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(0, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(1, text, handler);

            Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                this.dialog.Buttons[which] = text;
                this.dialog.handlers[which] = handler;
                return this;
            }

            /// <summary>
            /// Returns the same dialog on every call, unlike Android, which builds a new
            /// AlertDialog on each Create.
            /// </summary>
            public AlertDialog Create() => this.dialog;
        }
    }

    public class TimePickerDialog : Dialog
    {
        readonly IOnTimeSetListener listener;

        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
        {
            this.listener = listener;
            this.Time = new TimeSpan(hourOfDay, minute, 0);
        }

        public TimeSpan Time { get; }

        /// <summary>
        /// Picks a time; the listener gets it and the dialog closes.
        /// </summary>
        public void Pick(int hourOfDay, int minute)
        {
            Dismiss();
            this.listener.OnTimeSet(new Android.Widget.TimePicker(), hourOfDay, minute);
        }

        public interface IOnTimeSetListener
        {
            void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
    }

    public class PendingIntent
    {
        public Intent Intent { get; private set; }
        public string Key { get; private set; }

        /// <summary>
        /// Flags are ignored, and the key is only the target type and request code. Android also
        /// matches the intent's action, data, type and categories. An intent without a component
        /// throws here.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { Intent = intent, Key = intent.Component.FullName + "#" + requestCode };
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        ElapsedRealtimeWakeup = 2,
    }

    /// <summary>
    /// One pending alarm a PendingIntent; a new one for the same target and request code replaces it.
    /// </summary>
    public class AlarmManager
    {
        /// <summary>
        /// Every alarm fires exactly on time, although Android treats Set as inexact. The three
        /// setters here behave alike.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            long now = SystemClock.ElapsedRealtime();
            DateTime wall = type == AlarmType.RtcWakeup ? DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis).LocalDateTime : DateTime.Now.AddMilliseconds(triggerAtMillis - now);
            Device.Alarms[operation.Key] = (now + (long)(wall - DateTime.Now).TotalMilliseconds, wall, operation);
        }

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);

        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
    }

    public class Notification
    {
        internal string Title;
        internal string Text;

        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            /// <summary>
            /// The icon is ignored.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title)
            {
                this.notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                this.notification.Text = text;
                return this;
            }

            public Notification Build() => this.notification;
        }
    }

    public class NotificationManager
    {
        /// <summary>
        /// The id is ignored, so each call adds a report. Android replaces an earlier notification
        /// posted with the same id.
        /// </summary>
        public void Notify(int id, Notification notification) => Device.Reports.Add("notification: " + notification.Title + ": " + notification.Text);
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    public abstract class Context
    {
        public const string PowerService = "power";
        public const string AlarmService = "alarm";
        public const string AudioService = "audio";
        public const string NotificationService = "notification";

        /// <summary>
        /// An unknown name throws KeyNotFoundException here, unlike Android, which returns null.
        /// </summary>
        public object GetSystemService(string name) => Android.App.Device.Services[name];
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        public Intent(string action)
        {
            this.Action = action;
        }

        public Intent(string action, Android.Net.Uri data) : this(action)
        {
            this.Data = data;
        }

        public Intent(Context packageContext, Type type)
        {
            this.Component = type;
        }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public Type Component { get; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public string GetStringExtra(string name) => this.Extras.GetValueOrDefault(name) as string;

        public Intent PutExtra(string name, string value)
        {
            this.Extras[name] = value;
            return this;
        }

        /// <summary>
        /// The MIME type is ignored.
        /// </summary>
        public Intent SetType(string type) => this;

        /// <summary>
        /// The title is ignored. Android puts it in the chooser's title extra.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtraIntent(target);

        Intent PutExtraIntent(Intent target)
        {
            this.Extras[ExtraIntent] = target;
            return this;
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        M = 23,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at M.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
        }
    }

    public static class SystemClock
    {
        /// <summary>
        /// Milliseconds since the phone started.
        /// </summary>
        public static long ElapsedRealtime() => Android.App.Device.Clock.ElapsedMilliseconds;
    }

    public enum WakeLockFlags
    {
        Partial = 1,
    }

    /// <summary>
    /// Wake locks only count how many are held.
    /// </summary>
    public class PowerManager
    {
        public int Held;

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock { Manager = this };

        public class WakeLock
        {
            internal PowerManager Manager;

            public void Acquire() => this.Manager.Held++;

            /// <summary>
            /// Release can take the count below zero. Android throws when a reference-counted lock
            /// that is not held is released.
            /// </summary>
            public void Release() => this.Manager.Held--;
        }
    }
}

namespace Android.Media
{
    public enum Stream
    {
        Ring = 2,
    }

    public enum RingerMode
    {
        Silent = 0,
        Vibrate = 1,
        Normal = 2,
    }

    [Flags]
    public enum VolumeNotificationFlags
    {
        None = 0,
    }

    /// <summary>
    /// The ringer: mode (starts normal) and ring volume, from 0 to 15.
    /// </summary>
    public class AudioManager
    {
        readonly Dictionary<Stream, int> volumes = new Dictionary<Stream, int> { [Stream.Ring] = 5 };

        /// <summary>
        /// Any mode is accepted. Newer Android releases throw SecurityException when a change
        /// toggles Do Not Disturb without that access.
        /// </summary>
        public RingerMode RingerMode { get; set; } = RingerMode.Normal;

        /// <summary>
        /// Fixed at 15. On Android the maximum depends on the device.
        /// </summary>
        public int GetStreamMaxVolume(Stream streamType) => 15;

        public int GetStreamVolume(Stream streamType) => this.volumes[streamType];

        public void SetStreamVolume(Stream streamType, int index, VolumeNotificationFlags flags)
        {
            this.volumes[streamType] = Math.Clamp(index, 0, GetStreamMaxVolume(streamType));
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// A string without ':' gives the whole text as the scheme, unlike Android, which returns
        /// null for a relative URI.
        /// </summary>
        public string Scheme => this.text.Split(':')[0];

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => this.text;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            this.FullName = fullName;
        }

        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android
{
    /// <summary>
    /// The platform's own resources that the app names.
    /// </summary>
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }

        public static class Drawable
        {
            public const int IcLockSilentMode = 17301551;
        }
    }
}
