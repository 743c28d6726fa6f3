// Stands in for the outside scene-graph library (UMD.HCIL.Piccolo.Activities): timed activities stepped
// by a Windows Forms timer on the UI thread, and the transform, bounds and colour interpolations.
using System;
using System.Collections.Generic;
using System.Drawing;
using UMD.HCIL.Piccolo.Util;

namespace UMD.HCIL.Piccolo.Activities {

	public delegate void ActivitySteppedDelegate(PActivity activity);
	public delegate void ActivityFinishedDelegate(PActivity activity);

	public enum ActivityMode { SourceToDestination }

	/// <summary>
	/// Something that runs over time. A duration of -1 runs until Terminate. The first step comes on a
	/// scheduler tick after the activity was added, never inside the call that adds it.
	/// </summary>
	public class PActivity {
		long duration, stepInterval;
		long startTime = -1, lastStepTime;
		internal PActivityScheduler scheduler;
		ActivitySteppedDelegate stepped;
		ActivityFinishedDelegate finished;

		public PActivity(long duration, long stepInterval) {
			this.duration = duration;
			this.stepInterval = stepInterval;
		}

		public ActivitySteppedDelegate ActivityStepped { set { stepped = value; } }

		public ActivityFinishedDelegate ActivityFinished { set { finished = value; } }

		/// <summary>Stops where it is and reports the finish once; nothing when it is not running.</summary>
		public void Terminate() {
			if (scheduler == null) return;
			scheduler.Remove(this);
			scheduler = null;
			if (finished != null) finished(this);
		}

		/// <summary>One scheduler tick: start, step when the interval has passed, finish at the end.</summary>
		internal void Tick(long now) {
			if (startTime < 0) {
				startTime = now;
				lastStepTime = now - stepInterval;
				OnStart();
			}
			float t = duration < 0 ? 0 : duration == 0 ? 1 : Math.Min(1f, (now - startTime) / (float)duration);
			if (t < 1 && now - lastStepTime < stepInterval) return;
			lastStepTime = now;
			Step(t);
			if (stepped != null) stepped(this);
			if (t >= 1 && scheduler != null) Terminate();
		}

		internal virtual void OnStart() { }

		/// <summary>Sets the state for the fraction t (0..1) of the duration.</summary>
		internal virtual void Step(float t) { }

		/// <summary>Slow in, slow out.</summary>
		internal static float Smooth(float t) { return t * t * (3 - 2 * t); }
	}

	/// <summary>Moves a camera's view transform from its value at the start to the destination.</summary>
	public class PTransformActivity : PActivity {
		PCamera camera;
		PMatrix source, destination;

		internal PTransformActivity(PCamera camera, PMatrix destination, long duration) : base(duration, 0) {
			this.camera = camera;
			this.destination = destination;
		}

		internal override void OnStart() { source = camera.ViewMatrixReference.Clone(); }

		/// <summary>The visible rectangle moves linearly (in eased time) from the source view to the destination.</summary>
		internal override void Step(float t) {
			PMatrix m;
			if (t >= 1) m = destination;
			else {
				float u = Smooth(t);
				PMatrix a = source.Inverse(), b = destination.Inverse();
				m = new PMatrix(a.scale + (b.scale - a.scale) * u, a.offsetX + (b.offsetX - a.offsetX) * u,
					a.offsetY + (b.offsetY - a.offsetY) * u).Inverse();
			}
			camera.ViewMatrixReference.SetTo(m);
			camera.OnViewChanged();
		}
	}

	/// <summary>Moves a node's bounds, through its SetBounds, from their value at the start to the target.</summary>
	internal class PBoundsActivity : PActivity {
		PNode node;
		RectangleF source, target;

		internal PBoundsActivity(PNode node, RectangleF target, long duration) : base(duration, 0) {
			this.node = node;
			this.target = target;
		}

		internal override void OnStart() { source = node.Bounds; }

		internal override void Step(float t) {
			float u = t >= 1 ? 1 : Smooth(t);
			node.SetBounds(source.X + (target.X - source.X) * u, source.Y + (target.Y - source.Y) * u,
				source.Width + (target.Width - source.Width) * u, source.Height + (target.Height - source.Height) * u);
		}
	}

	/// <summary>Moves a target's colour, alpha included, from its value at the start to the destination.</summary>
	public class PColorActivity : PActivity {
		public interface Target {
			Color Color { get; set; }
		}

		Target target;
		Color source, destination;
		int loopCount;

		public PColorActivity(long duration, long stepInterval, int loopCount, ActivityMode mode, Target target, Color destination)
			: base(duration * Math.Max(1, loopCount), stepInterval) {
			this.loopCount = Math.Max(1, loopCount);
			this.target = target;
			this.destination = destination;
		}

		internal override void OnStart() { source = target.Color; }

		internal override void Step(float t) {
			float u = t >= 1 ? 1 : t * loopCount % 1f;
			target.Color = Color.FromArgb(Lerp(source.A, destination.A, u), Lerp(source.R, destination.R, u),
				Lerp(source.G, destination.G, u), Lerp(source.B, destination.B, u));
		}

		static int Lerp(int a, int b, float u) { return (int)Math.Round(a + (b - a) * u); }
	}

	/// <summary>Steps the running activities from a Windows Forms timer, so on the UI thread.</summary>
	public class PActivityScheduler {
		List<PActivity> activities = new List<PActivity>();
		System.Windows.Forms.Timer timer;
		PRoot root;
		static PActivityScheduler detached;

		internal PActivityScheduler(PRoot root) { this.root = root; }

		/// <summary>Steps the activities of nodes that are not (yet) in a scene.</summary>
		internal static PActivityScheduler Detached {
			get {
				if (detached == null) detached = new PActivityScheduler(null);
				return detached;
			}
		}

		public void AddActivity(PActivity activity) {
			if (activity.scheduler != null) return;
			activity.scheduler = this;
			activities.Add(activity);
			if (timer == null) {
				timer = new System.Windows.Forms.Timer();
				timer.Interval = 15;
				timer.Tick += delegate { Tick(); };
			}
			timer.Enabled = true;
		}

		internal void Remove(PActivity activity) {
			activities.Remove(activity);
			if (activities.Count == 0 && timer != null) {
				timer.Enabled = false;
				if (root != null) root.InvalidateCanvas();
			}
		}

		/// <summary>True while any activity runs.</summary>
		internal bool Animating { get { return activities.Count > 0; } }

		void Tick() {
			long now = PUtil.CurrentTimeMillis;
			foreach (PActivity activity in activities.ToArray()) {
				if (activity.scheduler == this) activity.Tick(now);
			}
		}
	}
}
