using System;
using System.Drawing;
using System.Windows.Forms;

using UMD.HCIL.Piccolo;

namespace Fenrofen.PhotoMesaControl
{
	/// <summary>
	/// Arguments for Click, DoubleClick, MouseDown, etc events for images.
	/// </summary>
	public class ImageEventArgs : System.EventArgs
	{
		protected PMImage pmImage;  // The image that was acted upon.

		// <comment>This is not the true image coordinate; the value depends on magnification.</comment>
		protected float x = 0.0f;  // image coordinate of cursor
		protected float y = 0.0f;

		/// <summary>
		/// Left at -1 unless the level constructor is used; -1 is also the value of
		/// Constants.HIRES_LOADED_LEVEL.
		/// </summary>
		protected int level = -1;  // Needed for LayoutLoading and LayoutLoaded.

		public ImageEventArgs(PMImage pmImage) :
			base()
		{
			this.pmImage = pmImage;
		} // ImageEventArgs()

		public ImageEventArgs(PMImage pmImage, int level) :
			base()
		{
			this.pmImage = pmImage;
			this.level = level;
		}

		/// <summary>
		/// Only this constructor sets X and Y; the others leave both at 0.
		/// </summary>
		public ImageEventArgs(PMImage pmImage, float x, float y) :
			base()
		{
			this.pmImage = pmImage;
			this.x = x;
			this.y = y;
		} // ImageEventArgs()

		public PMImage Image
		{
			get
			{
				return pmImage;
			} // get Image()
		} // Image()

		public float X
		{
			get { return x; }
		} // X

		public float Y
		{
			get { return y; }
		} // Y

		public int Level
		{
			get { return level; }
		} // Level
	} // class ImageEventArgs
}
