// Stands in for the Widgets plotting library that Reach was written against: only what Reach uses.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Widgets {
	/// <summary>
	/// The plane: paints its drawings, in the order given, on white, fitted to their bounds.
	/// </summary>
	public class PlaneGraph : GraphBase {
		IndexDrawingBase[] drawings = new IndexDrawingBase[0];
		const int margin = 16;

		/// <summary>
		/// One scale on both axes.
		/// </summary>
		public bool Equiscale { get; set; }
		/// <summary>
		/// Fits the view to the bounds of all steps, so it stays still while the step changes;
		/// off, to those of the current step.
		/// </summary>
		public bool MaximumBounds { get; set; }
		/// <summary>
		/// Writes the shown x and y ranges in the top left corner.
		/// </summary>
		public bool ShowSize { get; set; }
		/// <summary>
		/// Draws the axes through the origin.
		/// </summary>
		public bool ShowZeroAxis { get; set; }

		public PlaneGraph() {
			ResizeRedraw = true;
			DoubleBuffered = true;
		}

		/// <summary>
		/// Shows these drawings in place of the earlier ones.
		/// </summary>
		public void SetDrawings(params IndexDrawingBase[] drawings) {
			this.drawings = drawings;
			foreach(IndexDrawingBase d in drawings) d.graph = this;
			Invalidate();
		}

		/// <summary>
		/// Gives every drawing the step index and repaints.
		/// </summary>
		public void SetIndex(int index) {
			foreach(IndexDrawingBase d in drawings) {
				d.index = index;
				d.UpdateBounds();
			}
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e) {
			ViewBounds b = ViewBounds.Empty;
			foreach(IndexDrawingBase d in drawings) b.Increase(MaximumBounds ? d.unitedbounds : d.bounds);
			if(b.IsEmpty) {
				b.Increase(new PointF(-1, -1));
				b.Increase(new PointF(1, 1));
			}
			// A point or a segment has no width or height: the other side stands in, else 1.
			float w = b.right - b.left, h = b.top - b.bottom;
			if(w <= 0) w = h > 0 ? h : 1;
			if(h <= 0) h = w;
			center = new PointF((b.left + b.right) / 2, (b.bottom + b.top) / 2);
			scale_x = Math.Max(ClientSize.Width - 2 * margin, 1) / w;
			scale_y = Math.Max(ClientSize.Height - 2 * margin, 1) / h;
			if(Equiscale) scale_x = scale_y = Math.Min(scale_x, scale_y);

			Graphics g = e.Graphics;
			g.Clear(Color.White);
			if(ShowZeroAxis) {
				PointF o = ToWindow(PointF.Empty);
				g.DrawLine(Pens.DarkGray, 0, o.Y, ClientSize.Width, o.Y);
				g.DrawLine(Pens.DarkGray, o.X, 0, o.X, ClientSize.Height);
			}
			foreach(IndexDrawingBase d in drawings) d.Draw(g, this);
			if(ShowSize) {
				float dx = ClientSize.Width / 2f / scale_x, dy = ClientSize.Height / 2f / scale_y;
				g.DrawString(string.Format("x: [{0:G4}, {1:G4}]  y: [{2:G4}, {3:G4}]", center.X - dx, center.X + dx,
					center.Y - dy, center.Y + dy), Font, Brushes.Black, 2, 2);
			}
		}
	}
}
