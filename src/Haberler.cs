/*
 * Shows a remote web page in a WebView with JavaScript enabled and keeps link navigation inside
 * that view. The hardware Back key and the mnSon menu item both step back through the view's
 * history, and they open MainActivity only when there is no history. web_view is assigned in
 * OnCreate and read by the key and menu handlers, so those handlers depend on OnCreate having run
 * first.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SolbeRa.Model;
using SolbeRa.WebServis;

namespace SolbeRa.Activities
{
    [Activity(Label = "Haberler", ParentActivity = typeof(MainActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = ".MainActivity")]
    public class Haberler : BaseActivity
    {
        /// <summary>
        /// Created in OnCreate and shared with the Back key and menu handlers, which walk its
        /// history.
        /// </summary>
        WebView web_view;

        protected override int LayoutResource
        {
            get { return Resource.Layout.Haberler; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            web_view = FindViewById<WebView>(Resource.Id.webView1);
            web_view.Settings.JavaScriptEnabled = true;

            //Load the HTML page
            web_view.LoadUrl("https://portal.example/Duyurular.aspx");
            // The client is installed after the first LoadUrl call. From then on, link navigation
            // goes through HelloWebViewClient.
            web_view.SetWebViewClient(new HelloWebViewClient());
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back moves one page back while history exists. Only when it is empty does the key
            // reach the base handler.
            if (keyCode == Keycode.Back && web_view.CanGoBack())
            {
                web_view.GoBack();
                return true;
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }
        }

        public class HelloWebViewClient : WebViewClient
        {
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // Loading the URL in the same view and returning true keeps each link inside this
                // WebView.
                view.LoadUrl(url);
                return true;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.HaberlerMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnAnaProje:
                    Intent mainActivity = new Intent(this, typeof(MainActivity));
                    StartActivity(mainActivity);
                    return base.OnOptionsItemSelected(item);
                case Resource.Id.mnSon:
                    // Mirrors the Back key: one step back, or MainActivity when there is nothing
                    // to go back to. Returning true marks the item as handled.
                    if (web_view.CanGoBack())
                    {
                        web_view.GoBack();
                    }
                    else
                    {
                        Intent intentAnaEkran = new Intent(this, typeof(MainActivity));
                        StartActivity(intentAnaEkran);
                    }
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
