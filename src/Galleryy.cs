/*
 * A screen labelled Galeri, with MainActivity as its up-navigation parent, that gives its Yonetim
 * base the gallery page address as Sayfa.
 */
using Android.App;

namespace SolbeRa.Activities
{
    [Activity(Label = "Galeri", ParentActivity = typeof(MainActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = ".MainActivity")]
    public class Galleryy : Yonetim
    {
        protected override string Sayfa => "https://portal.example/Galeri.aspx";
    }
}
