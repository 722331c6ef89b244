namespace SolbeRa.Model
{
	public static class Constants
	{
		public const string strNoInternet = "İnternet bağlantınızı kontrol ediniz.";
		public const string strWebServis = "Sunucuya ulaşılamadı. Lütfen daha sonra tekrar deneyiniz.";
		public const string strNoKonum = "Konum servisi kapalı. Lütfen konumunuzu açınız.";
		public const string strNoKonumIzin = "Konum izni gerekli. İzin verdikten sonra tekrar deneyiniz.";
		public const string strException = "Bir hata oluştu: ";
		public const string strPleaseWait = "Yükleniyor, lütfen bekleyiniz...";
		// How many times in all a failed web service request is sent before the screen gives up.
		public const int intDenemeSayisi = 3;
		public const string strGoogleDirectionUrl = "http://maps.googleapis.com/maps/api/directions/json?origin={0}&destination={1}";
	}
}
