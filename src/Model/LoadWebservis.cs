using Android.App;

namespace SolbeRa.Model
{
	public static class LoadWebservis
	{
		public static void Mesaj(ProgressDialog dlg)
		{
			dlg.SetMessage(Constants.strPleaseWait);
			dlg.Show();
		}
	}
}
