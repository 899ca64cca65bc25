// Stands in for the Widgets plotting library that Reach was written against: only what Reach uses.
using System;
using System.Drawing;

namespace Widgets {
	/// <summary>
	/// The bounding box of the points added to it; empty while nothing was added.
	/// </summary>
	public struct ViewBounds {
		internal float left, right, bottom, top;
		bool filled;

		public static ViewBounds Empty { get { return new ViewBounds(); } }

		public bool IsEmpty { get { return !filled; } }

		public void Increase(PointF p) {
			left = filled ? Math.Min(left, p.X) : p.X;
			right = filled ? Math.Max(right, p.X) : p.X;
			bottom = filled ? Math.Min(bottom, p.Y) : p.Y;
			top = filled ? Math.Max(top, p.Y) : p.Y;
			filled = true;
		}

		public void Increase(ViewBounds b) {
			if(b.IsEmpty) return;
			Increase(new PointF(b.left, b.bottom));
			Increase(new PointF(b.right, b.top));
		}
	}
}
