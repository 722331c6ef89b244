/*
 * Tests for the map screen and its route screen HaritaVaris, driven as a user would through
 * Telefon. Each test restarts the app with empty caches, taps btnHarita, then sends gps, marker,
 * menu, location, type and pick commands through Yap and checks the screen text in Ekran. Rota
 * reaches the route screen by tapping a marker and then giving a GPS fix. Tests that point
 * WebRequest.DefaultWebProxy at localhost:1 make every later server request fail, which checks the
 * warning paths.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SolbeRa.Model.DT;
using Xunit;

namespace SolbeRa.Tests
{
	public class HaritaTests : Telefon
	{
		const string Isiklar = "Işıklar Plastik Ambalaj Ltd. Şti.";

		/// <summary>
		/// Restarts the app with emptied caches and opens the map, returning the screen text with
		/// its markers.
		/// </summary>
		string Harita()
		{
			Baslat();
			return Yap("tap btnHarita");
		}

		[Fact]
		public void Harita_her_firmaya_isaret_koyar_ve_onbellegi_bir_istekle_doldurur()
		{
			Assert.Contains("map: normal, camera 0,0 zoom 14.29, my-location on\n"
				+ "  marker Özgür Çelik Döküm San. A.Ş. @ 40.8123,29.4312 marker_company\n"
				+ "  marker Işıklar Plastik Ambalaj Ltd. Şti. @ 40.8041,29.4187 marker_company\n"
				+ "  marker Güneş Kimya Boya San. A.Ş. @ 40.7968,29.4456 marker_company\n"
				+ "  marker Ağaoğlu Metal İşleme Ltd. Şti. @ 0,0 marker_company\n", Harita());
			// All four firms land in the firm cache, including the one at 0,0, which still gets a
			// marker.
			Assert.Equal(4, clsDTFirmaList.dtFIRMALIST.Rows.Count);
			Assert.DoesNotContain("dialog open", Ekran);
			Assert.DoesNotContain("busy", Ekran);
		}

		[Fact]
		public void Harita_en_fazla_yuz_firmayi_isaretler()
		{
			var veri = Path.GetTempFileName();
			// Writes 101 firms to a temporary portal file, one more than the map will mark.
			new XElement("Portal", Enumerable.Range(1, 101).Select(i => new XElement("Firma", new XAttribute("FirmaID", i), new XAttribute("FirmaAdi", "Firma " + i),
				new XAttribute("FirmaKonumLatitude", 40.8), new XAttribute("FirmaKonumLongitude", 29.4)))).Save(veri);
			Baslat();
			// Set after Baslat, because Baslat points the proxy back at the shared portal.
			WebRequest.DefaultWebProxy = Portal(veri);
			File.Delete(veri);
			Yap("tap btnHarita");
			// Only 100 markers are drawn, yet all 101 rows stay cached (checked on the next
			// lines).
			Assert.Equal(100, Regex.Matches(Ekran, "marker_company").Count);
			Assert.Contains("marker Firma 100 @", Ekran);
			Assert.Equal(101, clsDTFirmaList.dtFIRMALIST.Rows.Count);
		}

		[Fact]
		public void Konum_dugmesinden_sonra_ilk_konum_isaretlenir()
		{
			Harita();
			// A fix that arrives before the locate command adds no "you are here" marker.
			Assert.DoesNotContain("buradasınız", Yap("gps 40.81 29.42"));
			Assert.Contains("camera 40.815,29.425 zoom 18, my-location on\n", Yap("locate", "gps 40.815 29.425"));
			Assert.Contains("  marker Şu anda buradasınız. @ 40.815,29.425 \n", Ekran);
		}

		[Fact]
		public void Gorunum_uydu_ve_normal_arasinda_simgesiyle_degisir()
		{
			Harita();
			Assert.Contains("map: satellite", Yap("menu action_gorunum"));
			Assert.Contains("action_gorunum Görünüm (ic_satellite)", Ekran);
			Assert.Contains("map: normal", Yap("menu action_gorunum"));
			Assert.Contains("action_gorunum Görünüm (ic_goruntu)", Ekran);
		}

		[Fact]
		public void Firma_arama_adlari_onerir_ve_secilen_firmanin_haritasini_acar()
		{
			Harita();
			Assert.Contains("action_ara: gü\n  ~ Güneş Kimya Boya San. A.Ş. / A:121 / P:2\n", Yap("menu action_ara", "menu action_ara", "type action_ara gü"));
			// Picking the first suggestion opens a maps view whose query starts with that firm's
			// latitude.
			Assert.Single(Regex.Matches(Yap("pick action_ara 0"), "> opened: VIEW http://maps.google.com/maps\\?q=40.79679870605"));
			// The Ağaoğlu firm sits at 0,0, so it counts as having no location: a toast is shown
			// and nothing is opened.
			Assert.Contains("> toast: Seçilen firmaya ait konum bilgisi bulunmamaktadır.", Yap("type action_ara ağa", "pick action_ara 0"));
			Assert.DoesNotContain("opened", Ekran);
		}

		[Fact]
		public void Isaretin_bilgi_penceresi_firmanin_rotasini_acar()
		{
			Harita();
			Yap("marker " + Isiklar);
			Assert.Contains("> info window: " + Isiklar + "\n> started: HaritaVaris", Ekran);
			// On the route screen, the firm's marker uses the addmarker icon instead of
			// marker_company.
			Assert.Contains("  marker " + Isiklar + " @ 40.8041,29.4187 addmarker\n", Yap("gps 40.81 29.42"));
		}

		[Fact]
		public void Konum_kapaliyken_isaret_uyarir_ve_konum_dugmesi_kapanip_acilir()
		{
			Harita();
			Assert.Contains("my-location off", Yap("location off"));
			Assert.Contains("> toast: Konum servisi kapalı.", Ekran);
			Assert.Contains("> toast: Konum servisi kapalı.", Yap("marker " + Isiklar));
			Assert.DoesNotContain("started", Ekran);
			Assert.Contains("my-location on", Yap("location on"));
		}

		string Rota()
		{
			Harita();
			return Yap("marker " + Isiklar, "gps 40.81 29.42");
		}

		[Fact]
		public void Rota_iki_noktayi_ve_aralarindaki_yolu_cizer()
		{
			// The camera sits at the midpoint of the two points: (40.81 + 40.8041) / 2 = 40.80705
			// and (29.42 + 29.4187) / 2 = 29.41935.
			Assert.Contains("== HaritaVaris: Firma Bilgileri\nmap: normal, camera 40.80705,29.41935 zoom 2, my-location on\n"
				+ "  marker Şu anda buradasınız. @ 40.81,29.42 ic_woman2\n"
				+ "  marker " + Isiklar + " @ 40.8041,29.4187 addmarker\n"
				+ "  route 40.81,29.42 > 40.8041,29.4187\n", Rota());
		}

		[Fact]
		public void Yol_alinamazsa_rota_uyarir_ve_isaretler_kalir()
		{
			Harita();
			Yap("marker " + Isiklar);
			// The route request now fails, so both markers stay on the screen but no route line is
			// drawn before the menu.
			WebRequest.DefaultWebProxy = new WebProxy("http://localhost:1");
			Assert.Contains("  marker " + Isiklar + " @ 40.8041,29.4187 addmarker\nmenu", Yap("gps 40.81 29.42"));
			Assert.Contains("> toast: Sunucuya ulaşılamadı", Ekran);
		}

		[Fact]
		public void Rota_cizgisi_isaretli_ve_buyuk_degerleri_cozer()
		{
			Harita();
			// A negative latitude and a longitude above 100 must come back unchanged as the
			// route's start point.
			Yap("marker " + Isiklar, "gps -33.85678 151.21529");
			Assert.Contains("  route -33.85678,151.21529 > 40.8041,29.4187\n", Ekran);
		}

		[Fact]
		public void Rota_uc_metreden_kucuk_hareketi_yok_sayar_buyugunu_izler()
		{
			Rota();
			// 0.00002 degrees of latitude is about 2.2 m, so the camera and the marker stay where
			// they were.
			Assert.Contains("camera 40.80705,29.41935 zoom 2, my-location on\n  marker Şu anda buradasınız. @ 40.81,29.42 ", Yap("gps 40.81002 29.42"));
			// 0.0001 degrees is about 11 m, so the camera and the marker move to the new fix,
			// keeping zoom 2.
			Assert.Contains("camera 40.8101,29.42 zoom 2, my-location on\n  marker Şu anda buradasınız. @ 40.8101,29.42 ", Yap("gps 40.8101 29.42"));
			Assert.Contains("camera 40.81011,29.42 zoom 2, my-location on\n  marker Şu anda buradasınız. @ 40.81011,29.42 ", Yap("gps 40.81011 29.42"));
		}

		[Fact]
		public void Rota_ogesi_yolu_son_konumdan_yeniden_cizer()
		{
			Rota();
			// The route menu item redraws the route from the latest fix, 40.8101, not from the
			// first one.
			Yap("gps 40.8101 29.42", "menu menu_Rota");
			Assert.Contains("  marker Şu anda buradasınız. @ 40.8101,29.42 ic_woman2\n  marker " + Isiklar + " @ 40.8041,29.4187 addmarker\n  route 40.8101,29.42 > 40.8041,29.4187\nmenu", Ekran);
		}

		[Fact]
		public void Rota_ana_sayfa_ogesi_ve_konum_kapatma()
		{
			Rota();
			Assert.Contains("my-location off", Yap("location off"));
			Assert.Contains("> toast: Konum servisi kapalı.", Ekran);
			Assert.Contains("> started: MainActivity", Yap("menu menu_home"));
		}
	}
}
