/*
 * Passes the map-ready callback on as a C# event; if nothing subscribed, the map is dropped.
 */
using System;
using Android.Gms.Maps;

namespace SolbeRa.Model
{
	public class OnMapReadyClass : Java.Lang.Object, IOnMapReadyCallback
	{
		public event Action<GoogleMap> MapReadyAction;

		public void OnMapReady(GoogleMap googleMap)
		{
			MapReadyAction?.Invoke(googleMap);
		}
	}
}
