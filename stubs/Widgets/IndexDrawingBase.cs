// Stands in for the Widgets plotting library that Reach was written against: only what Reach uses.
using System.Drawing;

namespace Widgets {
	/// <summary>
	/// A drawing with one picture a step: index is the current step, bounds its bounding box and
	/// unitedbounds that of all steps.
	/// </summary>
	public abstract class IndexDrawingBase {
		protected internal int index;
		protected internal ViewBounds bounds, unitedbounds;
		/// <summary>
		/// The graph that shows this drawing, null while none does.
		/// </summary>
		internal GraphBase graph;

		public bool Show { get; set; } = true;

		public abstract void Draw(Graphics draw, GraphBase graph);

		public abstract void DrawToGnuPlot(ref string plot, ref string data, ref int data_index, string datafilename, GraphBase graph);

		protected internal abstract void UpdateBounds();

		protected abstract void UpdateUnitedBounds();

		/// <summary>
		/// Repaints the graph that shows this drawing.
		/// </summary>
		protected void Redraw() {
			if(graph != null) graph.Invalidate();
		}
	}
}
