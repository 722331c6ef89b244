// Stand-in of Android's views and widgets, of the support libraries (AppCompat, V4, Design) and of
// Macaw's MultiImageView: only what the app calls. Layouts and menus are read from the app's
// resource XML as a phone inflates them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Android.Views
{
	public enum Keycode { Back = 4 }
	public class KeyEvent { }
	[Flags] public enum GravityFlags { Start = 8388611 }

	public class View : Java.Lang.Object
	{
		internal Android.App.Fragment Fragment;
		public int Id { get; set; }
		public event EventHandler Click;
		public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return Click != null; }
		public View FindViewById(int id) => Find(id);
		public T FindViewById<T>(int id) where T : View => (T)Find(id);
		internal virtual View Find(int id) => Id == id ? this : null;
		internal virtual IEnumerable<View> All() { yield return this; }
		internal virtual string Show() => null;
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View>();
		public void AddView(View child) => Children.Add(child);
		public void RemoveAllViews() => Children.Clear();
		internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
		internal override IEnumerable<View> All() => base.All().Concat(Children.SelectMany(c => c.All()));
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		IMenuItem SetChecked(bool @checked);
		IMenuItem SetIcon(int iconRes);
	}

	public interface IMenu
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);
		ISubMenu AddSubMenu(string title);
		void Clear();
	}

	public interface ISubMenu : IMenu
	{
		IMenuItem Item { get; }
	}

	public class MenuItem : IMenuItem
	{
		internal string Title, Icon;
		internal View ActionView;
		internal Menu SubMenu;
		public MenuItem(int id) { ItemId = id; }
		public int ItemId { get; }
		/// <summary>
		/// The checked state is not kept in this stub; Android marks the item as checked.
		/// </summary>
		public IMenuItem SetChecked(bool @checked) => this;
		public IMenuItem SetIcon(int iconRes) { Icon = Device.Drawable(iconRes); return this; }
		internal IEnumerable<MenuItem> All() => new[] { this }.Concat(SubMenu?.Items.SelectMany(i => i.All()) ?? Enumerable.Empty<MenuItem>());
		public override string ToString() => (ItemId > 0x7F000000 ? Device.Name(ItemId) + " " : "") + Title + (Icon != null ? " (" + Icon + ")" : "") + (SubMenu != null ? " [" + SubMenu + "]" : "");
	}

	public class Menu : ISubMenu
	{
		internal readonly List<MenuItem> Items = new List<MenuItem>();
		public IMenuItem Item { get; internal set; }
		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem(itemId) { Title = title };
			Items.Add(item);
			return item;
		}
		public ISubMenu AddSubMenu(string title)
		{
			var item = (MenuItem)Add(0, 0, 0, title);
			return item.SubMenu = new Menu { Item = item };
		}
		public void Clear() => Items.Clear();
		internal IEnumerable<MenuItem> All() => Items.SelectMany(i => i.All());
		public override string ToString() => string.Join(" | ", Items);
	}

	public class MenuInflater
	{
		public void Inflate(int menuRes, IMenu menu)
		{
			foreach (var e in Device.Xml("menu", menuRes).Elements("item"))
			{
				var item = (MenuItem)menu.Add(0, Device.Id(LayoutInflater.Attr(e, "id")), 0, LayoutInflater.Attr(e, "title"));
				item.Icon = LayoutInflater.Attr(e, "icon")?.Split('/').Last();
				var view = LayoutInflater.Attr(e, "actionViewClass");
				if (view != null)
				{
					item.ActionView = (View)Activator.CreateInstance(Device.ViewType(view));
					item.ActionView.Id = item.ItemId;
				}
			}
		}
	}

	public class LayoutInflater
	{
		readonly Activity activity;
		internal LayoutInflater(Activity activity) { this.activity = activity; }

		internal static string Attr(XElement e, string name) => e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var view = Build(Device.Xml("layout", resource));
			if (attachToRoot) root.AddView(view);
			return view;
		}

		View Build(XElement e)
		{
			var tag = e.Name.LocalName == "fragment" ? Attr(e, "name") : e.Name.LocalName;
			var created = Activator.CreateInstance(Device.ViewType(tag) ?? typeof(ViewGroup));
			var view = created as View ?? new View { Fragment = (Android.App.Fragment)created };
			var id = Attr(e, "id");
			if (id != null) view.Id = Device.Id(id);
			if (view.Fragment != null) activity.FragmentManager.Fragments[view.Id] = view.Fragment;
			if (view is TextView text) text.text = Attr(e, "text");
			if (view is Android.Support.Design.Widget.NavigationView nav && Attr(e, "menu") != null)
				nav.InflateMenu(Device.ResourceId("Menu", Attr(e, "menu")));
			foreach (var child in e.Elements()) ((ViewGroup)view).AddView(Build(child));
			return view;
		}
	}
}

namespace Android.Widget
{
	public enum ToastLength { Short, Long }

	public class Toast
	{
		string text;
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
		public void Show() => Device.Event("toast: " + text);
	}

	public class TextView : View
	{
		internal string text;
		public string Text
		{
			get => text ?? "";
			set { text = value; TextChanged?.Invoke(this, new TextChangedEventArgs()); }
		}
		public event EventHandler<TextChangedEventArgs> TextChanged;
		/// <summary>
		/// Both bodies are empty here; Android changes the text color and the view's width.
		/// </summary>
		public void SetTextColor(Color color) { }
		public void SetWidth(int pixels) { }
		internal override string Show() => Text;
	}

	public class EditText : TextView { }
	public class Button : TextView { }

	public abstract class BaseAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
	}

	public class ArrayAdapter : BaseAdapter
	{
		internal readonly List<string> Items;
		public ArrayAdapter(Context context, int textViewResourceId, IList objects) { Items = objects.Cast<object>().Select(o => o.ToString()).ToList(); }
		public override int Count => Items.Count;
		public override long GetItemId(int position) => position;
		/// <summary>
		/// Builds a bare TextView on each call, ignoring convertView and the layout resource given
		/// to the constructor; Android inflates that layout and may reuse convertView.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent) => new TextView { text = Items[position] };
	}

	public class AdapterView : ViewGroup
	{
		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(int position) { Position = position; }
			public int Position { get; }
		}
	}

	public class ListView : AdapterView
	{
		public BaseAdapter Adapter { get; set; }
		public event EventHandler<ItemClickEventArgs> ItemClick;
		internal void Pick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));
		internal override string Show() => Adapter == null ? "" : string.Concat(Enumerable.Range(0, Adapter.Count)
			.Select(i => "\n  [" + i + "] " + string.Join(" | ", Adapter.GetView(i, null, this).All().Select(v => (v as TextView)?.Text).Where(t => t != null))));
	}

	public class AutoCompleteTextView : EditText
	{
		public ArrayAdapter Adapter { get; set; }
		public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

		// The drop-down: items with a word that starts with the text, as ArrayAdapter filters.
		internal List<string> DropDown => Text == "" || Adapter == null ? new List<string>() : Adapter.Items
			.Where(i => i.ToLower().Split(' ').Prepend(i.ToLower()).Any(w => w.StartsWith(Text.ToLower()))).ToList();
		internal void Pick(int position)
		{
			var chosen = DropDown[position];
			Text = chosen;
			ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(position));
		}
		internal override string Show() => Text + string.Concat(DropDown.Select(i => "\n  ~ " + i));
	}
}

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object
	{
		public Activity Activity { get; internal set; }
		public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public void StartActivity(Intent intent) => Activity.StartActivity(intent);
	}

	public class FragmentManager
	{
		internal Activity Activity;
		public FragmentTransaction BeginTransaction() => new FragmentTransaction { Activity = Activity };
	}

	public class FragmentTransaction
	{
		internal Activity Activity;
		int container;
		Fragment fragment;
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) { container = containerViewId; this.fragment = fragment; return this; }
		public int Commit()
		{
			Device.Looper.Post(_ =>
			{
				var frame = Activity.FindViewById<ViewGroup>(container);
				frame.RemoveAllViews();
				fragment.Activity = Activity;
				frame.AddView(fragment.OnCreateView(Activity.LayoutInflater, frame, null));
			}, null);
			// Always returns 0; Android returns a negative number unless the transaction was added
			// to the back stack.
			return 0;
		}
	}
}

namespace Android.Support.V4.View
{
	public static class MenuItemCompat
	{
		public static Android.Views.View GetActionView(IMenuItem item) => ((MenuItem)item).ActionView;
	}
}

namespace Android.Support.V4.Widget
{
	public class DrawerLayout : ViewGroup
	{
		bool open;
		/// <summary>
		/// The gravity is ignored and only an open flag is kept; Android opens the drawer on the
		/// given side.
		/// </summary>
		public void OpenDrawer(int gravity) => open = true;
		public void CloseDrawers() => open = false;
		internal override string Show() => open ? "open" : "closed";
	}
}

namespace Android.Support.Design.Widget
{
	public class NavigationView : ViewGroup
	{
		public IMenu Menu { get; } = new Android.Views.Menu();
		public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
		public void InflateMenu(int resId) => new MenuInflater().Inflate(resId, Menu);
		internal void Select(IMenuItem item) => NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs { MenuItem = item });
		internal override string Show() => Menu.ToString();

		public class NavigationItemSelectedEventArgs : EventArgs
		{
			public IMenuItem MenuItem { get; internal set; }
		}
	}
}

namespace Android.Support.V7.App
{
	public class ActionBar
	{
		/// <summary>
		/// Only resolves the drawable and sets no indicator, unlike Android, which shows it as the
		/// home button.
		/// </summary>
		public void SetHomeAsUpIndicator(int resId) => Device.Drawable(resId);
	}

	public class AppCompatActivity : Activity
	{
		public ActionBar SupportActionBar { get; } = new ActionBar();
		/// <summary>
		/// Gives a new manager on each read; Android returns the activity's single manager.
		/// </summary>
		public Android.Support.V4.App.FragmentManager SupportFragmentManager => new Android.Support.V4.App.FragmentManager { Activity = this };
	}
}

namespace Macaw.UIComponents
{
	public class MultiImageView : View
	{
		string[] list = new string[0], shown = new string[0];
		public Bitmap SliderSelectedIcon { get; set; }
		public Bitmap SliderUnselectedIcon { get; set; }
		public bool MagnifyEnabled { get; set; }
		public event EventHandler ImagesLoaded;
		public void SetSliderIconDimensions(int width, int height) { }

		// Keeps the addresses and reports them loaded from a worker thread, as the slider does.
		public void LoadImageList(string[] images)
		{
			list = images;
			Android.Device.Background(() => ImagesLoaded?.Invoke(this, EventArgs.Empty));
		}
		public void LoadImage() => shown = list;
		internal override string Show() => string.Join(", ", shown);
	}
}
