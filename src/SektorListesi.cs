/*
 * Shows the list of sectors and opens the firm list for a tapped sector. Sector names come from
 * the cached clsDTSektor table when it has rows; otherwise they are fetched from the web service,
 * and the completion handler refills that cache. A click stores the chosen name in the shared
 * clsDataTransfer.SektorAdi, which SektorFirmaListesi reads in its OnCreate.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using SolbeRa.Comparer;
using SolbeRa.Model;
using SolbeRa.Model.DT;
using SolbeRa.WebServis;

namespace SolbeRa.Activities
{
	[Activity(Label = "Sektör Listesi", ParentActivity = typeof(MainActivity))]
	[MetaData("android.support.PARENT_ACTIVITY", Value = ".MainActivity")]
	public class SektorListesi : BaseActivity
	{
		#region Değişkenler

		/// <summary>
		/// The list bound to the adapter. Click positions index into it directly.
		/// </summary>
		List<clsSektorListesi> yeniListe = new List<clsSektorListesi>();

		ListView lstSektorListe;
		WebServis.SolbeRa WebSvc = new WebServis.SolbeRa();
		ProgressDialog dlg;
		/// <summary>
		/// Retry counter shared by every retry of the sector request, passed by reference to
		/// TekrarDene.
		/// </summary>
		int deneme;

		#endregion

		#region Eventler

		protected override int LayoutResource => Resource.Layout.sektor_listesi;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			lstSektorListe = FindViewById<ListView>(Resource.Id.lstSektorListe);

			lstSektorListe.ItemClick += LstSektorListe_ItemClick;

			dlg = new ProgressDialog(this);
			LoadWebservis.Mesaj(dlg);

			// An empty table means the sectors were never fetched. This screen makes no
			// connectivity check before requesting them.
			if (clsDTSektor.dtSEKTOR.Rows.Count == 0)
			{
				WebSvc.SektorListAsync(true);
				WebSvc.SektorListCompleted += WebSvc_SektorListCompleted;

			}
			else
			{
				foreach (DataRow datarow in clsDTSektor.dtSEKTOR.Rows)
				{
					yeniListe.Add(new clsSektorListesi
					{
						sektorAdi = datarow["SEKTORADI"].ToString()
					});
				}

				adpSektorListesi adapter = new adpSektorListesi(this, yeniListe);
				lstSektorListe.Adapter = adapter;

				dlg.Dismiss();
			}
		}

		private void WebSvc_SektorListCompleted(object sender, SektorListCompletedEventArgs e)
		{
			try
			{
				if (e.Result == null)
				{
					dlg.Dismiss();
					return;
				}

				else


				{
					// Column setup runs before Clear so tmpSektorEkle adds rows to the expected
					// layout, and the old list is emptied so a retried result does not leave
					// duplicates.
					clsDTSektor.colOlustur();
					clsDTSektor.dtSEKTOR.Clear();
					yeniListe.Clear();
					foreach (string item in e.Result)
					{
						yeniListe.Add(new clsSektorListesi()
						{
							sektorAdi = item.ToString()
						});

						clsDTSektor.tmpSektorEkle(item.ToString());
					}
				}

				adpSektorListesi adapter = new adpSektorListesi(this, yeniListe);
				lstSektorListe.Adapter = adapter;

				dlg.Dismiss();
			}

			catch (System.Exception)
			{
				// A failure reissues the request; this handler runs again on completion. After the
				// last try the dialog closes with a message.
				if (LoadWebservis.TekrarDene(this, dlg, ref deneme))
					WebSvc.SektorListAsync(true);
			}
		}

		private void LstSektorListe_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				// An empty sector name does not open the firm list.
				if (yeniListe[e.Position].sektorAdi.Length > 0)
				{
					Intent SektorFirmaIntent = new Intent(this, typeof(SektorFirmaListesi));
					// The name is passed through shared state rather than an intent extra. It must
					// be set before StartActivity so the firm list sees it in OnCreate.
					clsDataTransfer.SektorAdi = yeniListe[e.Position].sektorAdi;
					StartActivity(SektorFirmaIntent);
				}
			}

			catch (System.Exception sex)
			{
				Toast.MakeText(this, sex.Message.ToTrCevirString(), ToastLength.Long).Show();
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.menu_main, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override void OnBackPressed()
		{
			Finish();
		}


		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;
			if (id == Resource.Id.action_home)
			{
				// Starts MainActivity on top of this screen without finishing it.
				Intent actIntent = new Intent(this, typeof(MainActivity));
				StartActivity(actIntent);
			}
			return base.OnOptionsItemSelected(item);
		}

		#endregion
	}
}
