/*
 * Draws a trajectory x as a green polyline from its start to the current index, with a red dot at
 * x[index] and a red segment from there to x[index] + l[index]. Bounds hold only the current
 * point. United bounds hold every point of x, but not the vector ends.
 */
using System.Drawing;

using Widgets;

namespace Reach
{
	/// <summary>
	/// Draws a trajectory up to the current index with a point and a vector at its end.
	/// </summary>
	public class TrajectoryVectorDrawing : IndexDrawingBase
	{
		PointF[] x;
    PointF[] l;
    Pen pen_line;
    Pen pen_vect;
		Brush br_point;
		float rad_point;

    public TrajectoryVectorDrawing(PointF[] x, PointF[] l)
		{
      this.x = x;
      this.l = l;
      this.pen_line = new Pen(Color.Green, 0);
      this.pen_vect = new Pen(Color.Red, 0);
      this.br_point = Brushes.Red;
      // Used below as the dot's diameter, in window pixels rather than data units.
      this.rad_point = 6; // pixels
      UpdateBounds();
      UpdateUnitedBounds();
		}

		public override void Draw(System.Drawing.Graphics draw, GraphBase graph)
		{
			if (!this.Show || this.bounds.IsEmpty)
				return;

      // transformate
      PointF[] pf = new PointF[index+1];
      for (int i = 0; i <= index; i++) {
        pf[i] = graph.ToWindow(x[i]);
      }

      // draw trajectory
      if (pf.Length > 1) draw.DrawLines(pen_line, pf);

      // draw point
      draw.FillEllipse(br_point, pf[index].X - rad_point / 2, pf[index].Y - rad_point / 2, rad_point, rad_point);

      // draw vector
      PointF a = graph.ToWindow(new PointF(x[index].X + l[index].X, x[index].Y + l[index].Y));
      draw.DrawLine(pen_vect, pf[index], a);
    }

		public override void DrawToGnuPlot(ref string plot, ref string data,
      ref int data_index, string datafilename, GraphBase graph)
		{

    }

    protected override void UpdateBounds()
		{
      this.bounds = GetIndexBounds(index);
		}

		protected override void UpdateUnitedBounds()
		{
      unitedbounds = ViewBounds.Empty;
      for (int i = 0; i < x.Length; i++)
        unitedbounds.Increase(GetIndexBounds(i));
		}

    private ViewBounds GetIndexBounds(int idx) {
      ViewBounds res = ViewBounds.Empty;
      res.Increase(x[idx]);
      return res;
    }

	}
}
