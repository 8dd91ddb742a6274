// The phone: a console stand-in for the Android device. It starts the app's MainLauncher
// activity, takes one command a line and prints what the phone reports and shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Com.Facebook.Ads;

public class Phone
{
    public Phone()
    {
        // The app's files folder (Personal), which a phone always has.
        Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
        Device.Boot(Assembly.Load("App2"));
    }

    public static void Main()
    {
        var phone = new Phone();
        Console.Write(phone.Screen());
        string line;
        while (Device.Top != null && (line = Console.ReadLine()) != null)
        {
            try
            {
                phone.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            Console.Write(phone.Screen());
        }
    }

    /// <summary>
    /// Carries out one command, then runs what was posted and the alarms that are due.
    /// </summary>
    public void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        string[] args = arg.Split(' ', 2);
        switch (words[0])
        {
            case "show":
                break;
            case "tap":
                Find(arg).PerformClick();
                break;
            case "type":
                ((EditText)Find(args[0])).Text = args.Length > 1 ? args[1] : "";
                break;
            case "check":
                ((CompoundButton)Find(arg)).Toggle();
                break;
            case "seek":
                ((SeekBar)Find(args[0])).Progress = int.Parse(args[1]);
                break;
            case "item":
                ((ListView)Find(args[0])).PerformItemClick(int.Parse(args[1]));
                break;
            case "time":
                TimeSpan time = TimeSpan.Parse(arg);
                ((TimePickerDialog)Device.Dialog).Pick(time.Hours, time.Minutes);
                break;
            case "ok":
            case "cancel":
                ((AlertDialog)Device.Dialog).Press(words[0] == "ok");
                break;
            case "drawer":
                Views().OfType<DrawerLayout>().First().OpenDrawer(GravityCompat.Start);
                if (arg != "")
                {
                    Views().OfType<NavigationView>().First().Select(arg);
                }
                break;
            case "option":
                Device.Top.OnOptionsItemSelected(Device.Top.OptionsMenu.Find(arg));
                break;
            case "back":
                Device.Back();
                break;
            case "broadcast":
                Device.Broadcast(arg);
                break;
            case "wait":
                Device.Wait(double.Parse(arg));
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        Device.Settle();
    }

    /// <summary>
    /// The views of the open dialog, else of the top activity.
    /// </summary>
    IEnumerable<View> Views() => (Device.Dialog as AlertDialog)?.View.Descendants() ?? Device.Top.Content.Descendants();

    public View Find(string id) => Views().FirstOrDefault(v => v.IdName == id) ?? throw new ArgumentException("no view " + id);

    /// <summary>
    /// What was reported since the last call, then the screen.
    /// </summary>
    public string Screen()
    {
        var s = new StringBuilder();
        foreach (string report in Device.Reports)
        {
            s.AppendLine("* " + report);
        }
        Device.Reports.Clear();
        if (Device.Top == null)
        {
            return s.AppendLine("(the app is closed)").ToString();
        }
        var audio = (AudioManager)Device.Context.GetSystemService(Context.AudioService);
        s.AppendLine($"== {Device.Top.GetType().Name} | ringer {audio.RingerMode}, ring volume {audio.GetStreamVolume(Stream.Ring)}/{audio.GetStreamMaxVolume(Stream.Ring)}, wake locks {((Android.OS.PowerManager)Device.Context.GetSystemService(Context.PowerService)).Held}");
        foreach (var alarm in Device.Alarms.Values)
        {
            s.AppendLine($"alarm: {alarm.Intent.Intent.Component.Name} at {alarm.Wall:HH:mm:ss}");
        }
        Print(s, Device.Top.Content);
        if (Device.Dialog is AlertDialog alert)
        {
            s.AppendLine($"-- dialog [{alert.Buttons[0]}] [{alert.Buttons[1]}]");
            Print(s, alert.View);
        }
        if (Device.Dialog is TimePickerDialog picker)
        {
            s.AppendLine($"-- time picker at {picker.Time:hh\\:mm}");
        }
        if (Device.Ad != null)
        {
            s.AppendLine("-- interstitial ad (back closes it)");
        }
        return s.ToString();
    }

    static void Print(StringBuilder s, View root)
    {
        bool drawerOpen = false;
        foreach (View v in root.Descendants())
        {
            drawerOpen |= v is DrawerLayout d && d.IsDrawerOpen(GravityCompat.Start);
            string text = v switch
            {
                CompoundButton c => $"\"{c.Text}\" [{(c.Checked ? "x" : " ")}]",
                TextView t => $"\"{t.Text}\"",
                SeekBar b => $"{b.Progress}/{b.Max}",
                AdView => "banner ad (placeholder)",
                NavigationView n => drawerOpen ? "drawer open: " + string.Join(" | ", n.Menu.Items.Select(i => i.TitleFormatted)) : null,
                _ => "",
            };
            if ((v.IdName != null || v is AdView) && text != null)
            {
                s.AppendLine($"  {v.IdName ?? "banner"}: {v.GetType().Name} {text}");
            }
            if (v is ListView list)
            {
                for (int i = 0; i < list.Adapter.Count; i++)
                {
                    s.AppendLine($"    {i}: {list.Adapter.GetItem(i)}");
                }
            }
        }
    }
}
