/*
 * Checks that a screen action whose server request fails shows the unreachable-server toast
 * exactly once, with no dialog or busy indicator left open.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace SolbeRa.Tests
{
	public class SunucuHatasiTests : Telefon
	{
		[Theory]
		[InlineData("drawer Sektörler", "menu action_home")]
		[InlineData("show", "drawer Sektörler")]
		[InlineData("show", "tap btnFirmaListesi")]
		[InlineData("tap btnFirmaListesi", "pick lstFirmaListe 1")]
		[InlineData("show", "tap btnHarita")]
		public void Sunucuya_ulasilamazsa_ekran_son_denemeden_sonra_bir_kez_uyarir(string once, string komut)
		{
			// The first step runs against the working portal, so only komut meets the failing
			// proxy.
			Baslat();
			Yap(once);
			WebRequest.DefaultWebProxy = new WebProxy("http://localhost:1");
			Yap(komut);
			Assert.Single(Regex.Matches(Ekran, "> toast: Sunucuya ulaşılamadı"));
			Assert.DoesNotContain("dialog open", Ekran);
			Assert.DoesNotContain("busy", Ekran);
		}
	}
}
