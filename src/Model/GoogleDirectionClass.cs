using System.Collections.Generic;

namespace SolbeRa.Model
{
	/// <summary>
	/// The Directions service's reply, as far as the route is drawn from it.
	/// </summary>
	public class GoogleDirectionClass
	{
		public List<Route> routes { get; set; }

		public class Route
		{
			public OverviewPolyline overview_polyline { get; set; }
		}

		public class OverviewPolyline
		{
			public string points { get; set; }
		}
	}
}
