/*
 * Day-of-week picker shown as an alert dialog. OnCreateDialog inflates a layout with seven
 * checkboxes and keeps references to them. The OK handler reads those boxes, builds a summary
 * string, hands it to the host MainActivity through SetText and dismisses the dialog. Cancel only
 * dismisses, so nothing is reported back. The checkbox fields are set only inside OnCreateDialog,
 * so the handlers depend on it having run.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using App2.View_Model;

namespace App2
{
    public class ServiceDialog : DialogFragment
    {
        protected CheckBox CheckSunday;
        protected CheckBox CheckMonday;
        protected CheckBox CheckTuesday;
        protected CheckBox CheckWednesday;
        protected CheckBox CheckThursday;
        protected CheckBox CheckFriday;
        protected CheckBox CheckSaturday;



        public static ServiceDialog NewInstance()
        {
            var frag = new ServiceDialog();
            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var builder = new AlertDialog.Builder(Activity);

            View view = Activity.LayoutInflater.Inflate(Resource.Layout.activity_multicheckbox, null);

            // When inflation yields null, no view or buttons are attached, so the handlers that
            // read the checkbox fields can never run while those fields are unset.
            if (view != null)
            {

                CheckSunday = view.FindViewById<CheckBox>(Resource.Id.sundayCheckBox);
                CheckMonday = view.FindViewById<CheckBox>(Resource.Id.mondayCheckBox);
                CheckTuesday = view.FindViewById<CheckBox>(Resource.Id.tuesdayCheckBox);
                CheckWednesday = view.FindViewById<CheckBox>(Resource.Id.wednesdayCheckBox);
                CheckThursday = view.FindViewById<CheckBox>(Resource.Id.thursdayCheckBox);
                CheckFriday = view.FindViewById<CheckBox>(Resource.Id.fridayCheckBox);
                CheckSaturday = view.FindViewById<CheckBox>(Resource.Id.satCheckBox);




                builder.SetView(view);
                builder.SetPositiveButton("OK", HandlePositiveButtonClick);
                builder.SetNegativeButton("Cancel", HandleNegativeButtonClick);


            }
            return builder.Create();
        }

        void HandlePositiveButtonClick(object sender, DialogClickEventArgs e)
        {
            AlertDialog dialog = (AlertDialog)sender;
           // Each checked day appends its abbreviation plus a comma and a space, in
           // Sunday-to-Saturday order. For example, Monday and Wednesday give "Mon, Wed, ".
           string value = "";
            if (CheckSunday.Checked)
            {
                value += "Sun, ";
            }
            if (CheckMonday.Checked)
            {
                value += "Mon, ";
            }
            if (CheckTuesday.Checked)
            {
                value += "Tue, ";
            }
            if (CheckWednesday.Checked)
            {
                value += "Wed, ";
            }
            if (CheckThursday.Checked)
            {
                value += "Thu, ";
            }
            if (CheckFriday.Checked)
            {
                value += "Fri, ";
            }
            if (CheckSaturday.Checked)
            {
                value += "Sat, ";
            }
            // All seven checked replaces the list with "Every Day", and none checked gives
            // "Never". The trimming branch below therefore only sees a non-empty string, so
            // Length-2 cannot go negative.
            if (CheckSunday.Checked && CheckMonday.Checked && CheckTuesday.Checked && CheckWednesday.Checked && CheckThursday.Checked && CheckFriday.Checked && CheckSaturday.Checked)
            {
                value = "Every Day";
            }else if (!CheckSunday.Checked && !CheckMonday.Checked && !CheckTuesday.Checked && !CheckWednesday.Checked && !CheckThursday.Checked && !CheckFriday.Checked && !CheckSaturday.Checked)
            {
                value = "Never";
            }
            else
            {
                // Drops the trailing ", " so "Mon, Wed, " becomes "Mon, Wed". The result then goes
                // to the host activity, which must be a MainActivity or the cast throws
                // InvalidCastException.
                value =value.Substring(0,value.Length-2);
            }
            ((MainActivity)this.Activity).SetText(value);


            dialog.Dismiss();
        }

        void HandleNegativeButtonClick(object sender, DialogClickEventArgs e)
        {
            AlertDialog dialog = (AlertDialog)sender;
            dialog.Dismiss();
        }

    }
}
