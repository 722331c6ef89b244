/*
 * A menu entry that pairs a numeric id with a link.
 */
namespace SolbeRa.Model
{
	public class SolMenu
	{
		public int MenuID { get; set; }
		public string Link { get; set; }
	}
}
