/*
 * Fetches a text from the web service and shows it in a single TextView, after first checking
 * connectivity. With no connection, a toast is shown and MainActivity is opened instead. OnCreate
 * starts the asynchronous request, and the completion handler writes the result into lblHakkimizda
 * or shows a toast when that fails. Back finishes the activity, and the menu offers a route to
 * MainActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using SolbeRa.Model;
using Android.Views;

namespace SolbeRa.Activities
{
    [Activity(Label = "OBVERA HAKKINDA", ParentActivity = typeof(MainActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = ".MainActivity")]
    public class Hakkimizda : BaseActivity
    {
        /// <summary>
        /// One proxy per activity instance. Its completion event delivers the text for the request
        /// started in OnCreate.
        /// </summary>
        WebServis.SolbeRa WebSvc = new WebServis.SolbeRa();
        TextView lblHakkimizda;

        protected override int LayoutResource
        {
            get { return Resource.Layout.Hakkimizda; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            lblHakkimizda = FindViewById<TextView>(Resource.Id.lbHakkimizda);

            if (CommonHelperClass.FnIsConnected(this) == true)
            {
                // The request starts here, and its result arrives through
                // BilgiHakkimizdaCompleted, which is wired up on the next line.
                WebSvc.BilgiHakkimizdaAsync(true);
                WebSvc.BilgiHakkimizdaCompleted += WebSvc_BilgiHakkimizdaCompleted;
            }
            else
            {
                Toast.MakeText(this, Constants.strNoInternet.ToTrCevirString(), ToastLength.Long).Show();
                // This activity is not finished here, so it stays on the back stack under
                // MainActivity.
                Intent intentAnaEkran = new Intent(this, typeof(MainActivity));
                StartActivity(intentAnaEkran);
            }
        }

        void WebSvc_BilgiHakkimizdaCompleted(object sender, WebServis.BilgiHakkimizdaCompletedEventArgs e)
        {
            try
            {
                // A null result leaves the label as the layout defined it and shows no message.
                if (e.Result == null)
                    return;
                lblHakkimizda.Text = e.Result;
            }
            catch (System.Exception)
            {
                // Any exception while setting the label becomes a toast instead of propagating.
                Toast.MakeText(this, Constants.strWebServis.ToTrCevirString(), ToastLength.Long).Show();
            }
        }

        public override void OnBackPressed()
        {
            // Closes this screen directly instead of using the default back handling.
            Finish();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.GeriAnaProjeMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnAnaProje:
                    Intent mainActivity = new Intent(this, typeof(MainActivity));
                    StartActivity(mainActivity);
                    // After MainActivity is started, the base result is returned, so this method
                    // does not itself report the item as handled.
                    return base.OnOptionsItemSelected(item);
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
