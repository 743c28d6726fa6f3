/*
 * Event data that carries one changed item, typed as object, so handlers must cast it.
 */
using System;
using System.Windows.Forms;

namespace NeoPhotoMesaModel
{
	public class PhotoItemChangedEventArgs: EventArgs
	{
		private object item;

		public object Item { get { return item; } set { item = value; } }

		public PhotoItemChangedEventArgs (object item)
		{
			Item = item;
		}
	}
}
