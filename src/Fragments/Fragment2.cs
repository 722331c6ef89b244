/*
 * Gives the fragment two buttons that open other screens through intents. One opens the firm list
 * after clearing the shared sector name, and the other opens the map screen. The handlers are
 * attached to the freshly inflated layout each time the view is created.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SolbeRa.Activities;
using SolbeRa.Model;

namespace SolbeRa.Fragments
{
    /// <summary>
    /// The main screen: the firm list of all sectors and the map.
    /// </summary>
    public class Fragment2 : Android.Support.V4.App.Fragment
    {
        public static Fragment2 NewInstance()
        {
            return new Fragment2();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment2, container, false);

            view.FindViewById<Button>(Resource.Id.btnFirmaListesi).Click += (sender, e) =>
            {
                // Clears the sector name held in clsDataTransfer, so a name set earlier is not
                // handed on to the firm list.
                clsDataTransfer.SektorAdi = null;
                StartActivity(new Intent(Activity, typeof(SektorFirmaListesi)));
            };

            view.FindViewById<Button>(Resource.Id.btnHarita).Click += (sender, e) =>
            {
                StartActivity(new Intent(Activity, typeof(HaritaKonumAl)));
            };

            return view;
        }
    }
}
