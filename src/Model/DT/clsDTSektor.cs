using System.Data;

namespace SolbeRa.Model.DT
{
	/// <summary>
	/// The sectors, kept for later visits of the sector list.
	/// </summary>
	public static class clsDTSektor
	{
		public static DataTable dtSEKTOR = new DataTable();

		public static void colOlustur()
		{
			if (!dtSEKTOR.Columns.Contains("SEKTORADI"))
				dtSEKTOR.Columns.Add("SEKTORADI");
		}

		public static void tmpSektorEkle(string sektorAdi)
		{
			dtSEKTOR.Rows.Add(sektorAdi);
		}
	}
}
