/*
 * Shows a list of firms in an Android list view, one row per firm with only its name. The adapter
 * holds the caller's list itself rather than a copy, so its count and rows follow that list.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using SolbeRa.Model;

namespace SolbeRa.Comparer
{
	public class adpSektorFirmaListesi : BaseAdapter<clsSektorFirmaListesi>
	{
		Activity context;
		List<clsSektorFirmaListesi> liste;

		public adpSektorFirmaListesi(Activity context, List<clsSektorFirmaListesi> liste)
		{
			this.context = context;
			this.liste = liste;
		}

		public override clsSektorFirmaListesi this[int position] => liste[position];

		public override int Count => liste.Count;

		public override long GetItemId(int position) => position;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row is reused and only its text is reset; otherwise firma_satir is
			// inflated with no parent attached.
			var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.firma_satir, null, false);
			view.FindViewById<TextView>(Resource.Id.txtFirmaAdi).Text = liste[position].FirmaAdi;
			return view;
		}
	}
}
