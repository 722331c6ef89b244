/*
 * Main screen with a navigation drawer: fixed items open in-app activities and server-supplied
 * items open web links. When online, it shows a progress dialog and requests the side menu from
 * the web service. When that result arrives, it builds sub-menus, records each item's link in
 * MenuListe, then requests announcements. The announcement result posts one system notification
 * per item. The first fragment is shown only on first creation.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using SolbeRa.Model;
using SolbeRa.Fragments;
using Android.Util;
using Java.Lang;
using Android.Telephony;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Microsoft.AspNet.SignalR.Client;
using Android.Net;
using Android.Provider;
using SolbeRa.WebServis;

namespace SolbeRa.Activities
{
    /// <summary>
    /// Launcher activity of the app.
    /// </summary>
    [Activity(Label = "Zalnoza Osb ", MainLauncher = true, Icon = "@drawable/Icon")]
    public class MainActivity : BaseActivity
    {
        protected override int LayoutResource => Resource.Layout.Main;

        private WebServis.SolbeRa WebSvc = new WebServis.SolbeRa();
        /// <summary>
        /// Maps server menu item ids to their links; filled in WebSvc_SmGetirCompleted and searched
        /// when a drawer item is selected.
        /// </summary>
        List<SolMenu> MenuListe = new List<SolMenu>();
        readonly string[] PermissionsLocation = { Android.Manifest.Permission.ReadPhoneState, Android.Manifest.Permission.ReadPhoneState, };

        Connection connection;

        /// <summary>
        /// Last fragment position shown; -1 lets the first ListItemClicked call through.
        /// </summary>
        int oldPosition = -1;

        private DrawerLayout drawerLayout;
        private NavigationView navigationView;
        /// <summary>
        /// Progress dialog created in OnCreate and dismissed by the menu handler or the retry
        /// helper.
        /// </summary>
        ProgressDialog dlg;
        /// <summary>
        /// Retry counter passed by reference to LoadWebservis.TekrarDene.
        /// </summary>
        int deneme;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawerLayout);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.sidemenu);

            navigationView = FindViewById<NavigationView>(Resource.Id.navigationView);
            
            // The menu request and both handler subscriptions happen only when online; offline,
            // the drawer keeps its layout menu and a toast is shown.
            if (CommonHelperClass.FnIsConnected(this))
            {
                dlg = new ProgressDialog(this);
                LoadWebservis.Mesaj(dlg);
                WebSvc.SmGetirAsync(true);
                WebSvc.SmGetirCompleted += WebSvc_SmGetirCompleted;
                WebSvc.BildirimlerCompleted += WebSvc_BildirimCompleted;
            }
            else
            {
                Toast.MakeText(this, "İnternet bağlantınızı kontrol ediniz. ve Programı yeniden başlatınız.".ToTrCevirString(), ToastLength.Long).Show();
            }

            // Handles every drawer selection: it checks the item, then opens a fixed activity if
            // online, then opens any matching server link, then closes the drawer.
            navigationView.NavigationItemSelected += (sender, e) =>
            {
                e.MenuItem.SetChecked(true);

                // The fixed ids are tested with separate ifs, so at most the one matching id
                // starts its activity.
                if (CommonHelperClass.FnIsConnected(this))
                {
                    if (e.MenuItem.ItemId == Resource.Id.menu_Hakkimizda)
                    {
                        var intent = new Intent(this, typeof(Hakkimizda));
                        StartActivity(intent);
                    }

                    if (e.MenuItem.ItemId == Resource.Id.menu_SurumBilgi)
                    {
                        var intent = new Intent(this, typeof(SurumBilgisi));
                        StartActivity(intent);
                    }

                    if (e.MenuItem.ItemId == Resource.Id.menu_Duyurular)
                    {
                        var intent = new Intent(this, typeof(Haberler));
                        StartActivity(intent);
                    }

                    if (e.MenuItem.ItemId == Resource.Id.menu_Idare)
                    {
                        var intent = new Intent(this, typeof(Yonetim));
                        StartActivity(intent);
                    }

                    if (e.MenuItem.ItemId == Resource.Id.menu_Sektorler)
                    {
                        var intent = new Intent(this, typeof(SektorListesi));
                        StartActivity(intent);
                    }

                    if (e.MenuItem.ItemId == Resource.Id.menu_Galeri)
                    {
                        var intent = new Intent(this, typeof(Galleryy));
                        StartActivity(intent);
                    }

                    if (e.MenuItem.ItemId == Resource.Id.menu_Mutesebbis)
                    {
                        var intent = new Intent(this, typeof(Mutesebbis));
                        StartActivity(intent);
                    }
                }
                else
                {
                    Toast.MakeText(this, "İnternet bağlantınızı kontrol ediniz. ve Programı yeniden başlatınız.".ToTrCevirString(), ToastLength.Long).Show();
                }

                // Server items are matched by id regardless of connectivity; any parse or start
                // failure is swallowed.
                foreach (var item in MenuListe)
                {
                    if (item.MenuID == e.MenuItem.ItemId)
                    {
                        try
                        {
                            var uri = Android.Net.Uri.Parse(item.Link.ToString());
                            var intent = new Intent(Intent.ActionView, uri);
                            StartActivity(intent);
                        }
                        catch { }
                    }
                }


                drawerLayout.CloseDrawers();
            };

            // On recreation the fragment manager restores the fragment, so only first creation
            // adds it.
            if (savedInstanceState == null)
                ListItemClicked(0);
        }

        /// <summary>
        /// Posts one notification for each announcement; a null result does nothing.
        /// </summary>
        private void WebSvc_BildirimCompleted(object sender, BildirimlerCompletedEventArgs e)
        {
            try
            {
                if (e.Result == null)
                {
                    return;
                }

                foreach (var item in e.Result)
                {
                    newnotification(item.BiAdi);
                }
            }
            catch (System.Exception)
            {
                // On an exception it adds itself again, so each failure adds one more subscription.
                WebSvc.BildirimlerCompleted += WebSvc_BildirimCompleted;
            }
        }

        /// <summary>
        /// Builds a notification titled with the announcement text that opens Haberler with a
        /// "count" extra of 0.
        /// </summary>
        public void newnotification(string dyrAdi)
        {
            var uiIntent = new Bundle();
            uiIntent.PutInt("count", 0);

            var acint = new Intent(this, typeof(Haberler));
            acint.SetFlags(ActivityFlags.SingleTop);
            acint.PutExtras(uiIntent);
            // Request code 0 with UpdateCurrent reuses one PendingIntent and refreshes its extras
            // on every call.
            var resultPendng = PendingIntent.GetActivity(ApplicationContext, 0, acint, PendingIntentFlags.UpdateCurrent);
            var notification = new Notification.Builder(this).SetContentTitle("OBVERA Mobil Duyurular")
                               .SetContentIntent(resultPendng)
                               .SetTicker(dyrAdi)
                               .SetContentText(dyrAdi)
                               .SetDefaults(NotificationDefaults.Sound | NotificationDefaults.Vibrate | NotificationDefaults.Lights)
                               .SetSmallIcon(Resource.Drawable.Icon)
                               .Build();
            var notificationManager = GetSystemService(NotificationService) as NotificationManager;
            // Flags is assigned rather than OR-ed, so the builder's flags are replaced by
            // AutoCancel, then ShowLights is added.
            notification.Flags = NotificationFlags.AutoCancel;
            notification.Flags |= NotificationFlags.ShowLights;
            // Every notification uses id 0, so each replaces the previous one; in a batch only the
            // last stays visible.
            notificationManager.Notify(0, notification);
        }

        /// <summary>
        /// Rebuilds the drawer from the server menu: one sub-menu per group and one item per child.
        /// </summary>
        private void WebSvc_SmGetirCompleted(object sender, SmGetirCompletedEventArgs e)
        {
            try
            {
                // The list and the menu are reset before the null check, so an empty result still
                // leaves no link items to match, and a retry does not add the groups again.
                MenuListe.Clear();
                navigationView.Menu.Clear();
                navigationView.InflateMenu(Resource.Menu.sol_menu);

                if (e.Result == null)
                {
                    dlg.Dismiss();
                    return;
                }

                foreach (var item in e.Result)
                {
                    var submenu = navigationView.Menu.AddSubMenu(item.MenuBaslik);

                    foreach (var item2 in item.MenuAlt)
                    {
                        // Each child's ItemID serves as both its menu id and its sort order, in
                        // the group's GrupID.
                        submenu.Add(item.GrupID, item2.ItemID, item2.ItemID, item2.MAdi).SetIcon(Resource.Drawable.ic_menus);

                        // Recording the link under the same id lets the drawer handler open it
                        // when this item is picked.
                        MenuListe.Add(new SolMenu 
                        {
                            MenuID = item2.ItemID, Link = item2.Link
                        });
                    }
                    submenu.Item.SetIcon(Resource.Drawable.ic_menus);
                }
                // The dialog is closed before the announcement request, so it does not wait for
                // announcements.
                dlg.Dismiss();
                // Announcements are asked for once the menu has arrived: the service takes one
                // outstanding call at a time.
                WebSvc.BildirimlerAsync(true);
            }
            catch (System.Exception)
            {
                // On an exception the request is sent again, and this handler stays subscribed. A
                // failure that keeps happening closes the dialog with a message after the last try.
                if (LoadWebservis.TekrarDene(this, dlg, ref deneme))
                    WebSvc.SmGetirAsync(true);
            }
        }
        /// <summary>
        /// Replaces the content frame with the fragment for a position, ignoring a repeat of the
        /// current one.
        /// </summary>
        private void ListItemClicked(int position)
        {
            if (position == oldPosition)
                return;
            oldPosition = position;

            Android.Support.V4.App.Fragment fragment = null;
            // Positions 0 and 1 both give a new Fragment2.
            switch (position)
            {
                case 0:
                    fragment = Fragment2.NewInstance();
                    break;
                case 1:
                    fragment = Fragment2.NewInstance();
                    break;
            }

            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.contentFrame, fragment)
                .Commit();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;

            // The home button shows the sidemenu icon set in OnCreate and opens the drawer from
            // the start edge.
            if (id == Android.Resource.Id.Home)
            {
                drawerLayout.OpenDrawer((int)GravityFlags.Start);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
