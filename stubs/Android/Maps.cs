// Stand-in of Google Play services Maps (Android.Gms.Maps): a map that keeps its markers,
// polylines, camera, map type and my-location state, and raises MyLocationChange when the phone's
// location moves while my-location is on. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps.Model;
using Android.Locations;

namespace Android.Gms.Maps
{
	public interface IOnMapReadyCallback
	{
		void OnMapReady(GoogleMap googleMap);
	}

	public class MapFragment : Android.App.Fragment
	{
		internal readonly GoogleMap Map = new GoogleMap();
		public void GetMapAsync(IOnMapReadyCallback callback) => Device.Looper.Post(_ => callback.OnMapReady(Map), null);
	}

	public class UiSettings
	{
		public bool MapToolbarEnabled { get; set; }
		public bool MyLocationButtonEnabled { get; set; }
	}

	public class CameraUpdate
	{
		internal Func<CameraPosition, CameraPosition> Apply;
	}

	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewCameraPosition(CameraPosition camera) => new CameraUpdate { Apply = c => camera };
		public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate { Apply = c => new CameraPosition(latLng, c.Zoom) };
		/// <summary>
		/// Keeps the zoom, only centers on the bounds and ignores the padding; Google Maps instead
		/// picks the zoom that fits the bounds inside the padding.
		/// </summary>
		public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => NewLatLng(bounds.Center);
	}

	public class GoogleMap : Java.Lang.Object
	{
		public const int MapTypeNormal = 1, MapTypeSatellite = 2;
		internal readonly List<Marker> Markers = new List<Marker>();
		internal readonly List<PolylineOptions> Lines = new List<PolylineOptions>();
		internal IInfoWindowAdapter InfoWindowAdapter;
		internal IOnInfoWindowClickListener InfoWindowClickListener;

		public UiSettings UiSettings { get; } = new UiSettings();
		public bool MyLocationEnabled { get; set; }
		public int MapType { get; set; } = MapTypeNormal;
		public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2);
		public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;
		public event EventHandler<MyLocationButtonClickEventArgs> MyLocationButtonClick;

		public Marker AddMarker(MarkerOptions options)
		{
			var marker = new Marker { Title = options.Title, Position = options.Position, Icon = options.Icon };
			Markers.Add(marker);
			return marker;
		}
		public Polyline AddPolyline(PolylineOptions options) { Lines.Add(options); return new Polyline(); }
		public void Clear() { Markers.Clear(); Lines.Clear(); }
		/// <summary>
		/// Moves at once, just as MoveCamera does; Google Maps animates the camera over time.
		/// </summary>
		public void AnimateCamera(CameraUpdate update) => MoveCamera(update);
		public void MoveCamera(CameraUpdate update) => CameraPosition = update.Apply(CameraPosition);
		public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => InfoWindowAdapter = adapter;
		public void SetOnInfoWindowClickListener(IOnInfoWindowClickListener listener) => InfoWindowClickListener = listener;

		internal void Located(Location location)
		{
			if (MyLocationEnabled) MyLocationChange?.Invoke(this, new MyLocationChangeEventArgs { Location = location });
		}
		internal void LocateButton()
		{
			if (MyLocationEnabled && UiSettings.MyLocationButtonEnabled) MyLocationButtonClick?.Invoke(this, new MyLocationButtonClickEventArgs());
		}
		public override string ToString() =>
			"map: " + (MapType == MapTypeSatellite ? "satellite" : "normal") + ", camera " + CameraPosition.Target + " zoom " + CameraPosition.Zoom
			+ (MyLocationEnabled ? ", my-location on" : ", my-location off")
			+ string.Concat(Markers.Select(m => "\n  marker " + m.Title + " @ " + m.Position + " " + m.Icon?.Name))
			+ string.Concat(Lines.Select(l => "\n  route " + string.Join(" > ", l.Points)));

		public interface IInfoWindowAdapter
		{
			Android.Views.View GetInfoContents(Marker marker);
			Android.Views.View GetInfoWindow(Marker marker);
		}

		public interface IOnInfoWindowClickListener
		{
			void OnInfoWindowClick(Marker marker);
		}

		public class MyLocationChangeEventArgs : EventArgs
		{
			public Location Location { get; internal set; }
		}

		public class MyLocationButtonClickEventArgs : EventArgs { }
	}
}

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		/// <summary>
		/// Stores both values as given; Google Maps clamps the latitude to -90..90 and wraps the
		/// longitude into -180..180.
		/// </summary>
		public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
		public double Latitude { get; }
		public double Longitude { get; }
		public override string ToString() => Latitude.ToString("0.#####", System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString("0.#####", System.Globalization.CultureInfo.InvariantCulture);
	}

	public class LatLngBounds
	{
		internal LatLng Center;
		public class Builder
		{
			readonly List<LatLng> points = new List<LatLng>();
			public Builder Include(LatLng point) { points.Add(point); return this; }
			public LatLngBounds Build() => new LatLngBounds
			{
				Center = new LatLng((points.Min(p => p.Latitude) + points.Max(p => p.Latitude)) / 2, (points.Min(p => p.Longitude) + points.Max(p => p.Longitude)) / 2)
			};
		}
	}

	public class CameraPosition
	{
		public CameraPosition(LatLng target, float zoom) { Target = target; Zoom = zoom; }
		public LatLng Target { get; }
		public float Zoom { get; }
		public static Builder InvokeBuilder() => new Builder();

		public class Builder
		{
			LatLng target;
			float zoom;
			public Builder Target(LatLng location) { target = location; return this; }
			public Builder Zoom(float zoom) { this.zoom = zoom; return this; }
			/// <summary>
			/// Bearing and tilt are dropped in this stub, so a built position never has either;
			/// Google Maps keeps both.
			/// </summary>
			public Builder Bearing(float bearing) => this;
			public Builder Tilt(float tilt) => this;
			public CameraPosition Build() => new CameraPosition(target, zoom);
		}
	}

	public class BitmapDescriptor : Java.Lang.Object
	{
		internal string Name;
	}

	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor { Name = Device.Drawable(resourceId) };
	}

	public class Marker : Java.Lang.Object
	{
		internal BitmapDescriptor Icon;
		public string Title { get; internal set; }
		public LatLng Position { get; set; }
	}

	public class MarkerOptions : Java.Lang.Object
	{
		internal string Title;
		internal LatLng Position;
		internal BitmapDescriptor Icon;
		public MarkerOptions SetTitle(string title) { Title = title; return this; }
		public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
		public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
	}

	public class PolylineOptions : Java.Lang.Object
	{
		internal readonly List<LatLng> Points = new List<LatLng>();
		/// <summary>
		/// Color and geodesic are ignored in this stub; Google Maps applies them to the drawn line.
		/// </summary>
		public PolylineOptions InvokeColor(int color) => this;
		public PolylineOptions Geodesic(bool geodesic) => this;
		public PolylineOptions Add(params LatLng[] points) { Points.AddRange(points); return this; }
	}

	public class Polyline : Java.Lang.Object { }
}
