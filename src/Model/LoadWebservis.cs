using Android.App;
using Android.Content;
using Android.Widget;

namespace SolbeRa.Model
{
	public static class LoadWebservis
	{
		public static void Mesaj(ProgressDialog dlg)
		{
			dlg.SetMessage(Constants.strPleaseWait);
			dlg.Show();
		}

		// Counts a failed request: true while it may be sent again, else the dialog closes with a
		// message.
		public static bool TekrarDene(Context context, ProgressDialog dlg, ref int deneme)
		{
			if (++deneme < Constants.intDenemeSayisi)
				return true;
			dlg.Dismiss();
			Toast.MakeText(context, Constants.strWebServis.ToTrCevirString(), ToastLength.Long).Show();
			return false;
		}
	}
}
