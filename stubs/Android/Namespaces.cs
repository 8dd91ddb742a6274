// Stand-in for the Android platform: one empty type, named as on the platform, for each
// namespace that the app imports and uses nothing of.
namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
    }
}

namespace Android.Content.PM
{
    public class PackageManager
    {
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager
    {
    }
}

namespace Android.Preferences
{
    public class PreferenceManager
    {
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat
    {
    }
}

namespace Android.Support.V4.OS
{
    public class ParcelableCompat
    {
    }
}

namespace Android.Telephony
{
    public class TelephonyManager
    {
    }
}

namespace Android.Util
{
    public class Log
    {
    }
}

namespace Android.Views.Animations
{
    public class Animation
    {
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager
    {
    }
}

namespace Java.Lang.Reflect
{
    public class Method
    {
    }
}

namespace Java.Net
{
    public class URL
    {
    }
}

namespace Java.Util
{
    public class Locale
    {
    }
}
