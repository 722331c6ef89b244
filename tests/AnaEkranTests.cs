/*
 * Checks that after Baslat the screen text starts with the MainActivity heading and lists both
 * buttons, the side menu's fixed items and its two submenus with their items and icons.
 */
using Xunit;

namespace SolbeRa.Tests
{
	public class AnaEkranTests : Telefon
	{
		[Fact]
		public void Baslangicta_ana_ekran_dugmeleri_ve_yan_menu_gorunur()
		{
			Baslat();

			Assert.StartsWith("== MainActivity: Zalnoza Osb", Ekran);
			Assert.Contains("btnFirmaListesi: Firma Listesi\nbtnHarita: Harita", Ekran);
			Assert.Contains("menu_Hakkimizda Hakkımızda | menu_SurumBilgi Sürüm Bilgisi | menu_Duyurular Duyurular | menu_Idare Yönetim Kurulu | menu_Sektorler Sektörler | menu_Galeri Galeri | menu_Mutesebbis Müteşebbis Heyeti", Ekran);
			Assert.Contains("Kurumsal (ic_menus) [Basın Odası (ic_menus) | İletişim (ic_menus)] | Hizmetler (ic_menus) [İş İlanları (ic_menus) | Eğitim Duyuruları (ic_menus)]", Ekran);
		}
	}
}
