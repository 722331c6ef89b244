/*
 * A screen labelled Müteşebbis Heyeti, with MainActivity as its up-navigation parent, that gives
 * its Yonetim base the page address as Sayfa.
 */
using Android.App;

namespace SolbeRa.Activities
{
    [Activity(Label = "Müteşebbis Heyeti", ParentActivity = typeof(MainActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = ".MainActivity")]
    public class Mutesebbis : Yonetim
    {
        protected override string Sayfa => "https://portal.example/Mutesebbis.aspx";
    }
}
