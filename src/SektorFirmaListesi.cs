/*
 * Lists the firms of one sector and opens the detail screen for a tapped firm. The sector name is
 * read from the shared clsDataTransfer.SektorAdi. Firms come from the cached clsDTFirmaList table
 * when it has rows; otherwise they are fetched from the web service, and the completion handler
 * refills that cache. yeniListe holds the firms of the sector, and yeniListeArama holds whatever
 * the search box currently shows. Row clicks index into yeniListeArama, which is why it is
 * replaced every time the adapter is.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

using SolbeRa.Comparer;
using SolbeRa.Model;
using SolbeRa.Model.DT;
using SolbeRa.WebServis;

namespace SolbeRa.Activities
{
	/// <summary>
	/// Up navigation returns to the sector list.
	/// </summary>
	[Activity(ParentActivity = typeof(SektorListesi))]
	[MetaData("android.support.PARENT_ACTIVITY", Value = ".SektorListesi")]
	public class SektorFirmaListesi : BaseActivity
	{
		#region Değişkenler

		string _SektorAdi;

		ListView lstFirmaListe;

		/// <summary>
		/// All firms of the current sector, or every firm when no sector name was passed.
		/// </summary>
		List<clsSektorFirmaListesi> yeniListe = new List<clsSektorFirmaListesi>();
		/// <summary>
		/// The list bound to the adapter. Click positions refer to this list, not to yeniListe.
		/// </summary>
		List<clsSektorFirmaListesi> yeniListeArama = new List<clsSektorFirmaListesi>();

		adpSektorFirmaListesi adapter;

		EditText _inputSearch;

		ProgressDialog progress;

		int i;

		int deneme;

		WebServis.SolbeRa WebSvc = new WebServis.SolbeRa();

		#endregion

		#region Eventlar

		protected override int LayoutResource => Resource.Layout.sektor_firmalariListe;

		public override void OnBackPressed()
		{
			Finish();
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			_SektorAdi = clsDataTransfer.SektorAdi;

			_inputSearch = FindViewById<EditText>(Resource.Id.inputSearch);
			_inputSearch.TextChanged += _inputSearch_TextChanged;
			lstFirmaListe = FindViewById<ListView>(Resource.Id.lstFirmaListe);
			lstFirmaListe.ItemClick += LstFirmaListe_ItemClick;

			// With no sector chosen, the title falls back to a generic list title and no sector
			// filter is applied below.
			if (_SektorAdi != null)
			{
				Title = _SektorAdi;
			}
			else
			{
				Title = "Firma Listesi";
			}

			if (CommonHelperClass.FnIsConnected(this))
			{
				progress = new ProgressDialog(this);
				LoadWebservis.Mesaj(progress);

				// An empty table means the cache was never filled, so the whole firm list is
				// requested once and kept for later visits.
				if (clsDTFirmaList.dtFIRMALIST.Rows.Count == 0)
				{
					WebSvc.SektorFrListAsync(true);
					WebSvc.SektorFrListCompleted += WebSvc_SektorFrListCompleted;
				}
				else
				{
					foreach (DataRow datarow in clsDTFirmaList.dtFIRMALIST.Rows)
					{
						// In this cached path the name is built by joining the stored FIRMAADI,
						// ADANO and PARSElNO column values exactly as they were saved by
						// tmpFirmaEkle.
						yeniListe.Add(new clsSektorFirmaListesi
						{
							FirmaID = datarow["FIRMAID"].ToString(),
							FirmaAdi = datarow["FIRMAADI"].ToString() + datarow["ADANO"].ToString() + datarow["PARSElNO"].ToString(),
							AdaNo = datarow["ADANO"].ToString(),
							ParselNo = datarow["PARSElNO"].ToString(),
							SektorAdi = datarow["SEKTORADI"].ToString(),
							Logo = null
						});
					}

					if (_SektorAdi != null)
					{
						yeniListe = yeniListe.Where(p => p.SektorAdi == _SektorAdi).ToList();
					}

					// Both fields refer to the same list here; the search handler later replaces
					// yeniListeArama with a new one.
					yeniListeArama = yeniListe;
					adapter = new adpSektorFirmaListesi(this, yeniListe);
					lstFirmaListe.Adapter = adapter;

					progress.Dismiss();


				}

			}
			else
			{
				Toast.MakeText(this, Constants.strNoInternet.ToTrCevirString(), ToastLength.Long).Show();

				Intent _d = new Intent(this, typeof(MainActivity));
				StartActivity(_d);
			}
		}

		private void _inputSearch_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Searches only within the sector's firms. The name is compared in lower case on both
			// sides, while ada and parcel numbers are searched for the lower-cased input as
			// stored. An empty input matches every firm.
			var aranan = yeniListe.Where(FrListesi => FrListesi.FirmaAdi.ToLower().Contains(_inputSearch.Text.ToLower()) || FrListesi.ParselNo.Contains(_inputSearch.Text.ToLower()) || FrListesi.AdaNo.Contains(_inputSearch.Text.ToLower())).ToList();
			adapter = new adpSektorFirmaListesi(this, aranan);
			yeniListeArama = aranan;
			lstFirmaListe.Adapter = adapter;
		}


		private void LstFirmaListe_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				// A firm with an empty display name does not open the detail screen.
				if (yeniListeArama[e.Position].FirmaAdi.Length > 0)
				{
					Intent SektorFirmaIntent = new Intent(this, typeof(SektorFirmaDetay));
					SektorFirmaIntent.PutExtra("FirmaID", yeniListeArama[e.Position].FirmaID.ToString());
					StartActivity(SektorFirmaIntent);
				}
			}

			catch (System.Exception fex)
			{
				Toast.MakeText(this, fex.Message, ToastLength.Long).Show();
			}
		}

		/// <summary>
		/// Refills the shared firm table and this screen's list from the service result. A null
		/// result only closes the dialog, leaving the list empty.
		/// </summary>
		private void WebSvc_SektorFrListCompleted(object sender, SektorFrListCompletedEventArgs e)
		{
			try
			{
				if (e.Result == null)
				{
					progress.Dismiss();
					return;
				}

				// Column setup runs before Clear so the rows added by tmpFirmaEkle below match the
				// table layout.
				clsDTFirmaList.colOlustur();
				clsDTFirmaList.dtFIRMALIST.Clear();
				yeniListe.Clear();

				foreach (FrList item in e.Result)
				{
					// The display name appends only the parts that are present. For example, AdaNo
					// "12" with an empty ParselNo gives "Name / A:12".
					yeniListe.Add(new clsSektorFirmaListesi
					{
						FirmaID = item.FirmaID.ToString(),
						FirmaAdi = item.FirmaAdi.ToString() + (item.AdaNo != "" ? " / A:" + item.AdaNo : "") + (item.ParselNo != "" ? " / P:" + item.ParselNo : ""),
						AdaNo = item.AdaNo.ToString(),
						ParselNo = item.ParselNo.ToString(),
						SektorAdi = item.SektorAdi.ToString(),
						Logo = null
					});

					// The full list, from every sector, goes into the shared cache, so later
					// visits to other sectors can read it without a request.
					clsDTFirmaList.tmpFirmaEkle(item.FirmaID.ToString(), item.FirmaAdi.ToString(), item.SektorAdi.ToString(), (item.ParselNo != "" ? " / P:" + item.ParselNo : ""), (item.AdaNo != "" ? " / A:" + item.AdaNo : ""), float.Parse(item.FrKonumLatitude.ToString()), float.Parse(item.FrKonumLongitude.ToString()), null);
				}

				// The sector filter runs after the cache is filled, so it narrows only this
				// screen's list.
				if (_SektorAdi != null)
				{
					yeniListe = yeniListe.Where(p => p.SektorAdi == _SektorAdi).ToList();
				}

				adapter = new adpSektorFirmaListesi(this, yeniListe);
				lstFirmaListe.Adapter = adapter;

				yeniListeArama = yeniListe;


				progress.Dismiss();
			}

			catch (System.Exception)
			{
				// A failure reissues the request; the attached handler runs again on completion.
				// After the last try the dialog closes with a message.
				if (LoadWebservis.TekrarDene(this, progress, ref deneme))
					WebSvc.SektorFrListAsync(true);
			}
		}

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
				// MainActivity is started on top of this screen without finishing it.
				Intent actIntent = new Intent(this, typeof(MainActivity));
				StartActivity(actIntent);
			}
			return base.OnOptionsItemSelected(item);
		}

		#endregion
	}
}
