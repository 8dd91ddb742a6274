// Stand-in for the Android platform's views and widgets and the support libraries' ones
// (Mono.Android, Xamarin.Android.Support.*): layouts and menus are read from the app's
// Resources/layout and Resources/menu files, found by name through the app's Resource class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Widget;

namespace Android.Views
{
    public class View
    {
        public int Id { get; set; }
        public string IdName { get; set; }

        public event EventHandler Click;

        public virtual void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        public T FindViewById<T>(int id) where T : View => (T)Descendants().FirstOrDefault(v => v.Id == id);

        public IEnumerable<View> Descendants() => new[] { this }.Concat((this as ViewGroup)?.Children.SelectMany(c => c.Descendants()) ?? Enumerable.Empty<View>());
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public void AddView(View child) => this.Children.Add(child);
    }

    public interface IMenuItem
    {
        string TitleFormatted { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
    }

    public class Menu : IMenu
    {
        public List<IMenuItem> Items { get; } = new List<IMenuItem>();

        public IMenuItem Add(string title)
        {
            var item = new MenuItem(title);
            this.Items.Add(item);
            return item;
        }

        public IMenuItem Find(string title) => this.Items.FirstOrDefault(i => i.TitleFormatted == title) ?? throw new ArgumentException("no menu item " + title);

        class MenuItem : IMenuItem
        {
            public MenuItem(string title)
            {
                this.TitleFormatted = title;
            }

            public string TitleFormatted { get; }
        }
    }

    public class MenuInflater
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            // Only each item's title is read. Ids, icons, groups and submenus are ignored.
            foreach (XElement item in Resources.Load("menu", "Menu", menuRes).Elements())
            {
                menu.Add(Resources.Attr(item, "title"));
            }
        }
    }

    public class LayoutInflater
    {
        /// <summary>
        /// The root is ignored and the view is never attached to it. Android attaches to a non-null
        /// root and returns that root.
        /// </summary>
        public View Inflate(int resource, ViewGroup root) => Resources.Inflate(resource);
    }

    /// <summary>
    /// Reads the app's resource files; a missing file, name, id or view type throws.
    /// </summary>
    static class Resources
    {
        static Type Kind(string kind)
        {
            var designer = Device.App.GetCustomAttribute<ResourceDesignerAttribute>();
            return Device.App.GetType(designer.FullName + "+" + kind, true);
        }

        internal static XElement Load(string folder, string kind, int id)
        {
            FieldInfo field = Kind(kind).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id) ?? throw new InvalidOperationException("Resources$NotFoundException: " + kind + " " + id);
            return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", folder, field.Name + ".xml")).Root;
        }

        internal static string Attr(XElement element, string name) => element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        internal static View Inflate(int layout) => Build(Load("layout", "Layout", layout));

        static View Build(XElement element)
        {
            string tag = element.Name.LocalName;
            // Unqualified tags are looked up only in Android.Widget, whereas Android's inflater
            // also tries other platform packages.
            string name = tag.Contains('.') ? string.Join(".", tag.Split('.').Select(s => char.ToUpper(s[0]) + s.Substring(1))) : "Android.Widget." + tag;
            var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType(name, true));
            string id = Attr(element, "id");
            if (id != null)
            {
                view.IdName = id.Substring(id.IndexOf('/') + 1);
                view.Id = (int)(Kind("Id").GetField(view.IdName) ?? throw new InvalidOperationException("no id " + id)).GetValue(null);
            }
            // The text is set literally. A resource reference such as @string/name is not resolved
            // as Android would resolve it.
            string text = Attr(element, "text");
            if (text != null)
            {
                ((TextView)view).Text = text;
            }
            if (Attr(element, "checked") == "true")
            {
                ((CompoundButton)view).Checked = true;
            }
            string menu = Attr(element, "menu");
            if (menu != null)
            {
                var navigation = (NavigationView)view;
                new MenuInflater().Inflate((int)Kind("Menu").GetField(menu.Substring(6)).GetValue(null), navigation.Menu);
            }
            foreach (XElement child in element.Elements())
            {
                ((ViewGroup)view).AddView(Build(child));
            }
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
    }

    public class TextView : View
    {
        public string Text { get; set; } = "";
    }

    public class EditText : TextView
    {
        /// <summary>
        /// Does nothing: the cursor is not moved and no range is checked.
        /// </summary>
        public void SetSelection(int index)
        {
        }
    }

    public class Button : TextView
    {
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => this.isChecked;
            set
            {
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
                }
            }
        }

        public void Toggle() => this.Checked = !this.Checked;

        public override void PerformClick()
        {
            Toggle();
            base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
        }
    }

    public class CheckBox : CompoundButton
    {
    }

    public class SeekBar : View
    {
        int progress;

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public int Max { get; set; } = 100;

        public int Progress
        {
            get => this.progress;
            set
            {
                value = Math.Clamp(value, 0, this.Max);
                if (this.progress != value)
                {
                    this.progress = value;
                    ProgressChanged?.Invoke(this, new ProgressChangedEventArgs());
                }
            }
        }

        public class ProgressChangedEventArgs : EventArgs
        {
        }
    }

    public class TimePicker : View
    {
    }

    public interface IListAdapter
    {
        int Count { get; }

        object GetItem(int position);
    }

    public class ArrayAdapter<T> : IListAdapter
    {
        readonly IList<T> objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.objects = objects;
        }

        public int Count => this.objects.Count;

        public object GetItem(int position) => this.objects[position];
    }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position)
            {
                this.Position = position;
            }

            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        public IListAdapter Adapter { get; set; }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast
    {
        string text;

        /// <summary>
        /// The duration is ignored.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Device.Reports.Add("toast: " + this.text);
    }
}

namespace Android.Support.V4.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
    }
}

namespace Android.Support.V4.Widget
{
    using Android.Views;

    public class DrawerLayout : ViewGroup
    {
        bool open;

        /// <summary>
        /// The listener is ignored, and opening or closing takes effect at once, with no animation
        /// or callbacks.
        /// </summary>
        public void AddDrawerListener(IDrawerListener listener)
        {
        }

        public bool IsDrawerOpen(int gravity) => this.open;

        public void OpenDrawer(int gravity) => this.open = true;

        public void CloseDrawer(int gravity) => this.open = false;

        public interface IDrawerListener
        {
        }
    }
}

namespace Android.Support.Design.Widget
{
    using Android.Views;

    /// <summary>
    /// The drawer's menu, read from its app:menu resource.
    /// </summary>
    public class NavigationView : View
    {
        IOnNavigationItemSelectedListener listener;

        public Menu Menu { get; } = new Menu();

        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => this.listener = listener;

        public void Select(string title) => this.listener.OnNavigationItemSelected(this.Menu.Find(title));

        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem item);
        }
    }
}

namespace Android.Support.V7.Widget
{
    using Android.Views;

    public class Toolbar : ViewGroup
    {
    }

    public class SwitchCompat : CompoundButton
    {
    }
}

namespace Android.Support.V7.App
{
    using Android.Support.V4.Widget;
    using Android.Support.V7.Widget;

    public class AppCompatActivity : Activity
    {
        /// <summary>
        /// Does nothing, so no action bar is set.
        /// </summary>
        public void SetSupportActionBar(Toolbar toolbar)
        {
        }
    }

    public class ActionBarDrawerToggle : DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
        }

        /// <summary>
        /// Does nothing, so no toggle is drawn or synced.
        /// </summary>
        public void SyncState()
        {
        }
    }
}
