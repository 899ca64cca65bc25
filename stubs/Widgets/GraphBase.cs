// Stands in for the Widgets plotting library that Reach was written against: only what Reach uses.
using System.Drawing;
using System.Windows.Forms;

namespace Widgets {
	/// <summary>
	/// A control that shows a part of the plane: the plane point center at the middle of the control,
	/// scale_x and scale_y pixels a unit.
	/// </summary>
	public class GraphBase : UserControl {
		protected PointF center;
		protected float scale_x = 1, scale_y = 1;

		/// <summary>
		/// Plane coordinates to the control's pixels, y growing upward.
		/// </summary>
		public PointF ToWindow(PointF p) {
			return new PointF(ClientSize.Width / 2f + (p.X - center.X) * scale_x,
				ClientSize.Height / 2f - (p.Y - center.Y) * scale_y);
		}
	}
}
