/*
 * Shows an about screen with the installed version and two labels that link to a web page. On
 * creation it finds three text views and writes the package's version name into one. It wires the
 * other two to open the same web address in whichever app handles a view intent. Back closes the
 * screen, and the options menu's home item starts MainActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Widget;

namespace SolbeRa.Activities
{
    [Activity(Label = "OBVERA MOBIL", ParentActivity = typeof(MainActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = ".MainActivity")]
    public class SurumBilgisi : BaseActivity
    {
        TextView lblLean, lbllink, obvera;
       
        protected override int LayoutResource => Resource.Layout.surum_bilgisi;

 

        protected override void OnCreate(Bundle bundle)
        {
            // The view lookups below run only after the base call has finished.
            base.OnCreate(bundle);

            
            this.lblLean = this.FindViewById<TextView>(Resource.Id.lblLean);
            this.lbllink = this.FindViewById<TextView>(Resource.Id.lbllink);
            obvera = FindViewById<TextView>(Resource.Id.obvera);
            this.lbllink.Click += this.Lbllink_Click;
            this.lblLean.Click += this.LblLean_Click;

            var context = ApplicationContext;
            // Flag 0 asks for no extra package details and only VersionName is read, so a version
            // name of 2.1 shows as "OBVERA Mobil v2.1".
            this.obvera.Text = $"OBVERA Mobil v{context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName}";
        }

        private void Lbllink_Click(object sender, EventArgs e)
        {
            // Any exception from parsing or starting the viewer is caught and dropped, such as
            // when no app can handle the intent, so the tap then does nothing.
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("http://www.vendor.example");
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }
            catch (Exception)
            {
            }

        }

        private void LblLean_Click(object sender, EventArgs e)
        {
            // Opens the same address as Lbllink_Click, so both labels lead to one page.
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("http://www.vendor.example");
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }
            catch (Exception)
            {
            }


        }

        public override void OnBackPressed()
        {
          

            // Finish closes this activity in place of the default back handling, revealing the
            // activity beneath it on the stack.
            Finish();
        }       

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.ControlPanel, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ActionHome:
                    // A new MainActivity is started on top of this one without finishing this
                    // screen, and the item still falls through to the base handler.
                    Intent mainActivity = new Intent(this, typeof(MainActivity));
                    StartActivity(mainActivity);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
