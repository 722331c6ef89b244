/*
 * Keeps firm rows in one static DataTable shared by the whole process. colOlustur must run before
 * tmpFirmaEkle, because the table starts with no columns and rows are added by column position.
 * colOlustur adds only the columns that are missing, so it can run repeatedly.
 */
using System.Data;
using Android.Graphics;

namespace SolbeRa.Model.DT
{
	/// <summary>
	/// The firms of all sectors, kept for later visits of the firm list and the map.
	/// </summary>
	public static class clsDTFirmaList
	{
		public static DataTable dtFIRMALIST = new DataTable();

		public static void colOlustur()
		{
			foreach (var kolon in new[] { "FIRMAID", "FIRMAADI", "SEKTORADI", "PARSELNO", "ADANO" })
				if (!dtFIRMALIST.Columns.Contains(kolon))
					dtFIRMALIST.Columns.Add(kolon);

			foreach (var kolon in new[] { "FRKONUMLATITUDE", "FRKONUMLONGITUDE" })
				if (!dtFIRMALIST.Columns.Contains(kolon))
					dtFIRMALIST.Columns.Add(kolon, typeof(float));

			if (!dtFIRMALIST.Columns.Contains("LOGO"))
				dtFIRMALIST.Columns.Add("LOGO", typeof(Bitmap));
		}

		public static void tmpFirmaEkle(string firmaId, string firmaAdi, string sektorAdi, string parselNo, string adaNo, float frKonumLatitude, float frKonumLongitude, Bitmap logo)
		{
			// Values fill the columns in colOlustur's order. Nothing checks for a firm already
			// present, so adding the same firm again gives a second row.
			dtFIRMALIST.Rows.Add(firmaId, firmaAdi, sektorAdi, parselNo, adaNo, frKonumLatitude, frKonumLongitude, logo);
		}
	}
}
