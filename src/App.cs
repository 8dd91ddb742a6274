using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using App2.Data;

namespace App2
{
    /// <summary>
    /// Holds the one database of the process and the screen that lists the saved windows.
    /// </summary>
    public static class App
    {
        static ScheduleSilencerDatabase database;

        /// <summary>
        /// Opened on first use, on a file in the app's files folder.
        /// </summary>
        public static ScheduleSilencerDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new ScheduleSilencerDatabase(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ScheduleSilencer.db3"));
                }
                return database;
            }
        }

        /// <summary>
        /// Lists the saved windows, one row each; a tapped row opens it in MainActivity by its id.
        /// </summary>
        [Activity(Label = "@string/app_name", Theme = "@style/AppTheme")]
        public class SecondActivity : AppCompatActivity
        {
            private List<TimeTable> items;

            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.activity_list);

                this.items = App.Database.GetItemsAsync().Result;
                List<string> rows = this.items.Select(i => i.title + "  " + DateTime.Today.Add(i.start_time).ToString("hh:mm tt") + " - " + DateTime.Today.Add(i.end_time).ToString("hh:mm tt") + "  " + i.repeat).ToList();

                ListView list = FindViewById<ListView>(Resource.Id.list);
                list.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, rows);
                list.ItemClick += List_ItemClick;
            }

            private void List_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
            {
                var intent = new Intent(this, typeof(MainActivity));
                intent.PutExtra("id", this.items[e.Position].id.ToString());
                this.StartActivity(intent);
            }
        }
    }
}
