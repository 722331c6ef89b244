// Stand-in of the phone: loads the app, starts its MainLauncher activity, runs its main thread as a
// looper, keeps the phone's state (network, location providers, permissions, location,
// notifications) and takes the user's commands, one a line, printing the screen after each.
// Used by `mono Mono.Android.exe SolbeRa.dll` and, the same way, by the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Locations;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android
{
	// The main thread: a SynchronizationContext that queues posts and counts the operations
	// started on it (SOAP calls, async methods, background work).
	class Looper : SynchronizationContext
	{
		readonly Queue<Action> queue = new Queue<Action>();
		int operations;
		Thread main;

		public override void Post(SendOrPostCallback d, object state)
		{
			lock (queue) { queue.Enqueue(() => d(state)); Monitor.PulseAll(queue); }
		}
		/// <summary>
		/// Send here only queues the callback and returns before it runs, unlike
		/// SynchronizationContext.Send, which runs the callback synchronously and waits for it.
		/// </summary>
		public override void Send(SendOrPostCallback d, object state) => Post(d, state);
		/// <summary>
		/// Every copy is this same context, sharing one queue and operation count, whereas the base
		/// class's CreateCopy returns a new instance.
		/// </summary>
		public override SynchronizationContext CreateCopy() => this;
		public override void OperationStarted() { lock (queue) operations++; }
		public override void OperationCompleted() { lock (queue) { operations--; Monitor.PulseAll(queue); } }

		internal void Run(Action action)
		{
			if (Thread.CurrentThread == main) action(); else Post(_ => action(), null);
		}

		// Runs posts until nothing is queued and no operation is outstanding, for 30 s at most.
		internal bool RunUntilIdle()
		{
			main = Thread.CurrentThread;
			SetSynchronizationContext(this);
			var end = DateTime.Now.AddSeconds(30);
			while (true)
			{
				Action next;
				lock (queue)
				{
					if (DateTime.Now > end) return false;
					while (queue.Count == 0)
						if (operations <= 0 || !Monitor.Wait(queue, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds))) return operations <= 0;
					next = queue.Dequeue();
				}
				next();
			}
		}
	}

	public static class Device
	{
		static Assembly app;
		static Type resource;
		static XElement manifest;
		static Dictionary<string, Type> viewTypes;
		static bool idle;
		internal static Looper Looper;
		internal static Context AppContext;
		internal static HashSet<string> Granted;
		internal static List<ILocationListener> Listeners;
		internal static List<ProgressDialog> Dialogs;
		internal static List<KeyValuePair<int, Notification>> Notifications;

		public static readonly List<Activity> Activities = new List<Activity>();
		public static readonly List<string> Events = new List<string>();
		public static bool Connected, LocationOn;
		public static Activity Top => Activities.LastOrDefault();

		// Starts the app afresh: the phone's state as new, then the launcher activity.
		public static string Start(Assembly application)
		{
			app = application;
			resource = app.GetType(app.GetCustomAttribute<Runtime.ResourceDesignerAttribute>().FullName);
			manifest = XElement.Load(app.GetManifestResourceStream("Properties/AndroidManifest.xml"));
			viewTypes = typeof(Device).Assembly.GetTypes().Concat(app.GetTypes())
				.Where(t => typeof(View).IsAssignableFrom(t) || typeof(Fragment).IsAssignableFrom(t))
				.GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
			Looper = new Looper();
			AppContext = new Context();
			Granted = new HashSet<string>();
			Listeners = new List<ILocationListener>();
			Dialogs = new List<ProgressDialog>();
			Notifications = new List<KeyValuePair<int, Notification>>();
			Activities.Clear();
			Events.Clear();
			Connected = LocationOn = true;
			Launch(new Intent(AppContext, app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
			idle = Looper.RunUntilIdle();
			return Screen();
		}

		internal static void Event(string text) => Events.Add(text);
		internal static string ManifestValue(string name) => LayoutInflater.Attr(manifest, name);

		internal static object Service(string name) =>
			name == Context.NotificationService ? new NotificationManager()
			: name == Context.LocationService ? new LocationManager()
			: name == Context.ConnectivityService ? (object)new Net.ConnectivityManager() : null;

		// Resource ids: the app's Resource class, as Xamarin generates it.
		internal static int ResourceId(string kind, string name)
		{
			var field = resource.GetNestedType(kind)?.GetField(name.Split('/').Last());
			if (field == null) throw new Resources.NotFoundException(kind + " " + name + " is not in " + resource.FullName);
			return (int)field.GetValue(null);
		}
		internal static int Id(string name) => ResourceId("Id", name);
		internal static string Name(int id, string kind = "Id") =>
			resource.GetNestedType(kind).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name ?? id.ToString();

		static Stream Open(string folder, int id, params string[] extensions)
		{
			var name = Name(id, char.ToUpper(folder[0]) + folder.Substring(1));
			return extensions.Select(e => app.GetManifestResourceStream("Resources/" + folder + "/" + name + e)).FirstOrDefault(s => s != null)
				?? throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + folder + "/" + name + ")");
		}
		internal static XElement Xml(string folder, int id) => XElement.Load(Open(folder, id, ".axml", ".xml"));
		internal static string Drawable(int id) { Open("drawable", id, ".png").Dispose(); return Name(id, "Drawable"); }
		internal static Type ViewType(string tag) => viewTypes.TryGetValue(tag.Split('.').Last(), out var t) ? t : null;

		internal static void Background(Action work)
		{
			Looper.OperationStarted();
			ThreadPool.QueueUserWorkItem(_ => { try { work(); } finally { Looper.OperationCompleted(); } });
		}

		// StartActivity: an activity of the app is created on top; any other intent opens another app.
		internal static void Launch(Intent intent)
		{
			// An intent without a component is only logged. No other app is resolved, so the
			// ActivityNotFoundException that Android throws when nothing handles an intent never
			// arises here.
			if (intent.Component == null) { Event("opened: " + intent); return; }
			Looper.Post(_ =>
			{
				var activity = (Activity)Activator.CreateInstance(intent.Component);
				activity.Intent = intent;
				activity.Title = intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label ?? LayoutInflater.Attr(manifest.Element("application"), "label");
				// The covered activity is only paused. Android would also stop it once it is
				// hidden, and on its return would call OnRestart and OnStart before OnResume;
				// Close here calls only Resume.
				Top?.Pause();
				Activities.Add(activity);
				Event("started: " + intent.Component.Name);
				activity.Create();
			}, null);
		}

		internal static void Close(Activity activity)
		{
			if (!Activities.Contains(activity)) return;
			var top = activity == Top;
			if (top) activity.Pause();
			Activities.Remove(activity);
			activity.Stop();
			Event("finished: " + activity.GetType().Name);
			if (top) Top?.Resume();
		}

		static View Find(string id)
		{
			var number = Id(id);
			return Top.FindViewById(number) ?? Top.OptionsMenu.All().FirstOrDefault(i => i.ItemId == number)?.ActionView
				?? throw new ArgumentException("no view " + id + " on " + Top.GetType().Name);
		}

		static IEnumerable<GoogleMap> Maps() => Top.FragmentManager.Fragments.Values.OfType<MapFragment>().Select(f => f.Map);

		// One command of the user; runs the app until idle and returns what the screen shows.
		public static string Run(string command)
		{
			Events.Clear();
			Looper.RunUntilIdle();
			var words = command.Trim().Split(new[] { ' ' }, 2);
			var arg = words.Length > 1 ? words[1] : "";
			var args = arg.Split(' ');
			switch (words[0])
			{
				case "tap": Find(arg).PerformClick(); break;
				case "pick":
					var list = Find(args[0]);
					if (list is AutoCompleteTextView box) box.Pick(int.Parse(args[1])); else ((ListView)list).Pick(int.Parse(args[1]));
					break;
				case "type": ((TextView)Find(args[0])).Text = arg.Substring(args[0].Length).Trim(); break;
				case "menu":
					var item = arg == "home" ? new MenuItem(Android.Resource.Id.Home) : Top.OptionsMenu.All().First(i => i.ItemId == Id(arg));
					Top.OnOptionsItemSelected(item);
					break;
				case "drawer":
					var nav = Top.Content.All().OfType<Support.Design.Widget.NavigationView>().First();
					nav.Select(((Views.Menu)nav.Menu).All().First(i => i.Title == arg || Name(i.ItemId) == arg));
					break;
				case "marker":
					var map = Maps().First();
					var marker = map.Markers.First(m => m.Title == arg);
					var window = map.InfoWindowAdapter?.GetInfoWindow(marker);
					Event("info window: " + string.Join(" | ", window?.All().OfType<TextView>().Select(t => t.Text) ?? new[] { marker.Title }));
					map.InfoWindowClickListener?.OnInfoWindowClick(marker);
					break;
				case "locate": foreach (var m in Maps()) m.LocateButton(); break;
				case "gps":
					var location = new Location(LocationManager.GpsProvider) { Latitude = double.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture), Longitude = double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture) };
					foreach (var m in Maps().ToList()) m.Located(location);
					foreach (var l in Listeners.ToList()) l.OnLocationChanged(location);
					break;
				case "link": Top.Content.All().OfType<WebView>().First().Tap(arg); break;
				case "notification":
					var note = Notifications.Last();
					Notifications.Remove(note);
					Launch(note.Value.ContentIntent.Intent);
					break;
				case "back": Top.OnKeyDown(Keycode.Back, new KeyEvent()); break;
				case "net": Connected = arg == "on"; break;
				case "location":
					LocationOn = arg == "on";
					foreach (var l in Listeners.ToList())
						if (LocationOn) l.OnProviderEnabled(LocationManager.NetworkProvider); else l.OnProviderDisabled(LocationManager.NetworkProvider);
					break;
				case "show": break;
				default: throw new ArgumentException("unknown command: " + command);
			}
			idle = Looper.RunUntilIdle();
			return Screen();
		}

		// The screen: the top activity and its title, each view with an id and what it shows,
		// the maps, open dialogs, the options menu, then what happened.
		public static string Screen()
		{
			var s = new StringBuilder();
			if (!idle) s.Append("(still busy after 30 s)\n");
			if (Top == null) s.Append("(no activity: the app is closed)\n");
			else
			{
				s.Append("== ").Append(Top.GetType().Name).Append(": ").Append(Top.Title).Append('\n');
				foreach (var v in Top.Content?.All() ?? Enumerable.Empty<View>())
				{
					var shown = v.Show();
					if (v.Id != 0 && shown != null) s.Append(Name(v.Id)).Append(": ").Append(shown).Append('\n');
					if (v.Fragment is MapFragment f) s.Append(f.Map).Append('\n');
				}
				foreach (var i in Top.OptionsMenu.All().Where(i => i.ActionView != null)) s.Append(Name(i.ItemId)).Append(": ").Append(i.ActionView.Show()).Append('\n');
				foreach (var d in Dialogs.Where(d => d.Owner == Top)) s.Append("dialog open: ").Append(d.Message).Append('\n');
				s.Append("menu: ").Append(Top.OptionsMenu).Append('\n');
			}
			foreach (var n in Notifications) s.Append("notification shown: ").Append(n.Value.Text).Append('\n');
			foreach (var e in Events) s.Append("> ").Append(e).Append('\n');
			return s.ToString();
		}

		static int Main(string[] args)
		{
			Console.OutputEncoding = new UTF8Encoding(false);
			Console.Write(Start(Assembly.LoadFrom(args[0])));
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				if (line.Trim() == "") continue;
				try { Console.Write(Run(line)); }
				catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).Message); }
			}
			return 0;
		}
	}
}
