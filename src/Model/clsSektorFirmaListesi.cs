/*
 * One firm for the list screens, with text fields and a logo bitmap; adpSektorFirmaListesi shows
 * only FirmaAdi.
 */
using Android.Graphics;

namespace SolbeRa.Model
{
	public class clsSektorFirmaListesi
	{
		public string FirmaID { get; set; }
		public string FirmaAdi { get; set; }
		public string AdaNo { get; set; }
		public string ParselNo { get; set; }
		public string SektorAdi { get; set; }
		public Bitmap Logo { get; set; }
	}
}
