// Stands in for the outside scene-graph library (UMD.HCIL.Piccolo.Util): transforms, paint context,
// pick path, node list and filter, and the small utilities the thumbnail control calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace UMD.HCIL.Piccolo.Util {

	/// <summary>A 2-D transform made of a uniform scale and an offset: p' = scale * p + offset.</summary>
	public class PMatrix {
		internal float scale = 1, offsetX, offsetY;

		public PMatrix() { }

		internal PMatrix(float scale, float offsetX, float offsetY) {
			this.scale = scale; this.offsetX = offsetX; this.offsetY = offsetY;
		}

		public float OffsetX {
			set { offsetX = value; }
		}

		internal PMatrix Clone() { return new PMatrix(scale, offsetX, offsetY); }

		internal void SetTo(PMatrix m) { scale = m.scale; offsetX = m.offsetX; offsetY = m.offsetY; }

		internal bool SameAs(PMatrix m) { return scale == m.scale && offsetX == m.offsetX && offsetY == m.offsetY; }

		/// <summary>This transform applied after m (this * m).</summary>
		internal PMatrix Multiply(PMatrix m) {
			return new PMatrix(scale * m.scale, scale * m.offsetX + offsetX, scale * m.offsetY + offsetY);
		}

		internal PMatrix Inverse() {
			return new PMatrix(1 / scale, -offsetX / scale, -offsetY / scale);
		}

		internal PointF Transform(PointF p) { return new PointF(p.X * scale + offsetX, p.Y * scale + offsetY); }

		internal RectangleF Transform(RectangleF r) {
			return new RectangleF(r.X * scale + offsetX, r.Y * scale + offsetY, r.Width * scale, r.Height * scale);
		}

		internal PointF InverseTransform(PointF p) { return new PointF((p.X - offsetX) / scale, (p.Y - offsetY) / scale); }

		internal RectangleF InverseTransform(RectangleF r) {
			return new RectangleF((r.X - offsetX) / scale, (r.Y - offsetY) / scale, r.Width / scale, r.Height / scale);
		}

		internal Matrix ToMatrix() { return new Matrix(scale, 0, 0, scale, offsetX, offsetY); }
	}

	/// <summary>The state of one paint pass: the Graphics with the current transform, its scale and clip.</summary>
	public class PPaintContext {
		Graphics graphics;
		PMatrix current = new PMatrix();
		Stack<PMatrix> saved = new Stack<PMatrix>();
		RectangleF deviceClip;

		internal PPaintContext(Graphics graphics, RectangleF deviceClip) {
			this.graphics = graphics;
			this.deviceClip = deviceClip;
			graphics.ResetTransform();
		}

		public Graphics Graphics { get { return graphics; } }

		/// <summary>Local units to device pixels.</summary>
		public float Scale { get { return current.scale; } }

		/// <summary>The clip rectangle in the current local coordinates.</summary>
		public RectangleF LocalClip { get { return current.InverseTransform(deviceClip); } }

		/// <summary>Saves the transform and prepends the matrix (the Graphics is left alone when nothing changes).</summary>
		public void PushMatrix(PMatrix matrix) {
			saved.Push(current);
			PMatrix next = current.Multiply(matrix);
			if (next.SameAs(current)) return;
			current = next;
			Apply();
		}

		public void PopMatrix() {
			PMatrix previous = saved.Pop();
			if (previous == current) return;
			current = previous;
			Apply();
		}

		internal RectangleF DeviceClip {
			get { return deviceClip; }
			set { deviceClip = value; }
		}

		internal PMatrix Current { get { return current; } }

		void Apply() {
			using (Matrix m = current.ToMatrix()) graphics.Transform = m;
		}
	}

	/// <summary>The result of a pick: the nodes from the camera down to the picked node.</summary>
	public class PPickPath {
		RectangleF cameraPickBounds;
		PMatrix current = new PMatrix();
		Stack<PMatrix> saved = new Stack<PMatrix>();
		internal List<PNode> nodes = new List<PNode>();
		PNode picked;
		internal PCamera camera;

		internal PPickPath(PCamera camera, RectangleF cameraPickBounds) {
			this.camera = camera;
			this.cameraPickBounds = cameraPickBounds;
		}

		public PNode PickedNode { get { return picked; } }

		/// <summary>The pick rectangle in the local coordinates of the node being tested.</summary>
		public RectangleF PickBounds { get { return current.InverseTransform(cameraPickBounds); } }

		internal void PushNode(PNode node, PMatrix matrix) {
			nodes.Add(node);
			saved.Push(current);
			current = current.Multiply(matrix);
		}

		internal void PopNode() {
			nodes.RemoveAt(nodes.Count - 1);
			current = saved.Pop();
		}

		internal void PushMatrix(PMatrix matrix) {
			saved.Push(current);
			current = current.Multiply(matrix);
		}

		internal void PopMatrix() { current = saved.Pop(); }

		internal void SetPicked(PNode node) { picked = node; }
	}

	/// <summary>A list of nodes.</summary>
	public class PNodeList : List<PNode> {
		public PNodeList() { }
		internal PNodeList(IEnumerable<PNode> nodes) : base(nodes) { }
	}

	/// <summary>Chooses the nodes that PNode.GetAllNodes collects and the subtrees it walks.</summary>
	public interface PNodeFilter {
		bool Accept(PNode node);
		bool AcceptChildrenOf(PNode node);
	}

	public class PUtil {
		[Flags]
		public enum OutCode { OUT_LEFT = 1, OUT_TOP = 2, OUT_RIGHT = 4, OUT_BOTTOM = 8 }

		static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>Milliseconds of wall-clock time.</summary>
		public static long CurrentTimeMillis {
			get { return (long)(DateTime.UtcNow - epoch).TotalMilliseconds; }
		}

		public static float DistanceBetweenPoints(PointF p1, PointF p2) {
			float dx = p2.X - p1.X, dy = p2.Y - p1.Y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>Where p lies outside r: a set of OutCode bits, none when inside.</summary>
		public static OutCode RectangleOutCode(PointF p, RectangleF r) {
			OutCode code = 0;
			if (p.X < r.Left) code |= OutCode.OUT_LEFT;
			else if (p.X > r.Right) code |= OutCode.OUT_RIGHT;
			if (p.Y < r.Top) code |= OutCode.OUT_TOP;
			else if (p.Y > r.Bottom) code |= OutCode.OUT_BOTTOM;
			return code;
		}

		/// <summary>Union that ignores empty rectangles.</summary>
		internal static RectangleF Union(RectangleF a, RectangleF b) {
			if (b.IsEmpty) return a;
			if (a.IsEmpty) return b;
			return RectangleF.Union(a, b);
		}
	}

	/// <summary>Debug switches; they change nothing here.</summary>
	public class PDebug {
		public static bool DebugThreading;
		public static bool DebugRegionManagement;
	}

	/// <summary>Colour constants (named by the control, not used).</summary>
	public class PColor { }

	/// <summary>Rectangle helper (named by the control, not used).</summary>
	public class PBounds { }
}
