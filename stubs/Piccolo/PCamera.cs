// Stands in for the outside scene-graph library (UMD.HCIL.Piccolo): the camera, which views its layers
// through a view transform, animates that transform, picks, and holds the input listeners.
using System;
using System.Collections.Generic;
using System.Drawing;
using UMD.HCIL.Piccolo.Activities;
using UMD.HCIL.Piccolo.Event;
using UMD.HCIL.Piccolo.Util;

namespace UMD.HCIL.Piccolo {

	/// <summary>
	/// A camera. Its local space is the canvas client area in pixels; the view matrix maps global
	/// (scene) coordinates to camera-local ones.
	/// </summary>
	public class PCamera : PNode {
		PMatrix viewMatrix = new PMatrix();
		List<PLayer> layers = new List<PLayer>();
		List<PBasicInputEventHandler> listeners = new List<PBasicInputEventHandler>();

		/// <summary>Raised whenever the view transform changes.</summary>
		internal event EventHandler ViewChanged;

		internal PCamera() { }

		public float ViewScale { get { return viewMatrix.scale; } }

		/// <summary>The visible part of the scene, in global coordinates.</summary>
		public RectangleF ViewBounds { get { return viewMatrix.InverseTransform(Bounds); } }

		/// <summary>Replaces the view transform by a copy of the value.</summary>
		public PMatrix ViewMatrix {
			set {
				if (value.scale <= 0 || float.IsNaN(value.scale) || float.IsInfinity(value.scale)) return;
				viewMatrix.SetTo(value);
				OnViewChanged();
			}
		}

		/// <summary>The live view transform.</summary>
		public PMatrix ViewMatrixReference { get { return viewMatrix; } }

		internal void OnViewChanged() {
			InvalidatePaint();
			if (ViewChanged != null) ViewChanged(this, EventArgs.Empty);
		}

		/// <summary>Moves the scene by (dx, dy) global units: the view bounds move by (-dx, -dy).</summary>
		public void TranslateViewBy(float dx, float dy) {
			viewMatrix.offsetX += viewMatrix.scale * dx;
			viewMatrix.offsetY += viewMatrix.scale * dy;
			OnViewChanged();
		}

		/// <summary>Centres the rectangle in the view, scaled to fit when asked.</summary>
		public PTransformActivity AnimateViewToCenterBounds(RectangleF centerBounds, bool shouldScaleToFit, long duration) {
			RectangleF b = Bounds;
			if (centerBounds.Width <= 0 || centerBounds.Height <= 0 || b.Width <= 0 || b.Height <= 0) return null;
			float s = viewMatrix.scale;
			if (shouldScaleToFit) s = Math.Min(b.Width / centerBounds.Width, b.Height / centerBounds.Height);
			float cx = centerBounds.X + centerBounds.Width / 2, cy = centerBounds.Y + centerBounds.Height / 2;
			PMatrix destination = new PMatrix(s, b.X + b.Width / 2 - s * cx, b.Y + b.Height / 2 - s * cy);
			return AnimateViewToMatrix(destination, duration);
		}

		/// <summary>Pans, without scaling, just far enough that the rectangle becomes visible.</summary>
		public PTransformActivity AnimateViewToPanToBounds(RectangleF panToBounds, long duration) {
			RectangleF v = ViewBounds;
			if (panToBounds.Width <= 0 || panToBounds.Height <= 0 || v.Width <= 0 || v.Height <= 0) return null;
			float dx = 0, dy = 0;
			if (panToBounds.Right > v.Right) dx = panToBounds.Right - v.Right;
			if (panToBounds.Left < v.Left + dx) dx = panToBounds.Left - v.Left;
			if (panToBounds.Bottom > v.Bottom) dy = panToBounds.Bottom - v.Bottom;
			if (panToBounds.Top < v.Top + dy) dy = panToBounds.Top - v.Top;
			float s = viewMatrix.scale;
			PMatrix destination = new PMatrix(s, viewMatrix.offsetX - s * dx, viewMatrix.offsetY - s * dy);
			return AnimateViewToMatrix(destination, duration);
		}

		/// <summary>
		/// Animates the view transform to the destination. With no duration the change is immediate,
		/// and with nothing to change nothing happens; both return null.
		/// </summary>
		public PTransformActivity AnimateViewToMatrix(PMatrix destination, long duration) {
			if (destination.SameAs(viewMatrix)) return null;
			if (duration <= 0) {
				ViewMatrix = destination;
				return null;
			}
			PTransformActivity activity = new PTransformActivity(this, destination.Clone(), duration);
			PRoot root = Root;
			(root != null ? root.ActivityScheduler : PActivityScheduler.Detached).AddActivity(activity);
			return activity;
		}

		/// <summary>Camera-local (canvas pixel) point to global point.</summary>
		public PointF LocalToView(PointF p) { return viewMatrix.InverseTransform(p); }

		/// <summary>Pixel size to global size.</summary>
		public SizeF LocalToView(SizeF s) { return new SizeF(s.Width / viewMatrix.scale, s.Height / viewMatrix.scale); }

		/// <summary>Global point to camera-local (canvas pixel) point.</summary>
		public PointF ViewToLocal(PointF p) { return viewMatrix.Transform(p); }

		/// <summary>
		/// The path to the front-most node under the canvas point: layers last to first, children
		/// last to first. When no scene node is hit the camera itself is picked.
		/// </summary>
		public PPickPath Pick(float x, float y, float halo) {
			PPickPath path = new PPickPath(this, new RectangleF(x - halo, y - halo, 2 * halo, 2 * halo));
			path.PushNode(this, new PMatrix());
			path.PushMatrix(viewMatrix);
			for (int i = layers.Count - 1; i >= 0; i--) {
				if (layers[i].FullPick(path)) return path;
			}
			path.PopMatrix();
			path.SetPicked(this);
			return path;
		}

		public void AddLayer(PLayer layer) {
			layers.Add(layer);
			InvalidatePaint();
		}

		public void RemoveLayer(PLayer layer) {
			layers.Remove(layer);
			InvalidatePaint();
		}

		internal List<PLayer> Layers { get { return layers; } }

		public void AddInputEventListener(PBasicInputEventHandler listener) { listeners.Add(listener); }

		public void RemoveInputEventListener(PBasicInputEventHandler listener) { listeners.Remove(listener); }

		internal PBasicInputEventHandler[] Listeners { get { return listeners.ToArray(); } }

		/// <summary>Paints the camera, then its layers in order through the view transform.</summary>
		public override void FullPaint(PPaintContext paintContext) {
			if (!Visible) return;
			paintContext.PushMatrix(MatrixReference);
			Paint(paintContext);
			paintContext.PushMatrix(viewMatrix);
			foreach (PLayer layer in layers.ToArray()) layer.FullPaint(paintContext);
			paintContext.PopMatrix();
			PaintAfterChildren(paintContext);
			paintContext.PopMatrix();
		}

		/// <summary>Lays out every dirty node of the layers.</summary>
		internal void ValidateLayout() {
			foreach (PLayer layer in layers.ToArray()) layer.ValidateFullLayout();
		}
	}
}
