/*
 * One firm for the map: its name and its float coordinates.
 */
namespace SolbeRa.Model
{
	public class clsHaritaFirmaListesi
	{
		public string FirmaAdi { get; set; }
		public float FrKonumLatitude { get; set; }
		public float FrKonumLongitude { get; set; }
	}
}
