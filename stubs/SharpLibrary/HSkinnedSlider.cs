// Stands in for the outside control library's HSkinnedSlider (SharpLibrary.WinControls): a flat
// horizontal slider that raises ValueChange whenever its value changes.
using System;
using System.Windows.Forms;

namespace SharpLibrary.WinControls
{
	public class HSkinnedSlider : TrackBar
	{
		private SliderStyle style = SliderStyle.Normal;

		public HSkinnedSlider()
		{
			AutoSize = false;
			TickStyle = TickStyle.None;
		}

		public SliderStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		public event EventHandler ValueChange;

		protected override void OnValueChanged(EventArgs e)
		{
			base.OnValueChanged(e);
			if (ValueChange != null)
				ValueChange(this, e);
		}
	}
}
