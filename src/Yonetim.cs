/*
 * Shows a web page inside a WebView, with JavaScript and DOM storage enabled, loaded from the
 * address in the overridable Sayfa property. Links followed in the page load in the same WebView
 * through HelloWebViewClient. The back key and the menu's back item step through the WebView's
 * history first. With no history left, the menu item starts MainActivity while the back key falls
 * to the default handling.
 */
using Android.Webkit;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Views;

namespace SolbeRa.Activities
{
    [Activity(Label = "Yönetim Kurulu", ParentActivity = typeof(MainActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = ".MainActivity")]
    public class Yonetim : BaseActivity
    {      
        WebView web_view;

        protected override int LayoutResource => Resource.Layout.yonetim;

        /// <summary>
        /// A subclass can override this to show a different page with the same WebView setup and
        /// navigation.
        /// </summary>
        protected virtual string Sayfa => "https://portal.example/Yonetim.aspx?id=b13e2c3d-7558-403f-bc60-a0db89f81a93";
 


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            web_view = FindViewById<WebView>(Resource.Id.axWebBrowser1);
            web_view.Settings.JavaScriptEnabled = true;
            web_view.Settings.DomStorageEnabled = true;
            web_view.LoadUrl(Sayfa);
            // Once set, links followed in the page go to HelloWebViewClient and stay inside this
            // WebView.
            web_view.SetWebViewClient(new HelloWebViewClient());
        }


        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Only the back key is intercepted, and only while the WebView has history; returning
            // true marks it handled so the activity stays open.
            if (keyCode == Keycode.Back && web_view.CanGoBack())
            {
                web_view.GoBack();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.Yonetim, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ActionHome:
                    Intent mainActivity = new Intent(this, typeof(MainActivity));
                    StartActivity(mainActivity);
                    break;
                // When there is no page history, this item opens MainActivity, unlike the back
                // key. It returns true in both cases, so the base handler is skipped.
                case Resource.Id.ActionBack:
                    if (web_view.CanGoBack())
                        web_view.GoBack();
                    else
                    {
                        Intent intentAnaEkran = new Intent(this, typeof(MainActivity));
                        StartActivity(intentAnaEkran);
                    }
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public class HelloWebViewClient : WebViewClient
        {
            /// <summary>
            /// Loads each requested URL into the same view, and returns true to tell the WebView
            /// the load is handled here.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                view.LoadUrl(url);
                return true;

            }
        }

    }

}
