// Stands in for the outside scene-graph library (UMD.HCIL.PiccoloX.Components): a control that holds a
// canvas with scroll bars kept in step with the camera's view.
using System;
using System.Drawing;
using System.Windows.Forms;
using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Activities;
using UMD.HCIL.Piccolo.Util;

namespace UMD.HCIL.PiccoloX.Components {

	public enum ScrollBarPolicy { AsNeeded, Never }

	/// <summary>
	/// Holds a canvas and scroll bars. The bars span the camera's layers against its view, in pixels;
	/// moving a bar moves the view (animated when asked).
	/// </summary>
	public class PScrollableControl : Control {
		protected ScrollBar vScrollBar;
		ScrollBar hScrollBar;
		PCanvas canvas;
		bool scrollable = true, animateScrolls, autoLargeChange;
		ScrollBarPolicy hsbPolicy = ScrollBarPolicy.AsNeeded;
		int animateScrollDuration;
		PActivity scrollActivity;

		public PScrollableControl() {
			vScrollBar = new VScrollBar();
			hScrollBar = new HScrollBar();
			vScrollBar.Visible = hScrollBar.Visible = false;
			vScrollBar.Scroll += new ScrollEventHandler(ScrollBarScrolled);
			hScrollBar.Scroll += new ScrollEventHandler(ScrollBarScrolled);
			Controls.Add(vScrollBar);
			Controls.Add(hScrollBar);
		}

		/// <summary>The canvas, placed at the top left and sized to the area the scroll bars leave.</summary>
		public PCanvas Canvas {
			get { return canvas; }
			set {
				if (canvas != null) {
					canvas.Camera.ViewChanged -= new EventHandler(ViewChanged);
					Controls.Remove(canvas);
				}
				canvas = value;
				if (canvas != null) {
					Controls.Add(canvas);
					canvas.Camera.ViewChanged += new EventHandler(ViewChanged);
				}
				LayoutBars();
			}
		}

		/// <summary>Without scrolling the bars are hidden and the canvas fills the control.</summary>
		public bool Scrollable {
			set {
				scrollable = value;
				UpdateScrollbars();
			}
		}

		public ScrollBarPolicy HsbPolicy {
			set {
				hsbPolicy = value;
				UpdateScrollbars();
			}
		}

		public bool AnimateScrolls { set { animateScrolls = value; } }

		public int AnimateScrollDuration { set { animateScrollDuration = value; } }

		/// <summary>When set, a page of the bars is the visible extent.</summary>
		public bool AutoLargeChange {
			set {
				autoLargeChange = value;
				UpdateScrollbars();
			}
		}

		public int VSmallChangePixels { set { vScrollBar.SmallChange = Math.Max(1, value); } }

		/// <summary>Focus given to this control goes on to the canvas, so that its keys and wheel reach the scene.</summary>
		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus(e);
			if (canvas != null && canvas.CanFocus) canvas.Focus();
		}

		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			LayoutBars();
		}

		void LayoutBars() {
			int w = ClientSize.Width, h = ClientSize.Height;
			int vw = vScrollBar.Visible ? vScrollBar.Width : 0, hh = hScrollBar.Visible ? hScrollBar.Height : 0;
			vScrollBar.SetBounds(w - vScrollBar.Width, 0, vScrollBar.Width, Math.Max(0, h - hh));
			hScrollBar.SetBounds(0, h - hScrollBar.Height, Math.Max(0, w - vw), hScrollBar.Height);
			if (canvas != null) canvas.SetBounds(0, 0, Math.Max(0, w - vw), Math.Max(0, h - hh));
		}

		/// <summary>Sets range, page and position of the bars from the layers' extent against the view, and shows or hides them.</summary>
		public void UpdateScrollbars() {
			if (canvas == null) return;
			PCamera camera = canvas.Camera;
			RectangleF content = RectangleF.Empty;
			foreach (PLayer layer in camera.Layers) content = PUtil.Union(content, layer.GlobalFullBounds);
			RectangleF view = camera.ViewBounds;
			float scale = camera.ViewScale;
			bool vShow = scrollable && (content.Top < view.Top || content.Bottom > view.Bottom);
			bool hShow = scrollable && hsbPolicy != ScrollBarPolicy.Never && (content.Left < view.Left || content.Right > view.Right);
			SetBar(vScrollBar, content.Top, content.Bottom, view.Top, view.Height, scale);
			SetBar(hScrollBar, content.Left, content.Right, view.Left, view.Width, scale);
			if (vScrollBar.Visible != vShow || hScrollBar.Visible != hShow) {
				vScrollBar.Visible = vShow;
				hScrollBar.Visible = hShow;
				LayoutBars();
			}
		}

		void SetBar(ScrollBar bar, float contentStart, float contentEnd, float viewStart, float viewSize, float scale) {
			int min = (int)Math.Floor(Math.Min(contentStart, viewStart) * scale);
			int max = (int)Math.Ceiling(Math.Max(contentEnd, viewStart + viewSize) * scale);
			bar.Minimum = min;
			bar.Maximum = Math.Max(min, max - 1);
			if (autoLargeChange) bar.LargeChange = Math.Max(1, (int)(viewSize * scale));
			bar.Value = Math.Max(min, Math.Min(max - bar.LargeChange, (int)Math.Round(viewStart * scale)));
		}

		/// <summary>The view follows the bar: its top (or left) becomes the bar's value.</summary>
		void ScrollBarScrolled(object sender, ScrollEventArgs e) {
			if (canvas == null || e.Type == ScrollEventType.EndScroll) return;
			PCamera camera = canvas.Camera;
			RectangleF view = camera.ViewBounds;
			float position = e.NewValue / camera.ViewScale;
			RectangleF target = sender == vScrollBar ? new RectangleF(view.X, position, view.Width, view.Height)
				: new RectangleF(position, view.Y, view.Width, view.Height);
			if (scrollActivity != null) scrollActivity.Terminate();
			scrollActivity = camera.AnimateViewToPanToBounds(target, animateScrolls ? animateScrollDuration : 0);
			if (scrollActivity != null) scrollActivity.ActivityFinished = new ActivityFinishedDelegate(ScrollFinished);
		}

		void ScrollFinished(PActivity activity) {
			if (activity == scrollActivity) scrollActivity = null;
		}

		/// <summary>The bars follow the view, except while a scroll they started is animating.</summary>
		void ViewChanged(object sender, EventArgs e) {
			if (scrollActivity == null && scrollable) UpdateScrollbars();
		}
	}
}
