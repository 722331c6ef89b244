namespace SolbeRa.Model
{
	/// <summary>
	/// Values handed from one screen to the next.
	/// </summary>
	public static class clsDataTransfer
	{
		public static string SektorAdi;
		public static double FrKonumLatitude;
		public static double FrKonumLongitude;
	}
}
