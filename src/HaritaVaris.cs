/*
 * Shows a map with the user's current position, a destination marker and a red driving route
 * between them, and follows the user as they move. The destination comes from clsDataTransfer in
 * OnCreate, and the map is created on every resume. The map's own my-location events drive all
 * drawing. The first fix after a reset clears the map, draws both markers, requests the route and
 * fits both points on screen. Later fixes only move the position marker and camera, and only once
 * the user has moved more than 3 metres. The route JSON is fetched over HTTP and its encoded
 * overview polyline is decoded here.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using System.Net;
using System.Collections.Generic;
using Android.Locations;
using SolbeRa.Model;
using SolbeRa.WebServis;
using Newtonsoft.Json;
using Android.Graphics;

namespace SolbeRa.Activities
{
    /// <summary>
    /// Activity whose up navigation returns to HaritaKonumAl; it listens to the network location
    /// provider but leaves OnLocationChanged empty.
    /// </summary>
    [Activity(Label = "Firma Bilgileri", ParentActivity = typeof(HaritaKonumAl))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = ".HaritaKonumAl")]
    public class HaritaVaris : BaseActivity, ILocationListener
    {
        protected override int LayoutResource => Resource.Layout.HaritaKonumAlArac;
        private WebClient webclient;
        /// <summary>
        /// False means the next location fix redraws the whole scene; it is reset by OnStart, the
        /// my-location button and provider changes.
        /// </summary>
        private bool HaritaAcilis = false;
        /// <summary>
        /// Set once a fix is more than 3 metres from the previous one; while it stays set, smaller
        /// steps still move the marker.
        /// </summary>
        private bool HareketeGecti = false;
        private GoogleMap map;

        /// <summary>
        /// (0,0) stands for "no fix yet", so the first real fix always differs from it.
        /// </summary>
        LatLng konum = new LatLng(0.0, 0.0);
        LatLng VarisKonum = new LatLng(0.0, 0.0);

        /// <summary>
        /// Distance in metres between the last two fixes, from Location.DistanceTo.
        /// </summary>
        double AradakiFark = 0;

        List<string> FirmaListesi = new List<string>();

        private LocationManager locMgr = null;
        /// <summary>
        /// Both markers are removed by map.Clear and re-added by HaritaKonumCiz and
        /// HaritaVarisKonumCiz on each full redraw.
        /// </summary>
        private Marker MarkerKonum;
        private Marker MarkerVaris;
        private WebServis.SolbeRa WebSvc = new WebServis.SolbeRa();
        string FirmaAdi = "";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            HaritaAcilis = false;

            // Company name from the launching intent, shown as the destination marker's title.
            FirmaAdi = Intent.GetStringExtra("FirmaAdi");

            // Destination is read from static clsDataTransfer fields once per creation.
            VarisKonum = new LatLng(clsDataTransfer.FrKonumLatitude, clsDataTransfer.FrKonumLongitude);
        }


        /// <summary>
        /// Sets the destination from a FrKonum service result, falling back to (0,0) when the
        /// result is null.
        /// </summary>
        private void WebSvc_FrKonumCompleted(object sender, FrKonumCompletedEventArgs e)
        {
            if (e.Result == null)
            {
                VarisKonum = new LatLng(0, 0);
                return;
            }

            VarisKonum = new LatLng(e.Result.KonumLat, e.Result.KonumLong);
        }
        /// <summary>
        /// Closes this activity directly with Finish instead of the base back behaviour.
        /// </summary>
        public override void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// Handles each my-location update from the map: it works out the distance from the
        /// previous fix, does a full redraw on the first fix after a reset, and otherwise tracks
        /// movement.
        /// </summary>
        private void Map_MyLocationChange(object sender, GoogleMap.MyLocationChangeEventArgs e)
        {
            try
            {
                LatLng KonumYeni = new LatLng(e.Location.Latitude, e.Location.Longitude);

                // Coordinates are compared as strings, so only a change visible in the formatted
                // value counts as a new position.
                if (konum.Latitude.ToString() != KonumYeni.Latitude.ToString() || konum.Longitude.ToString() != KonumYeni.Longitude.ToString())
                {
                    Location konum1 = new Location("a");
                    konum1.Latitude = konum.Latitude;
                    konum1.Longitude = konum.Longitude;

                    Location konum2 = new Location("bb");
                    konum2.Latitude = KonumYeni.Latitude;
                    konum2.Longitude = KonumYeni.Longitude;

                    // On the first fix after a reset, konum is still (0,0), so this distance is
                    // from (0,0) to the new point.
                    AradakiFark = konum1.DistanceTo(konum2);

                    konum = new LatLng(e.Location.Latitude, e.Location.Longitude);

                    // Full redraw: markers, a route request and a camera fit. It returns without
                    // moving the camera to the position.
                    if (HaritaAcilis == false)
                    {
                        map.Clear();
                        HaritaAcilis = true;
                        map.Clear();
                        HaritaKonumCiz("Şu anda buradasınız.".ToTrCevirString(), konum, Resource.Drawable.ic_woman2);
                        HaritaVarisKonumCiz(FirmaAdi, VarisKonum, Resource.Drawable.addmarker);
                        FnDrawPath(konum, VarisKonum);

                        LatLngBounds.Builder builder = new LatLngBounds.Builder();
                        builder.Include(konum);
                        builder.Include(VarisKonum);
                        var bounds = builder.Build();
                        // Fits both points with 50 pixels of padding around the bounds.
                        map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 50));
                                        
                        return;
                    }

                    // Until movement has started, jitter of 3 metres or less is ignored; e.g. a
                    // 2.5 m step leaves marker and camera where they are.
                    if (HareketeGecti == false && AradakiFark <= 3)
                    {
                        return;
                    }
                    
                    HareketeGecti = true;

                    MarkerKonum.Position = konum;

                    // Animates with bearing 45 and tilt 10 at the current zoom, then the
                    // MoveCamera below recentres on the new position.
                    HaritaKonumYaklasAcilis(konum, map.CameraPosition.Zoom);

                    map.MoveCamera(CameraUpdateFactory.NewLatLng(konum));

                    return; 
                }

                // Reached only when the new fix formats the same as the last one, so a standstill
                // clears the movement flag.
                HareketeGecti = false;
            }
            catch (Java.Lang.Exception ex)
            {
                Toast.MakeText(this, Constants.strException.ToTrCevirString() + ex.Message.ToTrCevirString(), ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Resetting konum to (0,0) together with the flag makes the next fix count as a change and
        /// trigger a full redraw.
        /// </summary>
        private void Map_MyLocationButtonClick(object sender, GoogleMap.MyLocationButtonClickEventArgs e)
        {
            HaritaAcilis = false;
            konum = new LatLng(0.0, 0.0);
        }

        /// <summary>
        /// Looks up the map fragment and wires the map asynchronously; the map field stays unset
        /// until MapReadyAction runs.
        /// </summary>
        private void HaritaOlustur()
        {
            var mapfragment = FragmentManager.FindFragmentById(Resource.Id.map).JavaCast<MapFragment>();

            OnMapReadyClass ReadyClass = new OnMapReadyClass();

            ReadyClass.MapReadyAction += delegate (GoogleMap obj)
            {
                map = obj;

                // Hides the map toolbar and turns on the blue dot and the my-location button,
                // which feed the two handlers below.
                map.UiSettings.MapToolbarEnabled = false;
                map.MyLocationEnabled = true;
                map.UiSettings.MyLocationButtonEnabled = true;
                map.MyLocationChange -= Map_MyLocationChange;
                map.MyLocationButtonClick -= Map_MyLocationButtonClick;
                map.MyLocationChange += Map_MyLocationChange;
                map.MyLocationButtonClick += Map_MyLocationButtonClick;
            };

            mapfragment.GetMapAsync(ReadyClass);


        }

        /// <summary>
        /// Builds a camera position at the given point with the given zoom, bearing 45 and tilt 10,
        /// and animates to it on the UI thread. Java exceptions are only logged.
        /// </summary>
        private void HaritaKonumYaklasAcilis(LatLng Konum, float Mesafe)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    var cameraPosition = CameraPosition.InvokeBuilder();
                    cameraPosition.Target(Konum);
                    cameraPosition.Zoom(Mesafe);
                    cameraPosition.Bearing(45);
                    cameraPosition.Tilt(10);
                    CameraUpdate cameraUpdate = CameraUpdateFactory.NewCameraPosition(cameraPosition.Build());

                    map.AnimateCamera(cameraUpdate);
                }
                catch (Java.Lang.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

            });
        }


        /// <summary>
        /// Adds the current-position marker and keeps it in MarkerKonum so later fixes can move it
        /// instead of re-adding it.
        /// </summary>
        private void HaritaKonumCiz(string Baslik, LatLng Konum, int resourceId)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    var markerkonum = new MarkerOptions();
                    markerkonum.SetTitle(Baslik);
                    markerkonum.SetPosition(Konum);
                    markerkonum.SetIcon(BitmapDescriptorFactory.FromResource(resourceId));
                    MarkerKonum = map.AddMarker(markerkonum);
                }
                catch (Java.Lang.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            });
        }

        /// <summary>
        /// Adds the destination marker with the given title and icon and keeps it in MarkerVaris.
        /// </summary>
        private void HaritaVarisKonumCiz(string Baslik, LatLng Konum, int resourceId)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    var markerhedef = new MarkerOptions();
                    markerhedef.SetTitle(Baslik);
                    markerhedef.SetPosition(Konum);
                    markerhedef.SetIcon(BitmapDescriptorFactory.FromResource(resourceId));
                    MarkerVaris = map.AddMarker(markerhedef);
                }
                catch (Java.Lang.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
               
            });
        }

        /// <summary>
        /// Any download failure returns Constants.strException in place of JSON.
        /// </summary>
        private async Task<string> FnHttpRequest(string strUri)
        {
            // A new client is made per call and disposed and cleared in finally, so the field
            // holds a client only while a download runs.
            webclient = new WebClient();
            string strResult = string.Empty;

            try
            {
                strResult = await webclient.DownloadStringTaskAsync(new Uri(strUri));
                Console.WriteLine(strResult);
            }
            catch (Exception)
            {
                strResult = Constants.strException;
            }
            finally
            {
                if (webclient != null)
                {
                    webclient.Dispose();
                    webclient = null;
                }
            }
            return strResult;
        }

        private async void FnDrawPath(LatLng Konum, LatLng VarisNoktasi)
        {
            // Builds "lat,lng" pairs for origin and destination, replacing commas with dots so a
            // comma-decimal culture gives e.g. "41,5" → "41.5". The pairs fill the first two
            // placeholders of Constants.strGoogleDirectionUrl.
            string strUrl = string.Format(Constants.strGoogleDirectionUrl, (Konum.Latitude.ToString().Replace(',', '.') + "," + Konum.Longitude.ToString().Replace(',', '.')), (VarisNoktasi.Latitude.ToString().Replace(',', '.') + "," + VarisNoktasi.Longitude.ToString().Replace(',', '.')));
            var strResult = await FnHttpRequest(strUrl);
            // The sentinel from FnHttpRequest is compared by value; on a match a toast is shown
            // and no route is drawn.
            if (strResult == Constants.strException)
            {
                Toast.MakeText(this, Constants.strWebServis.ToTrCevirString(), ToastLength.Long).Show();
                return;
            }
            FnSetDirectionQuery(strResult);
        }

        private void FnSetDirectionQuery(string strJSONDirectionResponse)
        {
            // Only the first route's overview polyline is drawn; a response with no routes draws
            // nothing.
            GoogleDirectionClass googleDirectionClass = JsonConvert.DeserializeObject<GoogleDirectionClass>(strJSONDirectionResponse);

            if (googleDirectionClass.routes.Count > 0)
            {
                // Get Overview Polyline Points from the Google Direction query
                string strPolyline = googleDirectionClass.routes[0].overview_polyline.points;
                List<Location> lstDecodedPolyLinePoints = FnDecodePolylinePoints(strPolyline);
                // Decoded Location points are copied into a LatLng array in order for
                // PolylineOptions.
                LatLng[] ArrPoints = new LatLng[lstDecodedPolyLinePoints.Count];
                int i = 0;

                foreach (var pt in lstDecodedPolyLinePoints)
                {
                    ArrPoints[i++] = new LatLng(pt.Latitude, pt.Longitude);
                }

                PolylineOptions polylineoption = new PolylineOptions();
                // The route is drawn as a red geodesic line and added on the UI thread.
                polylineoption.InvokeColor((int)Color.Red);
                polylineoption.Geodesic(true);
                polylineoption.Add(ArrPoints);
                RunOnUiThread(() =>
                {
                    map.AddPolyline(polylineoption);
                });
            }
        }
        /// <summary>
        /// Decodes a Google encoded polyline: each value is 5-bit chunks offset by 63, low chunk
        /// first, with bit 32 marking that more chunks follow. Values are zigzag-signed deltas in
        /// 1e-5 degrees, added to running latitude and longitude totals.
        /// </summary>
        private List<Location> FnDecodePolylinePoints(string encodedPoints)
        {
            if (string.IsNullOrEmpty(encodedPoints))
            {
                // Empty or null input yields null rather than an empty list.
                return null;
            }

            var poly = new List<Location>();
            char[] polylinechars = encodedPoints.ToCharArray();
            int index = 0;

            int currentLat = 0;
            int currentLng = 0;
            int next5bits;

            try
            {
                while (index < polylinechars.Length)
                {
                    int sum = 0;
                    int shifter = 0;
                    do
                    {
                        // Subtracting 63 recovers the chunk, e.g. 'A' (65) gives 2, and '_' (95)
                        // gives 32, which carries on to the next chunk.
                        next5bits = polylinechars[index++] - 63;
                        sum |= (next5bits & 31) << shifter;
                        shifter += 5;
                    } while (next5bits >= 32 && index < polylinechars.Length);

                    // Stops if the latitude consumed the last character, since no longitude would
                    // follow.
                    if (index >= polylinechars.Length)
                    {
                        break;
                    }

                    // Zigzag decoding: an even sum halves, an odd one becomes ~(sum>>1). E.g. sum
                    // 2 adds 1, and sum 1 adds ~0 = -1.
                    currentLat += (sum & 1) == 1 ? ~(sum >> 1) : sum >> 1;
                    sum = 0;
                    shifter = 0;
                    do
                    {
                        next5bits = polylinechars[index++] - 63;
                        sum |= (next5bits & 31) << shifter;
                        shifter += 5;
                    } while (next5bits >= 32 && index < polylinechars.Length);

                    if (index >= polylinechars.Length && next5bits >= 32)
                    {
                        break;
                    }
                    currentLng += (sum & 1) == 1 ? ~(sum >> 1) : sum >> 1;
                    Location mLoc = new Location(encodedPoints);
                    // Totals are in 1e-5 degrees, so 3850000 becomes 38.5.
                    mLoc.Latitude = Convert.ToDouble(currentLat) / 100000.0;
                    mLoc.Longitude = Convert.ToDouble(currentLng) / 100000.0;
                    poly.Add(mLoc);
                }
            }
            catch
            {
                // Any decoding exception shows a toast, and the points decoded so far are still
                // returned.
                RunOnUiThread(() =>
                {
                    Toast.MakeText(this, Constants.strPleaseWait.ToTrCevirString(), ToastLength.Short).Show();
                });
            }
            return poly;
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Returning to the activity forces a full redraw on the next fix.
            HaritaAcilis = false;
        }

        protected override void OnResume()
        {
            base.OnResume();

            locMgr = GetSystemService(LocationService) as LocationManager;

            if (locMgr.AllProviders.Contains(LocationManager.NetworkProvider)
                && locMgr.IsProviderEnabled(LocationManager.NetworkProvider))
            {
                // Asks for network fixes every 2000 ms or 1 m. They arrive at the empty
                // OnLocationChanged, and drawing comes only from the map's my-location event.
                locMgr.RequestLocationUpdates(LocationManager.NetworkProvider, 2000, 1, this);

            }
            else
            {
                Toast.MakeText(this, Constants.strNoKonum.ToTrCevirString(), ToastLength.Long).Show();
            }

            // This runs on every resume; the map handlers are taken off before they are subscribed
            // again, so each runs once.
            HaritaOlustur();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Unregisters the listener registered in OnResume.
            locMgr.RemoveUpdates(this);
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Turns off the blue dot and the button, and resets state so the first fix after
        /// re-enabling redraws everything.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
            konum = new LatLng(0.0, 0.0);
            HaritaAcilis = false;
            map.MyLocationEnabled = false;
            map.UiSettings.MyLocationButtonEnabled = false;
            Toast.MakeText(this, Constants.strNoKonum.ToTrCevirString(), ToastLength.Long).Show();
        }

        /// <summary>
        /// Turns the my-location layer back on; konum and the flag are reset so the next fix is a
        /// full redraw.
        /// </summary>
        public void OnProviderEnabled(string provider)
        {
            konum = new LatLng(0.0, 0.0);
            HaritaAcilis = false;
            map.MyLocationEnabled = true;
            map.UiSettings.MyLocationButtonEnabled = true;

        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras) { }

        public void OnLocationChanged(Location location) { }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Adds the shared main menu; the home and route items are handled below.
            MenuInflater.Inflate(Resource.Menu.main_menu, menu);    // mobil menu
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            // Home starts a new MainActivity; this activity stays open.
            if (id == Resource.Id.menu_home)
            {
                var mainActivity = new Intent(this, typeof(MainActivity));
                StartActivity(mainActivity);
            }

            // The route item redraws markers and route from the last known position without
            // waiting for a new fix; it needs the map to be ready.
            if (id == Resource.Id.menu_Rota && map != null)
            {
                map.Clear();

                HaritaKonumCiz("Şu anda buradasınız.".ToTrCevirString(), konum, Resource.Drawable.ic_woman2);
                HaritaVarisKonumCiz(FirmaAdi, VarisKonum, Resource.Drawable.addmarker);
                FnDrawPath(konum, VarisKonum);

                MarkerKonum.Position = konum;
                HaritaKonumYaklasAcilis(konum, map.CameraPosition.Zoom);

                map.MoveCamera(CameraUpdateFactory.NewLatLng(konum));
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
