/*
 * One sector, which adpSektorListesi shows through sektorAdi as the row text.
 */
namespace SolbeRa.Model
{
	public class clsSektorListesi
	{
		public string sektorAdi { get; set; }
	}
}
