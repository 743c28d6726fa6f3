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
			// Mono's TrackBar raises ValueChanged without going through OnValueChanged.
			ValueChanged += delegate(object sender, EventArgs e)
			{
				if (ValueChange != null)
					ValueChange(this, e);
			};
		}

		public SliderStyle Style
		{
			get { return style; }
			set { style = value; }
		}

		public event EventHandler ValueChange;
	}
}
