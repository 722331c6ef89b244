// Stand-in of the Android host (Mono.Android): the Java.Lang, Android.Runtime, OS, Content, Net,
// App, Graphics, Text, Locations and Webkit types that the app calls, behaving as Android does for
// them, so that the app runs here on Mono. Not Android itself; see Device.cs for the phone.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Java.Lang
{
	public class Object : Android.Runtime.IJavaObject { }
	public class Exception : System.Exception { }
}

namespace Android.Runtime
{
	public interface IJavaObject { }
	public static class Extensions
	{
		public static T JavaCast<T>(this IJavaObject o) where T : class, IJavaObject => (T)o;
	}
	public class GeneratedEnumAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Assembly)]
	public class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}
}

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
		}
	}
	public static class Resource
	{
		public static class Id { public const int Home = 16908332; }
		public static class Layout { public const int SimpleDropDownItem1Line = 17367050; }
	}
}

// Namespaces that the app imports and uses nothing of: one type each, as on Android.
namespace Android.Telephony { public class TelephonyManager { } }
namespace Android.Provider { public class Settings { } }
namespace Android.Util { public class Log { } }
namespace Android.Media { public class MediaPlayer { } }
namespace Android.Opengl { public class GLES20 { } }
namespace Android.Telecom { public class TelecomManager { } }
namespace Android.Support.V4.Content { public class ContextCompat { } }

namespace Android.OS
{
	public class Bundle
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void PutInt(string key, int value) => values[key] = value;
	}
	public enum BuildVersionCodes { Lollipop = 21, M = 23, P = 28 }
	public static class Build
	{
		/// <summary>
		/// Fixed at P (API 28) here, while on a device SdkInt is the running platform's level, so
		/// branches for older levels never run.
		/// </summary>
		public static class VERSION { public static BuildVersionCodes SdkInt = BuildVersionCodes.P; }
	}
}

namespace Android.Content.Res
{
	public class Resources
	{
		public class NotFoundException : System.Exception { public NotFoundException(string m) : base(m) { } }
	}
}

namespace Android.Content.PM
{
	public enum Permission { Denied = -1, Granted = 0 }
	public enum PackageInfoFlags { }
	public class PackageInfo { public string VersionName { get; internal set; } }
	public class PackageManager
	{
		/// <summary>
		/// Both arguments are ignored and the manifest's versionName is always returned; Android
		/// throws NameNotFoundException for a package that is not installed.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
			new PackageInfo { VersionName = Device.ManifestValue("versionName") };
	}
}

namespace Android.Content
{
	[Flags] public enum ActivityFlags { SingleTop = 0x20000000 }

	public class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification", LocationService = "location", ConnectivityService = "connectivity";
		public Context ApplicationContext => Device.AppContext;
		public string PackageName => Device.ManifestValue("package");
		public PackageManager PackageManager { get; } = new PackageManager();
		public Resources Resources { get; } = new Resources();
		public object GetSystemService(string name) => Device.Service(name);
		public void StartActivity(Intent intent) => Device.Launch(intent);
		public Permission CheckSelfPermission(string permission) => Device.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW", ActionDial = "android.intent.action.DIAL";
		public const string ActionSend = "android.intent.action.SEND", ExtraEmail = "android.intent.extra.EMAIL";
		internal Type Component;
		internal string Action, Mime;
		internal Android.Net.Uri Data;
		readonly Dictionary<string, object> extras = new Dictionary<string, object>();

		public Intent(Context context, Type type) { Component = type; }
		public Intent(string action, Android.Net.Uri uri = null) { Action = action; Data = uri; }
		public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
		public Intent PutExtra(string name, string[] value) { extras[name] = value; return this; }
		/// <summary>
		/// PutExtras drops the bundle and SetFlags ignores its flags, whereas Android copies the
		/// extras and applies flags such as SingleTop when the activity starts.
		/// </summary>
		public Intent PutExtras(Bundle extras) => this;
		public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v as string : null;
		public Intent SetFlags(ActivityFlags flags) => this;
		public Intent SetType(string type) { Mime = type; return this; }

		public override string ToString() => string.Join(" ", new[] { Action?.Substring(Action.LastIndexOf('.') + 1), Data?.ToString(), Mime }
			.Concat(extras.Values.SelectMany(v => v as string[] ?? new[] { v as string })).Where(s => s != null));
	}
}

namespace Android.Net
{
	public class Uri
	{
		readonly string text;
		Uri(string text) { this.text = text; }
		public static Uri Parse(string uriString) => new Uri(uriString);
		public override string ToString() => text;
	}
	/// <summary>
	/// IsConnected is always true here; Android's NetworkInfo can report false, for instance while
	/// a network is still connecting.
	/// </summary>
	public class NetworkInfo { public bool IsConnected => true; }
	public class ConnectivityManager
	{
		public NetworkInfo ActiveNetworkInfo => Device.Connected ? new NetworkInfo() : null;
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
		public Type ParentActivity { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute(string name) { }
		public string Value { get; set; }
	}

	public class Activity : Context
	{
		internal View Content;
		internal Android.Views.Menu OptionsMenu;
		public Intent Intent { get; internal set; }
		public string Title { get; set; }
		public LayoutInflater LayoutInflater => new LayoutInflater(this);
		public MenuInflater MenuInflater { get; } = new MenuInflater();
		public FragmentManager FragmentManager { get; } = new FragmentManager();

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
		public virtual void OnBackPressed() => Finish();
		/// <summary>
		/// Back is acted on at key down here, while Android's default only starts tracking Back
		/// here and calls OnBackPressed on key up.
		/// </summary>
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Back) OnBackPressed();
			return keyCode == Keycode.Back;
		}

		/// <summary>
		/// OnCreate always receives null, since an activity is never recreated here after a
		/// configuration change or process death.
		/// </summary>
		internal void Create() { OnCreate(null); OnStart(); Resume(); OptionsMenu = new Android.Views.Menu(); OnCreateOptionsMenu(OptionsMenu); }
		internal void Resume() => OnResume();
		internal void Pause() => OnPause();
		internal void Stop() => OnStop();

		public void SetContentView(int layoutResID) => Content = LayoutInflater.Inflate(layoutResID, null, false);
		public View FindViewById(int id) => Content?.FindViewById(id);
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public void RunOnUiThread(Action action) => Device.Looper.Run(action);
		/// <summary>
		/// All requested permissions are granted at once, with no dialog, and
		/// OnRequestPermissionsResult is never called, whereas Android asks the user and reports
		/// the answer through that callback.
		/// </summary>
		public void RequestPermissions(string[] permissions, int requestCode) => Device.Granted.UnionWith(permissions);
		public void Finish() => Device.Looper.Post(_ => Device.Close(this), null);
	}

	public class Fragment : Java.Lang.Object { }

	public class FragmentManager
	{
		internal readonly Dictionary<int, Fragment> Fragments = new Dictionary<int, Fragment>();
		public Fragment FindFragmentById(int id) => Fragments.TryGetValue(id, out var f) ? f : null;
		public T FindFragmentById<T>(int id) where T : Fragment => (T)FindFragmentById(id);
	}

	public class ProgressDialog
	{
		internal readonly Context Owner;
		internal string Message;
		public ProgressDialog(Context context) { Owner = context; }
		public void SetMessage(string message) => Message = message;
		public void Show() { Device.Dialogs.Add(this); Device.Event("dialog: " + Message); }
		public void Dismiss() => Device.Dialogs.Remove(this);
	}

	[Flags] public enum PendingIntentFlags { UpdateCurrent = 0x8000000 }
	[Flags] public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4 }
	[Flags] public enum NotificationFlags { ShowLights = 1, AutoCancel = 16 }

	public class PendingIntent
	{
		internal Intent Intent;
		/// <summary>
		/// The request code and flags are ignored and each call makes a new object; Android returns
		/// the existing matching PendingIntent and, with UpdateCurrent, replaces its extras.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
	}

	public class Notification
	{
		internal string Title, Text;
		internal PendingIntent ContentIntent;
		public NotificationFlags Flags { get; set; }

		public class Builder
		{
			readonly Notification n = new Notification();
			public Builder(Context context) { }
			public Builder SetContentTitle(string title) { n.Title = title; return this; }
			public Builder SetContentText(string text) { n.Text = text; return this; }
			public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
			public Builder SetTicker(string tickerText) => this;
			public Builder SetDefaults(NotificationDefaults defaults) => this;
			public Builder SetSmallIcon(int icon) { Device.Drawable(icon); return this; }
			public Notification Build() => n;
		}
	}

	public class NotificationManager
	{
		public void Notify(int id, Notification notification)
		{
			Device.Notifications.RemoveAll(n => n.Key == id);
			Device.Notifications.Add(new KeyValuePair<int, Notification>(id, notification));
			Device.Event("notification: " + notification.Title + ": " + notification.Text);
		}
	}
}

namespace Android.Graphics
{
	public class Bitmap : Java.Lang.Object { }
	public static class BitmapFactory
	{
		/// <summary>
		/// Only checks that the drawable exists and returns an empty Bitmap; Android decodes the
		/// image's pixels.
		/// </summary>
		public static Bitmap DecodeResource(Resources res, int id) { Device.Drawable(id); return new Bitmap(); }
	}
	public struct Color
	{
		readonly int argb;
		Color(int argb) { this.argb = argb; }
		public static Color White => new Color(-1);
		public static Color Red => new Color(unchecked((int)0xFFFF0000));
		public static explicit operator int(Color c) => c.argb;
	}
}

namespace Android.Text
{
	public class TextChangedEventArgs : EventArgs { }
}

namespace Android.Locations
{
	public enum Availability { OutOfService, TemporarilyUnavailable, Available }

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	public class Location : Java.Lang.Object
	{
		public Location(string provider) { }
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		// Great-circle distance in metres.
		public float DistanceTo(Location dest)
		{
			// Uses a sphere of radius 6371009 m, whereas Android measures distance on the WGS84
			// ellipsoid, so results differ slightly.
			double r = Math.PI / 180, dLat = (dest.Latitude - Latitude) * r, dLng = (dest.Longitude - Longitude) * r;
			double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Latitude * r) * Math.Cos(dest.Latitude * r) * Math.Pow(Math.Sin(dLng / 2), 2);
			return (float)(2 * 6371009 * Math.Asin(Math.Sqrt(a)));
		}
	}

	public class LocationManager
	{
		public const string NetworkProvider = "network", GpsProvider = "gps";
		public IList<string> AllProviders => new List<string> { NetworkProvider, GpsProvider };
		public bool IsProviderEnabled(string provider) => Device.LocationOn;
		/// <summary>
		/// Provider, minimum time and minimum distance are ignored, so a listener gets every fix.
		/// No location permission is checked here, whereas Android throws SecurityException without
		/// one.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener) => Device.Listeners.Add(listener);
		public void RemoveUpdates(ILocationListener listener) => Device.Listeners.Remove(listener);
	}
}

namespace Android.Webkit
{
	public class WebSettings
	{
		public bool JavaScriptEnabled { get; set; }
		public bool DomStorageEnabled { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
	}

	public class WebView : View
	{
		readonly List<string> history = new List<string>();
		WebViewClient client;
		public WebSettings Settings { get; } = new WebSettings();
		public void LoadUrl(string url) => history.Add(url);
		public void SetWebViewClient(WebViewClient client) => this.client = client;
		public bool CanGoBack() => history.Count > 1;
		public void GoBack() => history.RemoveAt(history.Count - 1);

		// A link tapped in the page: the client may take it, else the view loads it.
		internal void Tap(string url)
		{
			if (client == null || !client.ShouldOverrideUrlLoading(this, url)) LoadUrl(url);
		}
		internal override string Show() => history.LastOrDefault() + (CanGoBack() ? " (back: " + history[history.Count - 2] + ")" : "");
	}
}
