// Stands in for the outside scene-graph library (UMD.HCIL.Piccolo.Event): input events, the input manager
// that turns the canvas's Windows Forms events into them, and the basic, drag-sequence and pan handlers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using UMD.HCIL.Piccolo.Activities;
using UMD.HCIL.Piccolo.Util;

namespace UMD.HCIL.Piccolo.Event {

	public enum PInputType {
		KeyDown, KeyUp, MouseDown, MouseUp, MouseMove, MouseDrag, MouseWheel, MouseEnter, MouseLeave,
		Click, DoubleClick, DragEnter, DragOver, DragDrop
	}

	/// <summary>One input event: the pick path, the pointer in canvas and scene coordinates, buttons and keys.</summary>
	public class PInputEventArgs : EventArgs {
		PInputManager inputManager;
		PInputType type;
		PPickPath path;
		PNode pickedNode;
		PCamera camera;
		PointF canvasPosition;
		SizeF delta;
		MouseButtons button;
		int clicks, wheelDelta;
		Keys modifiers, keyCode;
		DragEventArgs drag;

		/// <summary>A key event; the pointer and pick path are the input manager's current ones.</summary>
		public PInputEventArgs(PInputManager inputManager, KeyEventArgs e, PInputType type)
			: this(inputManager, type, inputManager.MouseOverPath, inputManager.LastCanvasPosition) {
			modifiers = e.Modifiers;
			keyCode = e.KeyCode;
		}

		internal PInputEventArgs(PInputManager inputManager, PInputType type, PPickPath path, PointF canvasPosition) {
			this.inputManager = inputManager;
			this.type = type;
			this.path = path;
			this.pickedNode = path != null ? path.PickedNode : null;
			this.camera = path != null ? path.camera : inputManager.Camera;
			this.canvasPosition = canvasPosition;
			this.button = Control.MouseButtons;
			this.modifiers = Control.ModifierKeys;
		}

		internal PInputType Type { get { return type; } }

		public PInputManager InputManager { get { return inputManager; } }

		public PPickPath Path { get { return path; } }

		public PNode PickedNode {
			get { return pickedNode; }
			internal set { pickedNode = value; }
		}

		public PCamera Camera { get { return camera; } }

		public PCamera TopCamera { get { return camera; } }

		/// <summary>The pointer in global (scene) coordinates.</summary>
		public PointF Position {
			get { return camera != null ? camera.LocalToView(canvasPosition) : canvasPosition; }
		}

		/// <summary>The pointer in canvas client pixels.</summary>
		public PointF CanvasPosition { get { return canvasPosition; } }

		/// <summary>The pointer movement since the previous mouse event, in global units.</summary>
		public SizeF Delta {
			get { return delta; }
			internal set { delta = value; }
		}

		/// <summary>The pointer in the node's local coordinates (canvas pixels for a camera).</summary>
		public PointF GetPositionRelativeTo(PNode node) {
			if (node is PCamera) return canvasPosition;
			return node.GlobalToLocal(Position);
		}

		internal void SetMouse(MouseEventArgs e) {
			button = e.Button;
			clicks = e.Clicks;
			wheelDelta = e.Delta;
		}

		internal void SetDrag(DragEventArgs e) { drag = e; }

		public MouseButtons Button { get { return button; } }

		public int Clicks { get { return clicks; } }

		public int WheelDelta { get { return wheelDelta; } }

		public Keys Modifiers { get { return modifiers; } }

		public Keys KeyCode { get { return keyCode; } }

		public IDataObject DragDropData { get { return drag != null ? drag.Data : null; } }

		public int DragDropKeyState { get { return drag != null ? drag.KeyState : 0; } }

		public DragDropEffects DragDropEffect { get { return drag != null ? drag.Effect : DragDropEffects.None; } }
	}

	/// <summary>
	/// Turns the canvas's Windows Forms events into input events: picks under the pointer, keeps the
	/// mouse-over path and the pressed node, and hands the events to the nodes and the camera's listeners.
	/// </summary>
	public class PInputManager {
		internal PCanvas canvas;
		PPickPath mouseOverPath, pressPath, keyboardFocus;
		PointF lastCanvasPosition;
		PNode dragOverNode;

		internal PInputManager() { }

		internal PCamera Camera { get { return canvas != null ? canvas.Camera : null; } }

		internal PPickPath MouseOverPath { get { return mouseOverPath; } }

		internal PointF LastCanvasPosition { get { return lastCanvasPosition; } }

		/// <summary>The path whose camera's listeners get the key events; before it is set, the canvas camera's.</summary>
		public PPickPath KeyboardFocus { set { keyboardFocus = value; } }

		PPickPath Pick(PointF p) { return Camera.Pick(p.X, p.Y, 0); }

		PInputEventArgs Event(PInputType type, PPickPath path, PointF p) {
			PInputEventArgs e = new PInputEventArgs(this, type, path, p);
			PCamera camera = Camera;
			e.Delta = new SizeF((p.X - lastCanvasPosition.X) / camera.ViewScale, (p.Y - lastCanvasPosition.Y) / camera.ViewScale);
			return e;
		}

		void Listeners(PInputEventArgs e) { Listeners(e, Camera); }

		void Listeners(PInputEventArgs e, PCamera camera) {
			foreach (PBasicInputEventHandler listener in camera.Listeners) {
				if (listener.Accepts(e)) listener.Dispatch(camera, e);
			}
		}

		/// <summary>Moves the mouse-over path to the one under p: leave and enter events for what changed.</summary>
		void UpdateOver(PPickPath path, PointF p) {
			PPickPath old = mouseOverPath;
			mouseOverPath = path;
			List<PNode> oldNodes = old != null ? old.nodes : new List<PNode>();
			PNode oldPicked = old != null ? old.PickedNode : null;
			if (oldPicked != path.PickedNode) {
				PInputEventArgs leave = Event(PInputType.MouseLeave, path, p);
				for (int i = oldNodes.Count - 1; i >= 0; i--) {
					if (!path.nodes.Contains(oldNodes[i])) {
						leave.PickedNode = oldNodes[i];
						oldNodes[i].OnMouseLeave(leave);
					}
				}
				if (oldPicked != null) {
					leave.PickedNode = oldPicked;
					Listeners(leave);
				}
				PInputEventArgs enter = Event(PInputType.MouseEnter, path, p);
				foreach (PNode node in path.nodes) {
					if (!oldNodes.Contains(node)) {
						enter.PickedNode = node;
						node.OnMouseEnter(enter);
					}
				}
				enter.PickedNode = path.PickedNode;
				Listeners(enter);
			}
		}

		internal void ProcessMouseMove(MouseEventArgs me) {
			PointF p = me.Location;
			PPickPath path = Pick(p);
			UpdateOver(path, p);
			if (me.Button != MouseButtons.None) {
				PInputEventArgs e = Event(PInputType.MouseDrag, pressPath ?? path, p);
				e.SetMouse(me);
				if (pressPath == null) e.PickedNode = path.PickedNode;
				Listeners(e);
			} else {
				PInputEventArgs e = Event(PInputType.MouseMove, path, p);
				e.SetMouse(me);
				if (path.PickedNode != null) path.PickedNode.OnMouseMove(e);
				Listeners(e);
			}
			lastCanvasPosition = p;
		}

		internal void ProcessMouseDown(MouseEventArgs me) {
			PointF p = me.Location;
			PPickPath path = Pick(p);
			UpdateOver(path, p);
			pressPath = path;
			PInputEventArgs e = Event(PInputType.MouseDown, path, p);
			e.SetMouse(me);
			if (path.PickedNode != null) path.PickedNode.OnMouseDown(e);
			Listeners(e);
			lastCanvasPosition = p;
		}

		internal void ProcessMouseUp(MouseEventArgs me) {
			PointF p = me.Location;
			PPickPath path = pressPath ?? Pick(p);
			pressPath = null;
			PInputEventArgs e = Event(PInputType.MouseUp, path, p);
			e.SetMouse(me);
			if (path.PickedNode != null) path.PickedNode.OnMouseUp(e);
			Listeners(e);
			lastCanvasPosition = p;
			if (Control.MouseButtons != MouseButtons.None) return;
			if (Camera.Bounds.Contains(p)) UpdateOver(Pick(p), p);
			else ProcessMouseLeave();
		}

		internal void ProcessClick(bool doubleClick) {
			PointF p = lastCanvasPosition;
			PPickPath path = mouseOverPath ?? Pick(p);
			PInputEventArgs e = Event(doubleClick ? PInputType.DoubleClick : PInputType.Click, path, p);
			PNode node = path.PickedNode;
			if (doubleClick) {
				if (node != null) node.OnDoubleClick(e);
				Listeners(e);
			} else if (node != null) node.OnClick(e);
		}

		internal void ProcessMouseWheel(MouseEventArgs me) {
			PointF p = me.Location;
			PPickPath path = Pick(p);
			UpdateOver(path, p);
			PInputEventArgs e = Event(PInputType.MouseWheel, path, p);
			e.SetMouse(me);
			Listeners(e);
			lastCanvasPosition = p;
		}

		/// <summary>The pointer left the canvas: leave events for the whole mouse-over path.</summary>
		internal void ProcessMouseLeave() {
			PPickPath old = mouseOverPath;
			if (old == null || pressPath != null) return;
			mouseOverPath = null;
			PInputEventArgs e = Event(PInputType.MouseLeave, old, lastCanvasPosition);
			for (int i = old.nodes.Count - 1; i >= 0; i--) {
				e.PickedNode = old.nodes[i];
				old.nodes[i].OnMouseLeave(e);
			}
			e.PickedNode = old.PickedNode;
			Listeners(e);
		}

		internal void ProcessKey(KeyEventArgs ke, bool down) {
			PInputEventArgs e = new PInputEventArgs(this, ke, down ? PInputType.KeyDown : PInputType.KeyUp);
			Listeners(e, keyboardFocus != null ? keyboardFocus.camera : Camera);
		}

		/// <summary>An OLE drag over the canvas: the node under the pointer gets DragEnter when it changes, DragDrop on drop.</summary>
		internal void ProcessDrag(DragEventArgs de, PInputType type) {
			PointF p = canvas.PointToClient(new Point(de.X, de.Y));
			PPickPath path = Pick(p);
			PNode node = path.PickedNode;
			PInputEventArgs e = new PInputEventArgs(this, type, path, p);
			e.SetDrag(de);
			if (type == PInputType.DragDrop) {
				dragOverNode = null;
				if (node != null) node.OnDragDrop(e);
			} else if (node != dragOverNode || type == PInputType.DragEnter) {
				dragOverNode = node;
				if (node != null) node.OnDragEnter(e);
			}
		}

		internal void EndDragOver() { dragOverNode = null; }
	}

	/// <summary>Handles input events that reach the camera; each method does nothing unless overridden.</summary>
	public class PBasicInputEventHandler {
		Func<PInputEventArgs, bool> acceptsEvent;
		EventHandler<PInputEventArgs> mouseMove;

		/// <summary>Filter of the events this handler takes; null takes them all.</summary>
		public Func<PInputEventArgs, bool> AcceptsEvent { set { acceptsEvent = value; } }

		/// <summary>Called by OnMouseMove.</summary>
		public EventHandler<PInputEventArgs> MouseMove { set { mouseMove = value; } }

		internal bool Accepts(PInputEventArgs e) { return acceptsEvent == null || acceptsEvent(e); }

		internal void Dispatch(object sender, PInputEventArgs e) {
			switch (e.Type) {
				case PInputType.KeyDown: OnKeyDown(sender, e); break;
				case PInputType.KeyUp: OnKeyUp(sender, e); break;
				case PInputType.MouseDown: OnMouseDown(sender, e); break;
				case PInputType.MouseUp: OnMouseUp(sender, e); break;
				case PInputType.MouseMove: OnMouseMove(sender, e); break;
				case PInputType.MouseDrag: OnMouseDrag(sender, e); break;
				case PInputType.MouseWheel: OnMouseWheel(sender, e); break;
				case PInputType.MouseEnter: OnMouseEnter(sender, e); break;
				case PInputType.MouseLeave: OnMouseLeave(sender, e); break;
				case PInputType.DoubleClick: OnDoubleClick(sender, e); break;
			}
		}

		public virtual void OnKeyDown(object sender, PInputEventArgs e) { }
		public virtual void OnKeyUp(object sender, PInputEventArgs e) { }
		public virtual void OnMouseDown(object sender, PInputEventArgs e) { }
		public virtual void OnMouseUp(object sender, PInputEventArgs e) { }

		public virtual void OnMouseMove(object sender, PInputEventArgs e) {
			if (mouseMove != null) mouseMove(sender, e);
		}

		public virtual void OnMouseDrag(object sender, PInputEventArgs e) { }
		public virtual void OnMouseWheel(object sender, PInputEventArgs e) { }
		public virtual void OnMouseEnter(object sender, PInputEventArgs e) { }
		public virtual void OnMouseLeave(object sender, PInputEventArgs e) { }
		public virtual void OnDoubleClick(object sender, PInputEventArgs e) { }
	}

	/// <summary>
	/// Turns press, drag and release into a drag sequence: start once the pointer has moved far enough,
	/// drag steps, end; while dragging an activity steps OnDragActivityStep and the canvas is interacting.
	/// </summary>
	public class PDragSequenceEventHandler : PBasicInputEventHandler {
		float minDragStartDistance = 2;
		PointF mousePressedCanvasPoint;
		bool dragging;
		PActivity dragActivity;
		PInputEventArgs lastEvent;

		protected float MinDragStartDistance { set { minDragStartDistance = value; } }

		protected PointF MousePressedCanvasPoint { get { return mousePressedCanvasPoint; } }

		protected bool Dragging { get { return dragging; } }

		protected long DragActivityStepInterval { get { return 20; } }

		public override void OnMouseDown(object sender, PInputEventArgs e) {
			base.OnMouseDown(sender, e);
			mousePressedCanvasPoint = e.CanvasPosition;
			dragging = false;
			lastEvent = e;
		}

		public override void OnMouseDrag(object sender, PInputEventArgs e) {
			base.OnMouseDrag(sender, e);
			lastEvent = e;
			if (!dragging && PUtil.DistanceBetweenPoints(mousePressedCanvasPoint, e.CanvasPosition) >= minDragStartDistance) {
				dragging = true;
				OnStartDrag(sender, e);
			}
			if (dragging) OnDrag(sender, e);
		}

		public override void OnMouseUp(object sender, PInputEventArgs e) {
			base.OnMouseUp(sender, e);
			lastEvent = e;
			if (dragging) OnEndDrag(sender, e);
			dragging = false;
		}

		protected virtual void OnStartDrag(object sender, PInputEventArgs e) {
			if (dragActivity != null) dragActivity.Terminate();
			dragActivity = new PActivity(-1, DragActivityStepInterval);
			dragActivity.ActivityStepped = delegate { OnDragActivityStep(sender, lastEvent); };
			PRoot root = e.Camera != null ? e.Camera.Root : null;
			(root != null ? root.ActivityScheduler : PActivityScheduler.Detached).AddActivity(dragActivity);
			SetInteracting(e, true);
		}

		protected virtual void OnDrag(object sender, PInputEventArgs e) { }

		/// <summary>Stops the drag activity (with its final step) and the interaction; safe to call twice.</summary>
		protected virtual void OnEndDrag(object sender, PInputEventArgs e) {
			if (dragActivity != null) {
				PActivity activity = dragActivity;
				dragActivity = null;
				activity.Terminate();
				OnDragActivityFinalStep(sender, e);
			}
			SetInteracting(e, false);
			dragging = false;
		}

		protected virtual void OnDragActivityStep(object sender, PInputEventArgs e) { }

		protected virtual void OnDragActivityFinalStep(object sender, PInputEventArgs e) { }

		static void SetInteracting(PInputEventArgs e, bool interacting) {
			PRoot root = e.Camera != null ? e.Camera.Root : null;
			if (root != null && root.canvas != null) root.canvas.SetInteracting(interacting);
		}
	}

	/// <summary>Pans the camera with the drag: the scene follows the pointer.</summary>
	public class PPanEventHandler : PDragSequenceEventHandler {
		float minAutopanSpeed = 250, maxAutopanSpeed = 750;

		/// <summary>Autopan speed limits in pixels per second.</summary>
		protected float MinAutopanSpeed { set { minAutopanSpeed = value; } }

		protected float MaxAutopanSpeed { set { maxAutopanSpeed = value; } }

		protected override void OnDrag(object sender, PInputEventArgs e) {
			base.OnDrag(sender, e);
			e.Camera.TranslateViewBy(e.Delta.Width, e.Delta.Height);
		}

		/// <summary>Autopan: while the pointer is outside the camera, the view moves towards it.</summary>
		protected override void OnDragActivityStep(object sender, PInputEventArgs e) {
			base.OnDragActivityStep(sender, e);
			PCamera camera = e.Camera;
			RectangleF b = camera.Bounds;
			PointF p = e.CanvasPosition;
			float dx = p.X < b.Left ? p.X - b.Left : p.X > b.Right ? p.X - b.Right : 0;
			float dy = p.Y < b.Top ? p.Y - b.Top : p.Y > b.Bottom ? p.Y - b.Bottom : 0;
			float distance = (float)Math.Sqrt(dx * dx + dy * dy);
			if (distance == 0) return;
			float speed = Math.Max(minAutopanSpeed, Math.Min(maxAutopanSpeed, distance));
			float pixels = speed * DragActivityStepInterval / 1000f / distance / camera.ViewScale;
			camera.TranslateViewBy(-dx * pixels, -dy * pixels);
		}
	}

	public delegate void PPropertyEventHandler(object sender, PPropertyEventArgs e);

	public class PPropertyEventArgs : EventArgs {
		object newValue;

		internal PPropertyEventArgs(object newValue) { this.newValue = newValue; }

		public object NewValue { get { return newValue; } }
	}
}
