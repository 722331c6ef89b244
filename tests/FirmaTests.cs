/*
 * Tests the sector list, the firm list and its search, a firm's detail screen and its directions
 * button against the sectors, firms and photos the app gets from the portal. Tum is the expected
 * text of the full four-firm list, with each row given as name / A:ada number / P:parsel number,
 * matching lblFirmaAdaNo and lblFirmaParselNo on the detail screen. Two tests add cache entries
 * after a first visit, so the second visit is expected to list from the cache.
 */
using Android;
using Android.Content;
using Android.OS;
using SolbeRa.Activities;
using SolbeRa.Model.DT;
using Xunit;

namespace SolbeRa.Tests
{
	public class FirmaTests : Telefon
	{
		const string Tum = "lstFirmaListe: \n  [0] Özgür Çelik Döküm San. A.Ş. / A:112 / P:4\n  [1] Işıklar Plastik Ambalaj Ltd. Şti. / A:118 / P:9\n  [2] Güneş Kimya Boya San. A.Ş. / A:121 / P:2\n  [3] Ağaoğlu Metal İşleme Ltd. Şti. / A:109 / P:15\n";

		[Fact]
		public void Sektorler_portalin_sektorlerini_listeler_ve_sektorun_firmalarini_acar()
		{
			Baslat();
			Assert.Contains("lstSektorListe: \n  [0] Metal ve Döküm\n  [1] Plastik\n  [2] Kimya\n", Yap("drawer Sektörler"));
			// Sector 0, Metal ve Döküm, is expected to list Tum's rows 0 and 3, with the sector's
			// name as the screen title.
			Yap("pick lstSektorListe 0");
			Assert.Contains("== SektorFirmaListesi: Metal ve Döküm\ninputSearch: \nlstFirmaListe: \n  [0] Özgür Çelik Döküm San. A.Ş. / A:112 / P:4\n  [1] Ağaoğlu Metal İşleme Ltd. Şti. / A:109 / P:15\nmenu", Ekran);
		}

		[Fact]
		public void Sektorlerin_ikinci_ziyareti_onbellekten_listelenir()
		{
			Baslat();
			Yap("drawer Sektörler", "back");
			// This sector is added after the first visit and is expected as a fourth row on the
			// second visit, so that list must come from the cache and not from the portal.
			clsDTSektor.tmpSektorEkle("Önbellekteki Sektör");
			Assert.Contains("  [2] Kimya\n  [3] Önbellekteki Sektör\n", Yap("drawer Sektörler"));
		}

		[Fact]
		public void Firma_listesi_ana_ekrandan_tum_firmalari_listeler_ve_sonra_onbellekten()
		{
			Baslat();
			Yap("drawer Sektörler", "pick lstSektorListe 1", "back", "back");
			Assert.Contains("== SektorFirmaListesi: Firma Listesi\ninputSearch: \n" + Tum, Yap("tap btnFirmaListesi"));
			Yap("back");
			// The P part is passed before the A part, each with its separator. The cached Kimya
			// firm is expected as "/ A:7 / P:1" at the end of the full list, and after the
			// portal's Kimya firm in that sector.
			clsDTFirmaList.tmpFirmaEkle("9", "Önbellek A.Ş.", "Kimya", " / P:1", " / A:7", 40.8f, 29.4f, null);
			Assert.Contains("  [4] Önbellek A.Ş. / A:7 / P:1\n", Yap("tap btnFirmaListesi"));
			Assert.Contains("lstFirmaListe: \n  [0] Güneş Kimya Boya San. A.Ş. / A:121 / P:2\n  [1] Önbellek A.Ş. / A:7 / P:1\n", Yap("back", "drawer Sektörler", "pick lstSektorListe 2"));
		}

		/// <summary>
		/// Search is expected to ignore case even with Turkish letters, to match the ada number and
		/// the "P:9" text, and to bring Tum back once the box is emptied.
		/// </summary>
		[Theory]
		[InlineData("ağaOĞLU", "Ağaoğlu Metal İşleme Ltd. Şti. / A:109 / P:15")]
		[InlineData("121", "Güneş Kimya Boya San. A.Ş. / A:121 / P:2")]
		[InlineData("P:9", "Işıklar Plastik Ambalaj Ltd. Şti. / A:118 / P:9")]
		public void Arama_ad_ada_ve_parsele_gore_suzer_ve_bos_kutu_listeyi_geri_getirir(string aranan, string bulunan)
		{
			Baslat();
			Yap("tap btnFirmaListesi");
			Assert.Contains("lstFirmaListe: \n  [0] " + bulunan + "\nmenu", Yap("type inputSearch " + aranan));
			Assert.Contains(Tum, Yap("type inputSearch "));
		}

		[Fact]
		public void Suzulmus_listede_dokunulan_firmanin_detayi_acilir()
		{
			Baslat();
			// The chosen firm is row 2 in Tum but row 0 once the list is filtered by kimya, so the
			// detail screen shows that the pick goes by the filtered position.
			Yap("tap btnFirmaListesi", "type inputSearch kimya", "pick lstFirmaListe 0");
			Assert.Contains("== SektorFirmaDetay: Güneş Kimya Boya San. A.Ş.", Ekran);
		}

		[Fact]
		public void Firma_detayi_portalin_bilgilerini_ve_fotograflarini_gosterir()
		{
			Baslat();
			Yap("tap btnFirmaListesi", "pick lstFirmaListe 1");
			Assert.Contains("== SektorFirmaDetay: Işıklar Plastik Ambalaj Ltd. Şti.\n"
				+ "EslesenMacih: http://portal.example/Resimler/2a.jpg, http://portal.example/Resimler/2b.jpg\n"
				+ "lblFirmaAdi: Işıklar Plastik Ambalaj Ltd. Şti.\nlblFrTelefon: 0262 751 22 30\nlblFrTelefon2: 0262 751 22 31\n"
				+ "lblFrFaks: 0262 751 22 39\nlblFrAdresi: 5. Sokak No:7 Gebze Kocaeli Türkiye\nlblFrMailAdresi: satis@isiklar.example\n"
				+ "lblFrWebSitesi: http://www.isiklar.example\nlblFrFaaliyetAlani: Gıda ambalajı, şişe ve kapak\nlblFirmaSektor: Plastik\n"
				+ "lblFirmaAdaNo: 118\nlblFirmaParselNo: 9\nlblFirmaPaftaNo: G23-c\n"
				+ "lblHakkinda: Enjeksiyon ve şişirme makinelerimizle ambalaj üretiyoruz.\n", Ekran);
			Assert.Contains("> opened: DIAL tel:0262 751 22 30", Yap("tap lblFrTelefon"));
			Assert.Contains("> opened: DIAL tel:0262 751 22 31", Yap("tap lblFrTelefon2"));
			Assert.Contains("> opened: SEND message/rfc822 satis@isiklar.example", Yap("tap lblFrMailAdresi"));
			Assert.Contains("> opened: VIEW http://www.isiklar.example", Yap("tap lblFrWebSitesi"));
		}

		[Fact]
		public void Bos_telefon_ve_web_sitesi_bir_sey_acmaz()
		{
			Baslat();
			Yap("tap btnFirmaListesi", "pick lstFirmaListe 2");
			// Row 2 is expected to have no second phone and no web site, so these taps should give
			// no "> " line at all.
			Assert.DoesNotContain("> ", Yap("tap lblFrTelefon2"));
			Assert.DoesNotContain("> ", Yap("tap lblFrWebSitesi"));
		}

		[Fact]
		public void Yol_tarifi_once_izin_ister_sonra_haritayi_acar()
		{
			Baslat();
			Yap("tap btnFirmaListesi", "pick lstFirmaListe 1", "location off");
			// Each tap checks one step. With location off there is a toast, the first tap with
			// location on only asks for permission, and the next tap is expected to open the map
			// at the firm's position.
			Assert.Contains("> toast: Konum servisi kapalı.", Yap("tap btnYolTarifi"));
			Yap("location on");
			Assert.Contains("> toast: Konum izni gerekli.", Yap("tap btnYolTarifi"));
			Assert.DoesNotContain("opened", Ekran);
			Assert.Contains("> opened: VIEW http://maps.google.com/maps?q=40.8041,29.4187", Yap("tap btnYolTarifi"));
		}

		[Fact]
		public void Eski_surumde_yol_tarifi_izinsiz_haritayi_acar()
		{
			Baslat();
			Yap("tap btnFirmaListesi", "pick lstFirmaListe 0");
			// Lollipop is older than Android 6.0, where runtime permissions began, so no
			// permission step is expected. The finally sets SdkInt back to P even when the assert
			// fails, so later tests do not run on Lollipop.
			Build.VERSION.SdkInt = BuildVersionCodes.Lollipop;
			try { Assert.Contains("> opened: VIEW http://maps.google.com/maps?q=40.8123,29.4312", Yap("tap btnYolTarifi")); }
			finally { Build.VERSION.SdkInt = BuildVersionCodes.P; }
		}

		[Fact]
		public void Konumu_olmayan_firmada_yol_tarifi_uyarir()
		{
			Baslat();
			Yap("tap btnFirmaListesi", "pick lstFirmaListe 3");
			Assert.Contains("> toast: Firmaya ait konum bilgisi bulunmamaktadır.", Yap("tap btnYolTarifi"));
			Assert.DoesNotContain("opened", Ekran);
		}

		[Fact]
		public void Baglanti_yokken_firma_ekranlari_uyarir_ve_ana_ekrana_doner()
		{
			Baslat();
			Yap("net off");
			foreach (var ekran in new[] { typeof(SektorFirmaListesi), typeof(SektorFirmaDetay) })
			{
				Device.Top.StartActivity(new Intent(Device.Top, ekran));
				Assert.Contains("> toast: İnternet bağlantınızı kontrol ediniz.\n> started: MainActivity", Yap("show"));
			}
		}

		[Fact]
		public void Ana_sayfa_ogesi_her_firma_ekranindan_ana_ekrani_acar()
		{
			Baslat();
			Assert.Contains("> started: MainActivity", Yap("drawer Sektörler", "menu action_home"));
			Assert.Contains("> started: MainActivity", Yap("tap btnFirmaListesi", "menu action_home"));
			Yap("tap btnFirmaListesi", "pick lstFirmaListe 0");
			Assert.Contains("> finished: SektorFirmaDetay\n> started: MainActivity", Yap("menu action_home"));
		}
	}
}
