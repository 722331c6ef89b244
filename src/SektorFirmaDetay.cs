/*
 * Shows one firm's details. OnCreate reads the firm id from the launching intent, binds the labels
 * and the picture slider, and, when a connection exists, requests the firm record from the web
 * service behind a progress dialog. The completion handler fills the labels, stores the firm's
 * coordinates in the shared clsDataTransfer fields and passes the picture addresses to the slider.
 * The slider's ImagesLoaded event then shows them on the UI thread. Tapping the phone, mail or web
 * labels opens the dialer, a mail app or a browser, and the route button opens a map at the stored
 * coordinates once the location checks pass.
 */
using Macaw.UIComponents;

using System;
using System.Globalization;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Opengl;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Telecom;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Java.Lang;

using SolbeRa.Model;
using SolbeRa.Model.DT;
using SolbeRa.WebServis;

using Newtonsoft.Json;

using static Android.Views.View;

namespace SolbeRa.Activities
{
	/// <summary>
	/// ParentActivity sends Up navigation back to the firm list, and the metadata entry declares
	/// the same parent for the support library.
	/// </summary>
	[Activity(ParentActivity = typeof(SektorFirmaListesi))]
	[MetaData("android.support.PARENT_ACTIVITY", Value = ".SektorFirmaListesi")]

	public class SektorFirmaDetay : BaseActivity
	{
		#region Değişkenler

		Android.Gms.Maps.Model.LatLng FirmaKonum = new Android.Gms.Maps.Model.LatLng(0, 0);
		WebServis.SolbeRa WebSvc = new WebServis.SolbeRa();

		TextView lblFirmaAdi;
		TextView lblFrTelefon;
		TextView lblFrTelefon2;
		TextView lblFrFaks;
		TextView lblFrAdresi;
		TextView lblFrMailAdresi;
		TextView lblFrWebSitesi;
		TextView lblFrFaaliyetAlani;
		TextView lblFirmaSektor;
		TextView lblFirmaAdaNo;
		TextView lblFirmaParselNo;
		TextView lblFirmaPaftaNo;
		TextView lblHakkinda;

		/// <summary>
		/// Set from the "FirmaID" intent extra and used again when a failed request is reissued.
		/// </summary>
		string FirmaID;

		Button YoltarifiAl;

		MultiImageView imageView;
		Bitmap[] resimBitmapleri = new Bitmap[4];

		string[] resimAdresleri = new string[4];

		ProgressDialog dlg;
		/// <summary>
		/// Retry counter passed by reference to LoadWebservis.TekrarDene, so it persists across
		/// retries for the life of this activity.
		/// </summary>
		int deneme;

		#endregion

		#region Eventler

		/// <summary>
		/// Raised after LoadImageList has been given the addresses. LoadImage is marshalled onto
		/// the UI thread because it updates the view.
		/// </summary>
		void ImageView_ImagesLoaded(object sender, EventArgs e)
		{
			RunOnUiThread(imageView.LoadImage);

		}

		/// <summary>
		/// Both location permissions are requested together when the route button finds fine
		/// location not yet granted.
		/// </summary>
		readonly string[] PermissionsLocation =
		{
			Android.Manifest.Permission.AccessCoarseLocation,
			Android.Manifest.Permission.AccessFineLocation
		};

		/// <summary>
		/// Request code that identifies the location permission request.
		/// </summary>
		const int RequestLocationId = 0;

		protected override int LayoutResource => Resource.Layout.firma_detay;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// The list screen puts the firm id in the intent; a missing extra yields null, which
			// is then sent to the service as is.
			FirmaID = Intent.GetStringExtra("FirmaID");
			// The previous firm's location is not used for this one before its details load.
			clsDataTransfer.FrKonumLatitude = 0;
			clsDataTransfer.FrKonumLongitude = 0;
			lblFirmaAdi = FindViewById<TextView>(Resource.Id.lblFirmaAdi);
			lblFrTelefon = FindViewById<TextView>(Resource.Id.lblFrTelefon);
			lblFrTelefon2 = FindViewById<TextView>(Resource.Id.lblFrTelefon2);
			lblFrFaks = FindViewById<TextView>(Resource.Id.lblFrFaks);
			lblFrAdresi = FindViewById<TextView>(Resource.Id.lblFrAdresi);
			lblFrMailAdresi = FindViewById<TextView>(Resource.Id.lblFrMailAdresi);
			lblFrWebSitesi = FindViewById<TextView>(Resource.Id.lblFrWebSitesi);
			lblFrFaaliyetAlani = FindViewById<TextView>(Resource.Id.lblFrFaaliyetAlani);
			lblFirmaSektor = FindViewById<TextView>(Resource.Id.lblFirmaSektor);
			lblFirmaAdaNo = FindViewById<TextView>(Resource.Id.lblFirmaAdaNo);
			lblFirmaParselNo = FindViewById<TextView>(Resource.Id.lblFirmaParselNo);
			lblHakkinda = FindViewById<TextView>(Resource.Id.lblHakkinda);
			lblFirmaPaftaNo = FindViewById<TextView>(Resource.Id.lblFirmaPaftaNo);
			YoltarifiAl = FindViewById<Button>(Resource.Id.btnYolTarifi);
			imageView = FindViewById<MultiImageView>(Resource.Id.EslesenMacih);

			// The slider draws these bitmaps as its page indicators, scaled to 30 by 30 by the
			// next call.
			imageView.SliderSelectedIcon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.slider_selected);
			imageView.SliderUnselectedIcon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.slider_unselected);
			imageView.SetSliderIconDimensions(30, 30);
			imageView.MagnifyEnabled = false;

			YoltarifiAl.Click += YoltarifiAl_Click;
			lblFrTelefon.Click += LblFrTelefon_Click;
			lblFrTelefon2.Click += LblFrTelefon2_Click;
			lblFrWebSitesi.Click += LblFrWebSitesi_Click;
			lblFrMailAdresi.Click += LblFrMailAdresi_Click;

			// Offline, no request is made. A toast is shown and MainActivity is started, while
			// this activity stays on the back stack.
			if (CommonHelperClass.FnIsConnected(this))
			{
				dlg = new ProgressDialog(this);
				LoadWebservis.Mesaj(dlg);

				// The request is started before the handler is attached. The completion is
				// delivered later, and both the result and any retries reach
				// WebSvc_FrBilgisiGetirCompleted.
				WebSvc.FrBilgisiGetirAsync(FirmaID, true);
				WebSvc.FrBilgisiGetirCompleted += WebSvc_FrBilgisiGetirCompleted;
			}
			else
			{
				Toast.MakeText(this, Constants.strNoInternet.ToTrCevirString(), ToastLength.Long).Show();
				var actIntent = new Intent(this, typeof(MainActivity));
				StartActivity(actIntent);
			}

			imageView.ImagesLoaded += ImageView_ImagesLoaded;
		}

		public override void OnBackPressed()
		{
			Finish();
		}

		/// <summary>
		/// ActionDial only opens the dialer with the number filled in and does not place a call.
		/// Any failure is ignored.
		/// </summary>
		private void LblFrTelefon2_Click(object sender, EventArgs e)
		{
			try
			{
				if (lblFrTelefon2.Text != "")
				{
					Android.Net.Uri uriFrTel2 = Android.Net.Uri.Parse("tel:" + lblFrTelefon2.Text);
					Intent intentFrTel2 = new Intent(Intent.ActionDial, uriFrTel2);
					StartActivity(intentFrTel2);
				}
			}

			catch (System.Exception)
			{

			}
		}

		/// <summary>
		/// ActionSend with type message/rfc822 limits the chooser to mail apps. If none is
		/// installed, StartActivity throws and the toast below is shown.
		/// </summary>
		private void LblFrMailAdresi_Click(object sender, EventArgs e)
		{
			try
			{
				if (lblFrMailAdresi.Text != "")
				{
					var email = new Intent(Intent.ActionSend);
					email.PutExtra(Intent.ExtraEmail, new string[] { lblFrMailAdresi.Text });
					email.SetType("message/rfc822");
					StartActivity(email);
				}
			}
			catch (System.Exception)
			{
				Toast.MakeText(this, "Kurulu posta servisi bulunamadı.".ToTrCevirString(), ToastLength.Long).Show();
			}
		}

		/// <summary>
		/// The label text is parsed as the URI unchanged, so it opens only if it forms a URI that
		/// some app can view. Failures are ignored.
		/// </summary>
		private void LblFrWebSitesi_Click(object sender, EventArgs e)
		{
			try
			{
				if (lblFrWebSitesi.Text != "")
				{
					Android.Net.Uri uriWebCek = Android.Net.Uri.Parse(lblFrWebSitesi.Text);
					Intent intentFrWebCek = new Intent(Intent.ActionView, uriWebCek);
					StartActivity(intentFrWebCek);
				}

			}
			catch (System.Exception)
			{

			}
		}

		private void LblFrTelefon_Click(object sender, EventArgs e)
		{
			try
			{
				if (lblFrTelefon.Text != "")
				{
					Android.Net.Uri uriFrTel = Android.Net.Uri.Parse("tel:" + lblFrTelefon.Text);
					Intent intentFrTel = new Intent(Intent.ActionDial, uriFrTel);
					StartActivity(intentFrTel);
				}
			}

			catch (System.Exception)
			{

			}
		}


		/// <summary>
		/// Opens a map at the firm's coordinates, which were stored by the completion handler. If
		/// the details never loaded, the coordinates are still the zeros set in OnCreate.
		/// </summary>
		private void YoltarifiAl_Click(object sender, EventArgs e)
		{
			// A zero on either axis counts as "no location", so a real coordinate of exactly 0
			// also shows the message.
			if (clsDataTransfer.FrKonumLatitude == 0 || clsDataTransfer.FrKonumLongitude == 0)
			{
				Toast.MakeText(this, "Firmaya ait konum bilgisi bulunmamaktadır.".ToTrCevirString(), ToastLength.Long).Show();
				return;
			}

			var locationManager = GetSystemService(LocationService) as LocationManager;

			// A route is offered only when the device has a network location provider and it is
			// switched on.
			if (locationManager.AllProviders.Contains(LocationManager.NetworkProvider) && locationManager.IsProviderEnabled(LocationManager.NetworkProvider))
			{
				// Before Android 6.0 there are no runtime permissions, so the map opens without a
				// permission check.
				if (Build.VERSION.SdkInt < BuildVersionCodes.M)
				{
					// InvariantCulture keeps a dot as the decimal separator and a comma between
					// the two values. For example, 40.5 and 29.1 become "40.5,29.1", not the
					// "40,5,29,1" that a Turkish locale would produce.
					Android.Net.Uri uriGcek2 = Android.Net.Uri.Parse(string.Format(CultureInfo.InvariantCulture, WebSvc.GoogleMap() + "{0},{1}", clsDataTransfer.FrKonumLatitude, clsDataTransfer.FrKonumLongitude));
					Intent intentGcek2 = new Intent(Intent.ActionView, uriGcek2);
					StartActivity(intentGcek2);
				}
				else
				{

					if (CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
					{
						Android.Net.Uri uriGcek = Android.Net.Uri.Parse(string.Format(CultureInfo.InvariantCulture, WebSvc.GoogleMap() + "{0},{1}", clsDataTransfer.FrKonumLatitude, clsDataTransfer.FrKonumLongitude));
						Intent intentGcek = new Intent(Intent.ActionView, uriGcek);
						StartActivity(intentGcek);
					}

					else
					{
						// The map is not opened here. The user has to press the button again after
						// granting the permission.
						RequestPermissions(PermissionsLocation, RequestLocationId);

						Toast.MakeText(this, Constants.strNoKonumIzin.ToTrCevirString(), ToastLength.Long).Show();
					}
				}
			}

			else
			{

				Toast.MakeText(this, Constants.strNoKonum.ToTrCevirString(), ToastLength.Long).Show();

			}
		}

		/// <summary>
		/// A null result closes the dialog and leaves every label empty. Otherwise each field is
		/// converted with ToString, so a null field throws and falls through to the retry in the
		/// catch block.
		/// </summary>
		private void WebSvc_FrBilgisiGetirCompleted(object sender, FrBilgisiGetirCompletedEventArgs e)
		{

			try
			{

				if (e.Result == null)
				{
					dlg.Dismiss();

					return;
				}

				Title = e.Result.FirmaAdi;
				lblFirmaAdi.Text = e.Result.FirmaAdi.ToString();
				lblFrTelefon.Text = e.Result.FirmaTelefon.ToString();
				lblFrTelefon2.Text = e.Result.FirmaTelefon2.ToString();
				lblFrFaks.Text = e.Result.FirmaFaks.ToString();
				// The address line joins street, district, city and country with single spaces,
				// for example "Main St 5 Center Ankara Turkey".
				lblFrAdresi.Text = e.Result.FirmaAdresi.ToString() + " " + e.Result.FrIlce.ToString() + " " + e.Result.FrSehir.ToString() + " " + e.Result.FrUlke.ToString();
				lblFrMailAdresi.Text = e.Result.FirmaMail.ToString();
				lblFrWebSitesi.Text = e.Result.FirmaWebSitesi.ToString();
				lblFrFaaliyetAlani.Text = e.Result.FirmaFaliyetAlani.ToString();
				lblFirmaSektor.Text = e.Result.FirmaSektor.ToString();
				lblHakkinda.Text = e.Result.FirmaHakkinda.ToString();
				lblFirmaAdaNo.Text = e.Result.FirmaAdaNo.ToString();
				lblFirmaParselNo.Text = e.Result.FirmaParselNo.ToString();
				lblFirmaPaftaNo.Text = e.Result.FirmaPaftalNo.ToString();
				// These shared values are what YoltarifiAl_Click reads.
				clsDataTransfer.FrKonumLatitude = e.Result.FirmaKonumLatitude;
				clsDataTransfer.FrKonumLongitude = e.Result.FirmaKonumLongitude;

				// The array is sized from FirmaResimCount and filled in enumeration order. The
				// count must cover every picture enumerated; otherwise the indexer throws and the
				// request is retried.
				string[] stringResimler = new string[e.Result.FirmaResimCount];

				int i = 0;
				foreach (FrResimLis item in e.Result.FirmaResimleri)
				{
					stringResimler[i] = item.FirmaResim;
					i++;
				}

				// The dialog is closed before the slider starts loading, so picture downloads are
				// not covered by the progress dialog.
				dlg.Dismiss();
				imageView.LoadImageList(stringResimler);

			}

			catch (System.Exception)
			{
				// Any exception repeats the same request. The handler stays attached, so its
				// completion runs this method again. After the last try the dialog closes with a
				// message.
				if (LoadWebservis.TekrarDene(this, dlg, ref deneme))
					WebSvc.FrBilgisiGetirAsync(FirmaID, true);
			}
		}

		/// <summary>
		/// Inflates the shared main menu, which contains the home action.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.menu_main, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;
			if (id == Resource.Id.action_home)
			{
				// Closes this screen before returning to MainActivity, so it is not left on the
				// back stack.
				Finish();
				var actIntent = new Intent(this, typeof(MainActivity));
				StartActivity(actIntent);
			}
			return base.OnOptionsItemSelected(item);
		}
		#endregion
	}
}
