/*
 * Draws a polygon per step index: each polygon before the current index in light gray, then the
 * current one in black on top. It can append the current polygon to gnuplot plot and data strings.
 * Bounds cover the current polygon, and united bounds cover every polygon, so the graph can fit
 * all steps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Widgets;

namespace Reach
{
	/// <summary>
	/// Draws the polygon of the current index, earlier ones in gray.
	/// </summary>
	public class PolygonHistoryDrawing : IndexDrawingBase
	{
    PointF[][] points;
    Pen pen_line;
    Pen pen_hist;

    public PolygonHistoryDrawing(PointF[][] points)
		{
      this.points = points;
      // Width 0 draws one pixel wide at any zoom.
      this.pen_line = new Pen(Color.Black, 0);
      this.pen_hist = new Pen(Color.LightGray, 0);
      UpdateBounds();
      UpdateUnitedBounds();
		}

		public override void Draw(System.Drawing.Graphics draw, GraphBase graph)
		{
			if (!this.Show || this.bounds.IsEmpty)
				return;
      // Only indices below the current one. The current polygon is drawn afterwards so it lies
      // over the gray ones.
      for (int i = 0; i < index; i++) {
        // An empty polygon is skipped here too, as DrawPolygon throws on it.
        if (points[i].Length == 0)
          continue;
        //points transformation
        PointF[] windowPoints = new PointF[points[i].Length];
        for (int j = 0; j < windowPoints.Length; j++)
          windowPoints[j] = graph.ToWindow(points[i][j]);
        //drawing
        draw.DrawPolygon(pen_hist, windowPoints);
      }
      //points transformation
      PointF[] wPoints = new PointF[points[index].Length];
      for (int j = 0; j < wPoints.Length; j++)
        wPoints[j] = graph.ToWindow(points[index][j]);
      //drawing
      draw.DrawPolygon(pen_line, wPoints);

    }

		public override void DrawToGnuPlot(ref string plot, ref string data,
      ref int data_index, string datafilename, GraphBase graph)
		{
      // An empty polygon, which Draw skips too, exports nothing and claims no data block.
      if (points[index].Length == 0)
        return;
      System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
      // "every :::i::i" selects data block i. Blocks are separated by the blank line written
      // below.
      string dataset = "'" + datafilename + "' every :::" + data_index.ToString(ci) + 
        "::" + data_index.ToString(ci) +" notitle with lines lt 1 lw 1";
      plot = plot + dataset;
      for (int i = 0; i < points[index].Length; i++) {
        data = data + points[index][i].X.ToString(ci) + " " + points[index][i].Y.ToString(ci) + Environment.NewLine;
      }
      // The first vertex is repeated, because "with lines" does not close the outline.
      data = data + points[index][0].X.ToString(ci) + " " + points[index][0].Y.ToString(ci) + Environment.NewLine;
      data = data + Environment.NewLine;
      data_index++;
    }

		protected override void UpdateBounds()
		{
      this.bounds = GetIndexBounds(index);
		}

		protected override void UpdateUnitedBounds()
		{
      unitedbounds = ViewBounds.Empty;
      // United bounds take every step, not just the current one.
      for (int i = 0; i < points.Length; i++)
        unitedbounds.Increase(GetIndexBounds(i));
		}

    private ViewBounds GetIndexBounds(int idx) {
      ViewBounds res = ViewBounds.Empty;
      for (int i = 0; i < points[idx].Length; i++)
        res.Increase(points[idx][i]);
      return res;
    }

    public Pen penLine {
      get { return this.pen_line; }
      // Changing the pen redraws at once.
      set { pen_line = value; Redraw(); }
    }

	}
}
