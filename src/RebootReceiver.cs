using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using SilentScheduler;


namespace App2
{
    /// <summary>
    /// Reschedules the AlarmReceiver alarm after boot, app update and charger plug or unplug, since
    /// pending alarms do not survive a restart.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    [IntentFilter(new string[] {
      "android.intent.action.BOOT_COMPLETED",
      "android.intent.action.ACTION_POWER_CONNECTED",
      "android.intent.action.ACTION_POWER_DISCONNECTED",
      "android.intent.action.MY_PACKAGE_REPLACED"
  })]
    class RebootReceiver : BroadcastReceiver
    {

        public override void OnReceive(Context context, Intent intent)
        {
            PowerManager power = (PowerManager)context.GetSystemService(Context.PowerService);
            PowerManager.WakeLock wakeLock = power.NewWakeLock(WakeLockFlags.Partial, "MyWakeLock");
            wakeLock.Acquire();

            var alarmIntent = new Intent(context, typeof(AlarmReceiver));
            // Same request code and target as the activity's alarm, so all paths share one pending
            // alarm.
            PendingIntent pi = PendingIntent.GetBroadcast(context, 0, alarmIntent, PendingIntentFlags.UpdateCurrent);
            AlarmManager manager = (AlarmManager)context.GetSystemService(Context.AlarmService);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                manager.SetExactAndAllowWhileIdle(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + 5, pi);
            }
            else
            {
                // Below API 23 plain Set is used here, unlike the activity, so delivery may be
                // batched later than 5 milliseconds.
                manager.Set(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + 5, pi);
            }
            wakeLock.Release();
        }
    }
}
