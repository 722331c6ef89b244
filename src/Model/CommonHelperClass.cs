using System.Net;
using Android.Content;
using Android.Net;

namespace SolbeRa.Model
{
	public static class CommonHelperClass
	{
		public static bool FnIsConnected(Context context)
		{
			var connectivity = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
			var network = connectivity.ActiveNetworkInfo;
			return network != null && network.IsConnected;
		}

		/// <summary>
		/// Turns the HTML character references that the portal may send for Turkish letters
		/// (&amp;#350; or &amp;Uuml;) into the letters; plain text passes unchanged.
		/// </summary>
		public static string ToTrCevirString(this string metin)
		{
			return WebUtility.HtmlDecode(metin);
		}
	}
}
