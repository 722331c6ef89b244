/*
 * Each subclass names a layout resource, and on creation the activity shows that layout once the
 * platform's own setup has run.
 */
using Android.OS;
using Android.Support.V7.App;

namespace SolbeRa.Activities
{
    public abstract class BaseActivity : AppCompatActivity
    {
        protected abstract int LayoutResource { get; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(LayoutResource);
        }
    }
}
