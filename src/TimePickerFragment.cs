using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace App2
{
    /// <summary>
    /// Time picker dialog that hands the chosen time to the callback given at creation.
    /// </summary>
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public static readonly string TAG = "MyTimePickerFragment";
        /// <summary>
        /// Starts as a no-op so OnTimeSet never calls null; a fragment rebuilt by the system
        /// without NewInstance keeps this no-op.
        /// </summary>
        Action<DateTime> timeSelectedHandler = delegate { };

        public static TimePickerFragment NewInstance(Action<DateTime> onTimeSelected)
        {
            TimePickerFragment frag = new TimePickerFragment();
            frag.timeSelectedHandler = onTimeSelected;
            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currentTime = System.DateTime.Now;
            // The picker is fixed to 12-hour mode whatever the device setting.
            bool is24HourFormat = false;
            TimePickerDialog dialog = new TimePickerDialog(Activity,
                this, currentTime.Hour, currentTime.Minute, is24HourFormat);
            return dialog;
        }

        public void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            DateTime currentTime = System.DateTime.Now;
            // Only hour and minute matter; today's date is attached because callers keep the time
            // of day alone.
            DateTime selectedTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day,
                                                                                    hourOfDay, minute, 0); // seconds always 0
            timeSelectedHandler(selectedTime);
        }
    }
}
