/*
 * Shows sectors in a list view, one row per sector with its name read by position. The adapter
 * holds the caller's list rather than a copy.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using SolbeRa.Model;

namespace SolbeRa.Comparer
{
	public class adpSektorListesi : BaseAdapter<clsSektorListesi>
	{
		Activity context;
		List<clsSektorListesi> liste;

		public adpSektorListesi(Activity context, List<clsSektorListesi> liste)
		{
			this.context = context;
			this.liste = liste;
		}

		public override clsSektorListesi this[int position] => liste[position];

		public override int Count => liste.Count;

		public override long GetItemId(int position) => position;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// When the list view passes a recycled row, only its text changes. Positions also
			// serve as item ids.
			var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.sektor_satir, null, false);
			view.FindViewById<TextView>(Resource.Id.txtSektorAdi).Text = liste[position].sektorAdi;
			return view;
		}
	}
}
