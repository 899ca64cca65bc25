/*
 * Draws several point sequences up to a shared step index: each as a blue path from its first
 * point to the point at index, ending in a dot, plus a red polyline joining those endpoints across
 * sequences. Bounds cover the points at the current index; united bounds cover every index.
 */
using System.Drawing;
using Widgets;

namespace Reach {
	/// <summary>
	/// Draws a set of vectors connecting each starting point to each ending point.
	/// </summary>
	public class PolyVectorDrawing:IndexDrawingBase {
		/// <summary>
		/// x[i][j] is point j of sequence i.
		/// </summary>
		PointF[][] x;
		Pen pen_line, pen_poly;
		Brush br_point;
		float rad_point;

		public PolyVectorDrawing(PointF[][] x) {
			this.x = x;
			pen_line = new Pen(Color.Blue, 0);
			pen_poly = new Pen(Color.Red, 0);
			br_point = Brushes.Blue;
			rad_point = 5; // pixels
			UpdateBounds();
			UpdateUnitedBounds();
		}

		public override void Draw(Graphics draw, GraphBase graph) {
			if(!Show || bounds.IsEmpty) return; // no draw if not required or if no data

			//draw vectors
			PointF[] last_pts = new PointF[x.Length];
			for(int i = 0; i < x.Length; i++) {
				// Holds points 0 through index, so at index 0 no line is drawn, only the dot.
				PointF[] pts = new PointF[index+1];

				for(int j = 0; j <= index; j++)
					pts[j] = graph.ToWindow(x[i][j]);
				last_pts[i] = pts[index];

				if(pts.Length > 1) draw.DrawLines(pen_line, pts);
				// rad_point is used as the full width, so the dot is 5 pixels across, centred on
				// the point.
				draw.FillEllipse(br_point, pts[index].X-rad_point/2, pts[index].Y-rad_point/2, rad_point, rad_point);
			}

			//draw polyline
			if(last_pts.Length > 1) draw.DrawLines(pen_poly, last_pts);
		}

		public override void DrawToGnuPlot(ref string plot, ref string data, ref int data_index, string datafilename, GraphBase graph) {return;}

		protected override void UpdateBounds() {bounds = GetIndexBounds(index);}
		protected override void UpdateUnitedBounds(){
			unitedbounds = ViewBounds.Empty;
			// Walks the indices of x[0], and each other sequence is read at those same indices.
			for(int i = 0; i < x[0].Length; i++) unitedbounds.Increase(GetIndexBounds(i));
		}

		private ViewBounds GetIndexBounds(int idx){
			ViewBounds b = ViewBounds.Empty;
			for(int i = 0; i < x.Length; i++) b.Increase(x[i][idx]);
			return b;
		}
	}
}
