// Stands in for the outside scene-graph library (UMD.HCIL.Piccolo): the canvas, a Windows Forms control
// that lays out and paints the scene through its camera and turns its input into scene input events.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using UMD.HCIL.Piccolo.Event;
using UMD.HCIL.Piccolo.Util;

namespace UMD.HCIL.Piccolo {

	public enum RenderQuality { LowQuality, HighQuality }

	/// <summary>A control that shows a root's scene through a camera: one default layer, a scheduler, an input manager.</summary>
	public class PCanvas : Control {
		PRoot root;
		PCamera camera;
		PLayer layer;
		PPanEventHandler panEventHandler;
		PBasicInputEventHandler zoomEventHandler;
		RenderQuality defaultQuality = RenderQuality.HighQuality, animatingQuality = RenderQuality.LowQuality, interactingQuality = RenderQuality.LowQuality;
		Action<Graphics> lowRenderQuality;
		bool interacting;

		public PCanvas() {
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			TabStop = true;
			root = new PRoot();
			root.canvas = this;
			root.DefaultInputManager.canvas = this;
			camera = new PCamera();
			layer = new PLayer();
			root.AddChild(camera);
			root.AddChild(layer);
			camera.AddLayer(layer);
			camera.SetBounds(0, 0, ClientSize.Width, ClientSize.Height);
		}

		public PCamera Camera { get { return camera; } }

		public PRoot Root { get { return root; } }

		/// <summary>The default layer.</summary>
		public PLayer Layer { get { return layer; } }

		/// <summary>A pan handler on the camera; null removes it.</summary>
		public PPanEventHandler PanEventHandler {
			set {
				if (panEventHandler != null) camera.RemoveInputEventListener(panEventHandler);
				panEventHandler = value;
				if (value != null) camera.AddInputEventListener(value);
			}
		}

		/// <summary>A zoom handler on the camera; null removes it.</summary>
		public PBasicInputEventHandler ZoomEventHandler {
			set {
				if (zoomEventHandler != null) camera.RemoveInputEventListener(zoomEventHandler);
				zoomEventHandler = value;
				if (value != null) camera.AddInputEventListener(value);
			}
		}

		public RenderQuality DefaultRenderQuality { set { defaultQuality = value; Invalidate(); } }

		public RenderQuality AnimatingRenderQuality { set { animatingQuality = value; } }

		public RenderQuality InteractingRenderQuality { set { interactingQuality = value; } }

		/// <summary>Called on the Graphics at the start of each low-quality paint, after the canvas's own settings.</summary>
		public Action<Graphics> LowRenderQuality { set { lowRenderQuality = value; } }

		/// <summary>Whether low-quality text is grid-fitted.</summary>
		public bool GridFitText { get { return false; } }

		/// <summary>True while the user interacts (during a drag sequence).</summary>
		public bool Interacting { get { return interacting; } }

		public event PPropertyEventHandler InteractingChanged;

		internal void SetInteracting(bool value) {
			if (interacting == value) return;
			interacting = value;
			if (InteractingChanged != null) InteractingChanged(this, new PPropertyEventArgs(value));
			Invalidate();
		}

		protected override void OnSizeChanged(EventArgs e) {
			camera.SetBounds(0, 0, ClientSize.Width, ClientSize.Height);
			base.OnSizeChanged(e);
		}

		/// <summary>Lays out what is dirty, paints the scene through the camera, then raises Paint for overlays.</summary>
		protected override void OnPaint(PaintEventArgs e) {
			camera.ValidateLayout();
			Graphics g = e.Graphics;
			RenderQuality quality = interacting ? interactingQuality : root.ActivityScheduler.Animating ? animatingQuality : defaultQuality;
			if (quality == RenderQuality.LowQuality) {
				g.SmoothingMode = SmoothingMode.HighSpeed;
				g.InterpolationMode = InterpolationMode.Low;
				if (lowRenderQuality != null) lowRenderQuality(g);
			} else {
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			}
			PPaintContext context = new PPaintContext(g, e.ClipRectangle);
			camera.FullPaint(context);
			g.ResetTransform();
			g.ResetClip();
			base.OnPaint(e);
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			root.DefaultInputManager.ProcessMouseMove(e);
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			root.DefaultInputManager.ProcessMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			root.DefaultInputManager.ProcessMouseUp(e);
		}

		protected override void OnClick(EventArgs e) {
			base.OnClick(e);
			root.DefaultInputManager.ProcessClick(false);
		}

		protected override void OnDoubleClick(EventArgs e) {
			base.OnDoubleClick(e);
			root.DefaultInputManager.ProcessClick(true);
		}

		protected override void OnMouseWheel(MouseEventArgs e) {
			base.OnMouseWheel(e);
			root.DefaultInputManager.ProcessMouseWheel(e);
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			root.DefaultInputManager.ProcessMouseLeave();
		}

		/// <summary>Arrows (with or without Shift) are command keys the parent handles; they do not move the focus.</summary>
		protected override bool ProcessDialogKey(Keys keyData) {
			switch (keyData & ~Keys.Shift) {
				case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down: return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			// Ctrl+A reaches the handlers as a command key from the parent.
			if (e.KeyData != (Keys.A | Keys.Control)) root.DefaultInputManager.ProcessKey(e, true);
		}

		protected override void OnKeyUp(KeyEventArgs e) {
			base.OnKeyUp(e);
			root.DefaultInputManager.ProcessKey(e, false);
		}

		protected override void OnDragEnter(DragEventArgs e) {
			base.OnDragEnter(e);
			root.DefaultInputManager.ProcessDrag(e, PInputType.DragEnter);
		}

		protected override void OnDragOver(DragEventArgs e) {
			base.OnDragOver(e);
			root.DefaultInputManager.ProcessDrag(e, PInputType.DragOver);
		}

		protected override void OnDragDrop(DragEventArgs e) {
			base.OnDragDrop(e);
			root.DefaultInputManager.ProcessDrag(e, PInputType.DragDrop);
		}

		protected override void OnDragLeave(EventArgs e) {
			base.OnDragLeave(e);
			root.DefaultInputManager.EndDragOver();
		}
	}
}
