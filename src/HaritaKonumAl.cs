/*
 * Shows a Google map with the device's own position and markers for firms fetched from the web
 * service. It also lets the user search firms by name to open their coordinates in an external map
 * view, or tap a marker's info window to open HaritaVaris. OnCreate shows a progress dialog and
 * hooks the service completion. It fills FirmaListesi from the cached clsDTFirmaList table when
 * that table has rows, then asks for the map. The firm request is sent once the map is ready, and
 * its completion draws markers and, when the cache was empty, rebuilds it. HaritaAcilis and konum
 * decide whether own-location updates move the camera.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using SolbeRa.Model;
using Android.Gms.Maps;
using Android.Views;
using Android.Gms.Maps.Model;
using Android.Net;
using System.Linq;
using Android.Support.V4.View;
using Android.Graphics;
using SolbeRa.Model.DT;
using System.Globalization;

namespace SolbeRa.Activities
{
    [Activity(Label = "Harita", ParentActivity = typeof(MainActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = ".MainActivity")]
    public class HaritaKonumAl : BaseActivity, ILocationListener, GoogleMap.IInfoWindowAdapter, GoogleMap.IOnInfoWindowClickListener
    {
        #region Variable
        /// <summary>
        /// (0,0) means no position has been seen yet. The location button and the provider
        /// callbacks reset it so that the next fix counts as new.
        /// </summary>
        private LatLng konum = new LatLng(0, 0);
        private AutoCompleteTextView txtFirmaAdi1;
        /// <summary>
        /// Source for the search box. It is filled from the cached table in OnCreate or from the
        /// service response, and read by the adapter and by the item click.
        /// </summary>
        List<clsHaritaFirmaListesi> FirmaListesi = new List<clsHaritaFirmaListesi>();
        WebServis.SolbeRa WebSvc = new WebServis.SolbeRa();
        /// <summary>
        /// Map type toggle: 1 means the normal map is shown and the next press switches to
        /// satellite, 2 means the reverse.
        /// </summary>
        private int GorunumSayisi = 1;
        /// <summary>
        /// Becomes true once firm markers are drawn. While it is true, own-location updates no
        /// longer move the camera.
        /// </summary>
        private bool HaritaAcilis = false;
        private GoogleMap map;
        LocationManager locMgr;
        private Marker MarkerKonum;
        /// <summary>
        /// Retry counter passed by ref to LoadWebservis.TekrarDene when drawing the firms fails.
        /// </summary>
        private int deneme;

        private ProgressDialog dlg;
        #endregion

        //UI Elemanlarını Tanımlıyoruz
        protected override int LayoutResource
        {
            get { return Resource.Layout.HaritaEkranı; }
        }

        public override void OnBackPressed()
        {
            Finish();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //Servis Çağır
            dlg = new ProgressDialog(this);
            LoadWebservis.Mesaj(dlg);

            // Attached in every case, so markers are drawn whether FirmaListesi comes from the
            // cache or from the response.
            WebSvc.SektorFrListCompleted += FirmaKonumCizServisi;

            // With an empty cache, a second handler on the same completion rebuilds the cache and
            // FirmaListesi. Otherwise the list is built from cached rows, whose coordinates are
            // text parsed with float.Parse in the current culture.
            if (clsDTFirmaList.dtFIRMALIST.Rows.Count == 0)
            {
                WebSvc.SektorFrListCompleted += WebSvc_SektorFrListCompleted;
            }
            else
            {
                foreach (System.Data.DataRow item in clsDTFirmaList.dtFIRMALIST.Rows)
                {
                    FirmaListesi.Add(new clsHaritaFirmaListesi()
                    {
                        FirmaAdi = item["FIRMAADI"].ToString(),
                        FrKonumLatitude = float.Parse(item["FRKONUMLATITUDE"].ToString()),
                        FrKonumLongitude = float.Parse(item["FRKONUMLONGITUDE"].ToString()),
                    });
                }
            }


            // The service request itself is sent from the map-ready callback, not from here.
            HaritaOlustur();
        }

        void TxtFirmaAdi_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Matches the box text case-insensitively against display names. First throws when
                // nothing matches, and the catch rethrows.
                clsHaritaFirmaListesi fl_model = FirmaListesi.Where(p => p.FirmaAdi.ToLower() == txtFirmaAdi1.Text.ToLower()).First();

                // Either coordinate being zero counts as no location and produces a toast.
                if (fl_model.FrKonumLatitude != 0 && fl_model.FrKonumLongitude != 0)
                {
                    clsDataTransfer.FrKonumLatitude = fl_model.FrKonumLatitude;
                    clsDataTransfer.FrKonumLongitude = fl_model.FrKonumLongitude;

                    // Coordinates are appended to the base from WebSvc.GoogleMap() in invariant
                    // culture, so 40.5 and 29.25 become the suffix 40.5,29.25 whatever the device
                    // language.
                    Android.Net.Uri uri = Android.Net.Uri.Parse(string.Format(CultureInfo.InvariantCulture, WebSvc.GoogleMap() + "{0},{1}", clsDataTransfer.FrKonumLatitude, clsDataTransfer.FrKonumLongitude));
                    Intent intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                }
                else
                {
                    Toast.MakeText(this, "Seçilen firmaya ait konum bilgisi bulunmamaktadır.".ToTrCevirString(), ToastLength.Long).Show();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        void TxtFirmaAdi_Click(object sender, EventArgs e)
        {
            // Clicking the box clears it so that a new name can be typed.
            txtFirmaAdi1.Text = "";
        }

        void TxtFirmaAdi_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // A fresh adapter over every name is built on each text change. Filtering is left to
            // the AutoCompleteTextView.
            var adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, FirmaListesi.Select(p => p.FirmaAdi).ToList());
            txtFirmaAdi1.Adapter = adapter;
        }

        void WebSvc_SektorFrListCompleted(object sender, WebServis.SektorFrListCompletedEventArgs e)
        {
            try
            {
                if (e.Result == null)
                {
                    dlg.Dismiss();
                    return;
                }

                // Both the cached table and the in-memory list are emptied before the response is
                // copied in, so a repeated completion does not duplicate entries.
                clsDTFirmaList.colOlustur();
                clsDTFirmaList.dtFIRMALIST.Clear();
                FirmaListesi.Clear();
                foreach (var Frmlist in e.Result)
                {
                    // Suffixes are added only for non-empty values, so firm X with AdaNo 12 and no
                    // ParselNo becomes "X / A:12". The search matches against these names.
                    FirmaListesi.Add(new clsHaritaFirmaListesi()
                    {
                        FirmaAdi = Frmlist.FirmaAdi + (Frmlist.AdaNo != "" ? " / A:" + Frmlist.AdaNo : "") + (Frmlist.ParselNo != "" ? " / P:" + Frmlist.ParselNo : ""),
                        FrKonumLatitude = Frmlist.FrKonumLatitude,
                        FrKonumLongitude = Frmlist.FrKonumLongitude,
                    });
                    // The same firm also goes into the cached table, which lets a later OnCreate
                    // skip this rebuild handler.
                    clsDTFirmaList.tmpFirmaEkle(Frmlist.FirmaID.ToString(), Frmlist.FirmaAdi, Frmlist.SektorAdi,
                                              Frmlist.ParselNo != "" ? " / P:" + Frmlist.ParselNo : "", Frmlist.AdaNo != "" ? " / A:" + Frmlist.AdaNo : "",
                                              float.Parse(Frmlist.FrKonumLatitude.ToString()), float.Parse(Frmlist.FrKonumLongitude.ToString()), null);
                }

                dlg.Dismiss();
            }
            catch (Exception)
            {
                // FirmaKonumCizServisi, attached to the same completion, sends the request again.
            }
        }

        void FirmaKonumCizServisi(object sender, WebServis.SektorFrListCompletedEventArgs e)
        {
            try
            {
                if (e.Result == null)
                {
                    dlg.Dismiss();
                    return;
                }

                // From here on, own-location updates stop moving the camera, so the view stays on
                // the firms.
                HaritaAcilis = true;
                int count = 0;
                foreach (var item in e.Result)
                {
                    count++;
                    // Only the first 100 firms get markers. The camera animates to each one in
                    // turn at zoom 14.29, so it ends on the last one drawn.
                    if (count <= 100)
                    {
                        LatLng haritaKonumu = new LatLng(item.FrKonumLatitude, item.FrKonumLongitude);
                        HaritaKonumYaklasAcilis(haritaKonumu, 14.29f);
                        FirmaKonumCiz(item.FirmaAdi.ToTrCevirString(), haritaKonumu, Resource.Drawable.marker_company);
                    }
                    dlg.Dismiss();
                }
            }
            catch (Exception)
            {
                // After the last try the dialog closes with a message.
                if (LoadWebservis.TekrarDene(this, dlg, ref deneme))
                    WebSvc.SektorFrListAsync(true);
            }
        }

        void Map_MyLocationChange(object sender, GoogleMap.MyLocationChangeEventArgs e)
        {
            try
            {
                //GPS konum-lat-long
                LatLng konumlatlong = new LatLng(e.Location.Latitude, e.Location.Longitude);

                // Positions are compared through their string forms, so only a change visible in
                // the printed value counts as movement.
                if (konum.Latitude.ToString() != konumlatlong.Latitude.ToString() || konum.Longitude.ToString() != konumlatlong.Longitude.ToString())
                {
                    //Konum
                    konum = new LatLng(e.Location.Latitude, e.Location.Longitude);
                    // Until firms are drawn, or after a reset, each new position zooms to 18 and
                    // adds another marker. Earlier markers stay on the map.
                    if (HaritaAcilis == false)
                    {
                        HaritaKonumYaklasAcilis(konum, 18);
                        HaritaKonumCiz("Şu anda buradasınız.".ToTrCevirString(), konum);
                    }
                }
            }
            catch (Java.Lang.Exception ex)
            {
                Toast.MakeText(this, Constants.strException.ToTrCevirString() + ex.Message.ToTrCevirString(), ToastLength.Long).Show();
            }
        }

        void Map_MyLocationButtonClick(object sender, GoogleMap.MyLocationButtonClickEventArgs e)
        {
            // Resetting both values makes the next location change count as new and lets it move
            // the camera again.
            HaritaAcilis = false;
            konum = new LatLng(0, 0);
        }

        void HaritaOlustur()
        {
            //Harita Oluştur
            MapFragment mapFragment = FragmentManager.FindFragmentById<MapFragment>(Resource.Id.map);

            // map is assigned only inside this action, so it stays null until the fragment reports
            // the map as ready.
            var mapReadyCallback = new OnMapReadyClass();
            mapReadyCallback.MapReadyAction += obj =>
            {
                map = obj;

                map.UiSettings.MapToolbarEnabled = false;
                // Enabling the own-location layer is what raises MyLocationChange, which drives
                // the camera and the own-position marker.
                map.MyLocationEnabled = true;
                map.UiSettings.MyLocationButtonEnabled = true;
                map.MyLocationChange += Map_MyLocationChange;
                map.MyLocationButtonClick += Map_MyLocationButtonClick;
                // The firms are asked for once the map is there to draw their markers on.
                WebSvc.SektorFrListAsync(true);
            };
            mapFragment.GetMapAsync(mapReadyCallback);
        }

        void HaritaKonumYaklasAcilis(LatLng Konum, float Mesafe)
        {
            // Posted to the UI thread because the service completion handlers call it as well as
            // the map events.
            RunOnUiThread(() =>
            {
                try
                {
                    CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
                    builder.Target(Konum);
                    builder.Zoom(Mesafe);
                    // Every camera move uses a 45° bearing and a 10° tilt. Only the target and the
                    // zoom vary between callers.
                    builder.Bearing(45);
                    builder.Tilt(10);
                    CameraPosition cameraPosition = builder.Build();
                    CameraUpdate cameraUpdate = CameraUpdateFactory.NewCameraPosition(cameraPosition);
                    map.AnimateCamera(cameraUpdate);
                }
                catch (Java.Lang.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }

        void HaritaKonumCiz(string Baslik, LatLng Konum)
        {
            RunOnUiThread(() =>
            {
                //Harita Çizdirme
                try
                {
                    MarkerOptions markerOpt1 = new MarkerOptions();
                    markerOpt1.SetTitle(Baslik);
                    markerOpt1.SetPosition(Konum);
                    // MarkerKonum holds only the most recent marker added by either drawing
                    // method.
                    MarkerKonum = map.AddMarker(markerOpt1);
                }
                catch (Java.Lang.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }

        void FirmaKonumCiz(string Baslik, LatLng Konum, int resourceId)
        {
            RunOnUiThread(() =>
            {
                //Harita Çizdirme
                try
                {
                    MarkerOptions markerOpt1 = new MarkerOptions();
                    markerOpt1.SetTitle(Baslik);
                    markerOpt1.SetPosition(Konum);
                    markerOpt1.SetIcon(BitmapDescriptorFactory.FromResource(resourceId));

                    MarkerKonum = map.AddMarker(markerOpt1);

                    // The adapter and the listener are set again for each firm marker. They apply
                    // to every marker on the map, including own-location ones.
                    map.SetInfoWindowAdapter(this);
                    map.SetOnInfoWindowClickListener(this);
                }
                catch (Java.Lang.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        //Ziyaretçinin Konum Bilgisini Bulun..
        protected override void OnResume()
        {
            base.OnResume();

            //Konum Servisi
            locMgr = GetSystemService(Context.LocationService) as LocationManager;
            if (locMgr.AllProviders.Contains(LocationManager.NetworkProvider)
            && locMgr.IsProviderEnabled(LocationManager.NetworkProvider))
            {
                // Asks the network provider for updates every 2000 ms or 1 m. OnLocationChanged
                // ignores them, because the map's MyLocationChange drives the camera instead.
                locMgr.RequestLocationUpdates(LocationManager.NetworkProvider, 2000, 1, this);
            }
            else
            {
                Toast.MakeText(this, Constants.strNoKonum.ToTrCevirString(), ToastLength.Long).Show();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Pairs with the request in OnResume so that no updates arrive while the activity is
            // paused.
            locMgr.RemoveUpdates(this);
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        public void OnProviderDisabled(string provider)
        {
            // Losing the provider resets the position state and hides the own-location layer and
            // button. Enabling it restores them.
            konum = new LatLng(0, 0);
            HaritaAcilis = false;
            map.MyLocationEnabled = false;
            map.UiSettings.MyLocationButtonEnabled = false;
            Toast.MakeText(this, Constants.strNoKonum.ToTrCevirString(), ToastLength.Long).Show();
        }

        public void OnProviderEnabled(string provider)
        {
            konum = new LatLng(0, 0);
            HaritaAcilis = false;
            map.MyLocationEnabled = true;
            map.UiSettings.MyLocationButtonEnabled = true;
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {

        }

        public void OnLocationChanged(Location location)
        {

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.HaritaMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_gorunum:
                    // Each press flips both the map type and the menu icon, alternating
                    // GorunumSayisi between 1 and 2.
                    switch (GorunumSayisi)
                    {
                        case 1:
                            item.SetIcon(Resource.Drawable.ic_satellite);
                            map.MapType = GoogleMap.MapTypeSatellite;
                            GorunumSayisi++;
                            break;
                        case 2:
                            item.SetIcon(Resource.Drawable.ic_goruntu);
                            map.MapType = GoogleMap.MapTypeNormal;
                            GorunumSayisi--;
                            break;
                    }
                    break;
                case Resource.Id.action_ara:
                    var searchfirma = MenuItemCompat.GetActionView(item);
                    // The search box is the menu item's action view. Handlers are removed before
                    // being added so that repeated presses never attach them twice.
                    txtFirmaAdi1 = searchfirma.JavaCast<AutoCompleteTextView>();
                    txtFirmaAdi1.SetTextColor(Color.White);
                    txtFirmaAdi1.SetWidth(500);
                    txtFirmaAdi1.TextChanged -= TxtFirmaAdi_TextChanged;
                    txtFirmaAdi1.Click -= TxtFirmaAdi_Click;
                    txtFirmaAdi1.ItemClick -= TxtFirmaAdi_ItemClick;
                    txtFirmaAdi1.TextChanged += TxtFirmaAdi_TextChanged;
                    txtFirmaAdi1.Click += TxtFirmaAdi_Click;
                    txtFirmaAdi1.ItemClick += TxtFirmaAdi_ItemClick;
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        #region InfoWindowRuler

        public Android.Views.View GetInfoContents(Marker marker)
        {
            return null;
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            // The whole info window is replaced by the custom layout, showing only the marker
            // title.
            View v = LayoutInflater.Inflate(Resource.Layout.CustomLayoutForInfoWindow, null, false);
            TextView lbl = v.FindViewById<TextView>(Resource.Id.txttitle);
            lbl.Text = marker.Title;
            return v;
        }

        public void OnInfoWindowClick(Marker marker)
        {
            // The marker position is stored in clsDataTransfer for HaritaVaris, which opens only
            // when network location is available. The title goes along as the FirmaAdi extra.
            clsDataTransfer.FrKonumLatitude = marker.Position.Latitude;
            clsDataTransfer.FrKonumLongitude = marker.Position.Longitude;

            locMgr = GetSystemService(Context.LocationService) as LocationManager;
            if (locMgr.AllProviders.Contains(LocationManager.NetworkProvider)
            && locMgr.IsProviderEnabled(LocationManager.NetworkProvider))
            {
                Intent intent = new Intent(this, typeof(HaritaVaris));
                intent.PutExtra("FirmaAdi", marker.Title);
                StartActivity(intent);
            }
            else
            {
                Toast.MakeText(this, Constants.strNoKonum.ToTrCevirString(), ToastLength.Long).Show();
            }
        }

        #endregion
    }
}
