/*
 * Tests the side menu and the information screens it opens. Each test calls Baslat, gives commands
 * through Yap such as "drawer", "menu", "tap", "link", "back" and "net off", and checks the screen
 * text that Yap returns or Ekran holds. Lines starting with "> " are expected for toasts, started
 * and finished activities, opened intents and notifications.
 */
using Android;
using Xunit;

namespace SolbeRa.Tests
{
	public class BilgiEkranlariTests : Telefon
	{
		/// <summary>
		/// Each row pairs a side menu title with the name of the activity class expected on top
		/// once that item is chosen; back is then expected to show the drawer closed.
		/// </summary>
		[Theory]
		[InlineData("Hakkımızda", "Hakkimizda")]
		[InlineData("Sürüm Bilgisi", "SurumBilgisi")]
		[InlineData("Duyurular", "Haberler")]
		[InlineData("Yönetim Kurulu", "Yonetim")]
		[InlineData("Sektörler", "SektorListesi")]
		[InlineData("Galeri", "Galleryy")]
		[InlineData("Müteşebbis Heyeti", "Mutesebbis")]
		public void Yan_menunun_sabit_ogesi_ekranini_acar(string oge, string ekran)
		{
			Baslat();
			Yap("drawer " + oge);
			Assert.Equal(ekran, Device.Top.GetType().Name);
			Assert.Contains("drawerLayout: closed", Yap("back"));
		}

		[Fact]
		public void Yan_menunun_portal_baglantisi_baglantiyi_acar()
		{
			Baslat();
			Assert.Contains("> opened: VIEW http://portal.example/Ilanlar", Yap("drawer İş İlanları"));
		}

		[Fact]
		public void Baglanti_yokken_yan_menu_uyarir_ve_bir_sey_acmaz()
		{
			Baslat();
			// With the network off, the drawer item is expected to give only the connection toast,
			// with no "started" line anywhere in Ekran.
			Yap("net off", "drawer Hakkımızda");
			Assert.Contains("> toast: İnternet bağlantınızı kontrol ediniz.", Ekran);
			Assert.DoesNotContain("started", Ekran);
		}

		[Fact]
		public void Ana_sayfa_dugmesi_yan_menuyu_acar()
		{
			Baslat();
			Assert.Contains("drawerLayout: open", Yap("menu home"));
		}

		[Fact]
		public void Duyurular_bildirim_olur_ve_bildirim_Haberleri_acar()
		{
			Baslat();
			Assert.Contains("> notification: OBVERA Mobil Duyurular: Bölgede 15 Mayıs'ta planlı elektrik kesintisi yapılacaktır.\n> notification: OBVERA Mobil Duyurular: İş sağlığı", Ekran);
			Assert.DoesNotContain("notification shown: Bölgede", Ekran);
			Assert.Contains("== Haberler: Haberler\nwebView1: https://portal.example/Duyurular.aspx", Yap("notification"));
			Assert.DoesNotContain("notification shown", Ekran);
		}

		[Fact]
		public void Hakkimizda_portalin_metnini_gosterir()
		{
			Baslat();
			Assert.Contains("lbHakkimizda: Portal, organize sanayi bölgesindeki firmaları", Yap("drawer Hakkımızda"));
			Assert.Contains("> started: MainActivity", Yap("menu mnAnaProje"));
		}

		[Fact]
		public void Baglanti_yokken_Hakkimizda_uyarir_ve_ana_ekrana_doner()
		{
			Baslat();
			Yap("net off");
			// Started directly because the drawer item opens nothing while offline, as the test
			// above expects; the toast and the return to MainActivity must therefore come from
			// Hakkimizda itself.
			Device.Top.StartActivity(new Android.Content.Intent(Device.Top, typeof(Activities.Hakkimizda)));
			Yap("show");
			Assert.Contains("> toast: İnternet bağlantınızı kontrol ediniz.\n> started: MainActivity", Ekran);
			Assert.StartsWith("== MainActivity", Ekran);
		}

		[Fact]
		public void Surum_bilgisi_manifestin_surumunu_ve_uretici_baglantisini_gosterir()
		{
			Baslat();
			Assert.Contains("obvera: OBVERA Mobil v1.0", Yap("drawer Sürüm Bilgisi"));
			Assert.Contains("> opened: VIEW http://www.vendor.example", Yap("tap lblLean"));
			Assert.Contains("> opened: VIEW http://www.vendor.example", Yap("tap lbllink"));
			Assert.Contains("> started: MainActivity", Yap("menu ActionHome"));
		}

		/// <summary>
		/// Each row gives the drawer title, the web view's id, its start page and the ids of the
		/// back and home menu items; for example, Duyurular uses webView1, mnSon and mnAnaProje.
		/// </summary>
		[Theory]
		[InlineData("Duyurular", "webView1", "https://portal.example/Duyurular.aspx", "mnSon", "mnAnaProje")]
		[InlineData("Yönetim Kurulu", "axWebBrowser1", "https://portal.example/Yonetim.aspx?id=b13e2c3d-7558-403f-bc60-a0db89f81a93", "ActionBack", "ActionHome")]
		[InlineData("Galeri", "axWebBrowser1", "https://portal.example/Galeri.aspx", "ActionBack", "ActionHome")]
		[InlineData("Müteşebbis Heyeti", "axWebBrowser1", "https://portal.example/Mutesebbis.aspx", "ActionBack", "ActionHome")]
		public void Portal_sayfasi_baglantilarda_gezinir_ve_geri_doner(string oge, string web, string sayfa, string geri, string anaSayfa)
		{
			Baslat();
			Assert.Contains(web + ": " + sayfa, Yap("drawer " + oge));
			Assert.Contains(web + ": http://portal.example/a.aspx (back: " + sayfa + ")", Yap("link http://portal.example/a.aspx"));
			Assert.Contains(web + ": " + sayfa + "\n", Yap("back"));
			// After a second link, the back menu item is expected to return to the start page, and
			// on the start page the same item starts MainActivity instead.
			Yap("link http://portal.example/b.aspx", "menu " + geri);
			Assert.Contains(web + ": " + sayfa + "\n", Ekran);
			Assert.Contains("> started: MainActivity", Yap("menu " + geri));
			Yap("back", "back");
			Assert.Contains("> finished: ", Ekran);
			Assert.Contains("> started: MainActivity", Yap("drawer " + oge, "menu " + anaSayfa));
		}
	}
}
