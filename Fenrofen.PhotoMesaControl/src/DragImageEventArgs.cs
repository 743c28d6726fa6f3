using System.Windows.Forms;

using UMD.HCIL.Piccolo;

namespace Fenrofen.PhotoMesaControl
{
	/// <summary>
	/// Class used for drag-and-drop events such as image dragged out of PhotoMesa (e.g. onto another input control).
	/// </summary>
	public class DragImageEventArgs : DragEventArgs
	{
		protected PMImage pmImage;  // The image being dragged that raised the event.
		protected float imageX;
		protected float imageY;

		/// <summary>
		/// ImageX and ImageY stay 0 with this constructor; only the one taking coordinates sets
		/// them.
		/// </summary>
		public DragImageEventArgs(IDataObject data, int keyState, int x, int y, DragDropEffects allowedEffect, DragDropEffects effect, PMImage pmImage) :
			base(data, keyState, x, y, allowedEffect, effect)
		{
			this.pmImage = pmImage;
		}

		/// <summary>
		/// Coordinates are relative to the image and are read in OnImageDragOver.
		/// </summary>
		public DragImageEventArgs(IDataObject data, int keyState, int x, int y, DragDropEffects allowedEffect, DragDropEffects effect, PMImage pmImage, float imageX, float imageY) :
			base(data, keyState, x, y, allowedEffect, effect)
		{
			this.pmImage = pmImage;
			this.imageX = imageX;
			this.imageY = imageY;
		}

		// Used in OnImageDragLeave and OnImageDragEnter.
		public PMImage Image
		{
			get
			{
				return pmImage;
			}
		} // Image()

		// Used in OnImageDragOver.
		public float ImageX
		{
			get { return imageX; }
		} // ImageX

		// Used in OnImageDragOver.
		public float ImageY
		{
			get { return imageY; }
		} // ImageY
	} // class DragImageEventArgs
}
