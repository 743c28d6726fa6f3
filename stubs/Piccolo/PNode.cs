// Stands in for the outside scene-graph library (UMD.HCIL.Piccolo): the node tree with bounds,
// transforms, full bounds, layout and paint invalidation, painting and picking; the layer and root.
using System;
using System.Collections;
using System.Drawing;
using UMD.HCIL.Piccolo.Activities;
using UMD.HCIL.Piccolo.Event;
using UMD.HCIL.Piccolo.Util;

namespace UMD.HCIL.Piccolo {

	/// <summary>A node of the scene: local bounds, a transform to its parent, children painted in order.</summary>
	public class PNode : IEnumerable {
		PNode parent;
		PNodeList children = new PNodeList();
		RectangleF bounds;
		PMatrix matrix = new PMatrix();
		bool visible = true, pickable = true;
		bool layoutInvalid, childLayoutInvalid;
		Brush brush;
		object tag;

		public PNode Parent { get { return parent; } }

		public void AddChild(PNode child) {
			if (child.parent != null) child.parent.RemoveChild(child);
			children.Add(child);
			child.parent = this;
			if (child.layoutInvalid || child.childLayoutInvalid) MarkChildLayoutInvalid();
			child.InvalidatePaint();
		}

		public void RemoveChild(PNode child) {
			if (child.parent != this) return;
			InvalidatePaint();
			children.Remove(child);
			child.parent = null;
		}

		public void RemoveAllChildren() {
			foreach (PNode child in children) child.parent = null;
			children.Clear();
			InvalidatePaint();
		}

		public void RemoveFromParent() {
			if (parent != null) parent.RemoveChild(this);
		}

		public void MoveToFront() {
			PNode p = parent;
			if (p == null) return;
			p.children.Remove(this);
			p.children.Add(this);
			InvalidatePaint();
		}

		public int ChildrenCount { get { return children.Count; } }

		public PNodeList ChildrenReference { get { return children; } }

		/// <summary>The children in order, from a snapshot.</summary>
		public IEnumerator GetEnumerator() {
			return new PNodeList(children).GetEnumerator();
		}

		/// <summary>Collects, depth first from this node, the nodes the filter accepts.</summary>
		public PNodeList GetAllNodes(PNodeFilter filter, PNodeList results) {
			if (results == null) results = new PNodeList();
			if (filter == null || filter.Accept(this)) results.Add(this);
			if (filter == null || filter.AcceptChildrenOf(this)) {
				foreach (PNode child in new PNodeList(children)) child.GetAllNodes(filter, results);
			}
			return results;
		}

		public object Tag {
			get { return tag; }
			set { tag = value; }
		}

		public bool Visible {
			get { return visible; }
			set {
				if (visible == value) return;
				visible = value;
				InvalidatePaint();
			}
		}

		public bool Pickable {
			get { return pickable; }
			set { pickable = value; }
		}

		/// <summary>True when something opaque hides this node; nothing here computes occlusion.</summary>
		public bool Occluded { get { return false; } }

		public Brush Brush {
			set {
				brush = value;
				InvalidatePaint();
			}
		}

		public RectangleF Bounds {
			get { return bounds; }
			set { SetBounds(value.X, value.Y, value.Width, value.Height); }
		}

		/// <summary>Sets the local bounds; true when they changed.</summary>
		public virtual bool SetBounds(float x, float y, float width, float height) {
			if (bounds.X == x && bounds.Y == y && bounds.Width == width && bounds.Height == height) return false;
			bounds = new RectangleF(x, y, width, height);
			InvalidatePaint();
			return true;
		}

		public float X {
			get { return bounds.X; }
			set { SetBounds(value, bounds.Y, bounds.Width, bounds.Height); }
		}

		public float Y {
			get { return bounds.Y; }
			set { SetBounds(bounds.X, value, bounds.Width, bounds.Height); }
		}

		public float Width {
			get { return bounds.Width; }
			set { SetBounds(bounds.X, bounds.Y, value, bounds.Height); }
		}

		public float Height {
			get { return bounds.Height; }
			set { SetBounds(bounds.X, bounds.Y, bounds.Width, value); }
		}

		/// <summary>Uniform scale of the node's transform about its local origin.</summary>
		public float Scale {
			get { return matrix.scale; }
			set {
				if (matrix.scale == value) return;
				InvalidatePaint();
				matrix.scale = value;
				InvalidatePaint();
			}
		}

		/// <summary>The live local-to-parent transform.</summary>
		public PMatrix MatrixReference { get { return matrix; } }

		/// <summary>Own bounds and the children's full bounds, in parent coordinates.</summary>
		public RectangleF FullBounds { get { return matrix.Transform(LocalFullBounds()); } }

		/// <summary>Own bounds and the children's full bounds, in local coordinates.</summary>
		internal virtual RectangleF LocalFullBounds() {
			RectangleF r = bounds;
			foreach (PNode child in children) r = PUtil.Union(r, child.FullBounds);
			return r;
		}

		public RectangleF GlobalFullBounds {
			get { return parent == null ? FullBounds : parent.LocalToGlobal(FullBounds); }
		}

		public bool FullIntersects(RectangleF parentBounds) {
			return FullBounds.IntersectsWith(parentBounds);
		}

		/// <summary>Local to global: this node's and all ancestors' transforms.</summary>
		internal PMatrix LocalToGlobalMatrix() {
			PMatrix m = matrix.Clone();
			for (PNode p = parent; p != null; p = p.parent) m = p.matrix.Multiply(m);
			return m;
		}

		public PointF LocalToGlobal(PointF p) { return LocalToGlobalMatrix().Transform(p); }

		public RectangleF LocalToGlobal(RectangleF r) { return LocalToGlobalMatrix().Transform(r); }

		public RectangleF GlobalToLocal(RectangleF r) { return LocalToGlobalMatrix().InverseTransform(r); }

		internal PointF GlobalToLocal(PointF p) { return LocalToGlobalMatrix().InverseTransform(p); }

		/// <summary>Animates the bounds to the target through SetBounds on each step.</summary>
		public PActivity AnimateToBounds(float x, float y, float width, float height, long duration) {
			RectangleF target = new RectangleF(x, y, width, height);
			if (duration <= 0) {
				SetBounds(x, y, width, height);
				return null;
			}
			// A detached node (one that attaches itself in SetBounds) is stepped by the shared scheduler.
			PRoot root = Root;
			PActivity activity = new PBoundsActivity(this, target, duration);
			(root != null ? root.ActivityScheduler : PActivityScheduler.Detached).AddActivity(activity);
			return activity;
		}

		/// <summary>The root this node is attached to, or null.</summary>
		internal PRoot Root {
			get {
				PNode n = this;
				while (n.parent != null) n = n.parent;
				return n as PRoot;
			}
		}

		/// <summary>Marks the layout dirty: LayoutChildren runs before the next paint.</summary>
		public void InvalidateLayout() {
			layoutInvalid = true;
			if (parent != null) parent.MarkChildLayoutInvalid();
			InvalidatePaint();
		}

		void MarkChildLayoutInvalid() {
			for (PNode n = this; n != null && !n.childLayoutInvalid; n = n.parent) n.childLayoutInvalid = true;
		}

		/// <summary>Lays out every dirty node of this subtree once.</summary>
		internal void ValidateFullLayout() {
			if (layoutInvalid) {
				layoutInvalid = false;
				LayoutChildren();
			}
			if (childLayoutInvalid) {
				childLayoutInvalid = false;
				foreach (PNode child in new PNodeList(children)) child.ValidateFullLayout();
			}
		}

		public virtual void LayoutChildren() { }

		/// <summary>Schedules a repaint of the canvas that shows this node; nothing when it is in no scene.</summary>
		public void InvalidatePaint() {
			PRoot root = Root;
			if (root != null) root.InvalidateCanvas();
		}

		public void Repaint() { InvalidatePaint(); }

		/// <summary>Repaints the given local area of this node, through its ancestors up to the canvas.</summary>
		public void RepaintFrom(RectangleF localBounds, PNode childOrThis) {
			InvalidatePaint();
		}

		public virtual void FullPaint(PPaintContext paintContext) {
			if (Visible && FullIntersects(paintContext.LocalClip)) {
				paintContext.PushMatrix(matrix);
				if (!Occluded) Paint(paintContext);
				foreach (PNode child in children.ToArray()) child.FullPaint(paintContext);
				PaintAfterChildren(paintContext);
				paintContext.PopMatrix();
			}
		}

		/// <summary>Fills the bounds with the brush.</summary>
		protected virtual void Paint(PPaintContext paintContext) {
			if (brush != null && !bounds.IsEmpty) paintContext.Graphics.FillRectangle(brush, bounds);
		}

		protected void PaintAfterChildren(PPaintContext paintContext) { }

		/// <summary>Picks this subtree front to back; true when a node was picked (the path then ends at it).</summary>
		internal virtual bool FullPick(PPickPath pickPath) {
			if (!visible || !pickable) return false;
			pickPath.PushNode(this, matrix);
			for (int i = children.Count - 1; i >= 0; i--) {
				if (i < children.Count && children[i].FullPick(pickPath)) return true;
			}
			if (PickAfterChildren(pickPath)) {
				pickPath.SetPicked(this);
				return true;
			}
			pickPath.PopNode();
			return false;
		}

		/// <summary>Called when no child was picked: true makes this node the picked one.</summary>
		protected virtual bool PickAfterChildren(PPickPath pickPath) {
			return bounds.IntersectsWith(pickPath.PickBounds);
		}

		public virtual void OnMouseEnter(PInputEventArgs e) { }
		public virtual void OnMouseLeave(PInputEventArgs e) { }
		public virtual void OnMouseDown(PInputEventArgs e) { }
		public virtual void OnMouseUp(PInputEventArgs e) { }
		public virtual void OnMouseMove(PInputEventArgs e) { }
		public virtual void OnClick(PInputEventArgs e) { }
		public virtual void OnDoubleClick(PInputEventArgs e) { }
		public virtual void OnDragEnter(PInputEventArgs e) { }
		public virtual void OnDragDrop(PInputEventArgs e) { }
	}

	/// <summary>A layer: a node shown by the cameras that list it. It never picks itself.</summary>
	public class PLayer : PNode {
		protected override bool PickAfterChildren(PPickPath pickPath) { return false; }
	}

	/// <summary>The top of the scene: it holds the layers and the camera, the activity scheduler and the input manager.</summary>
	public class PRoot : PNode {
		PActivityScheduler scheduler;
		PInputManager inputManager = new PInputManager();
		internal PCanvas canvas;

		internal PRoot() {
			scheduler = new PActivityScheduler(this);
		}

		public PActivityScheduler ActivityScheduler { get { return scheduler; } }

		public PInputManager DefaultInputManager { get { return inputManager; } }

		internal void InvalidateCanvas() {
			if (canvas != null && canvas.IsHandleCreated && !canvas.IsDisposed) canvas.Invalidate();
		}
	}
}
