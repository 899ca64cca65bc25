/*
 * Drives MainForm through reflection, as a user would. It writes its text boxes, calls its private
 * click and tick handlers, and moves its slider, then reads back the reach set that the first
 * drawing on the plane exports for gnuplot. xUnit builds a new instance for each test, so every
 * test starts from a new form.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Widgets;
using Xunit;

namespace Reach.Tests {
	/// <summary>
	/// Drives MainForm as the user does: its fields, Compute..., the slider and Play.
	/// </summary>
	public class MainFormTests {
		const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
		MainForm form = new MainForm();

		/// <summary>
		/// If the field name is wrong, GetField returns null and GetValue throws.
		/// </summary>
		T Get<T>(object o, string name) {
			return (T)o.GetType().GetField(name, hidden).GetValue(o);
		}

		void Call(string handler) {
			// Handlers get a null sender, so they must not depend on it.
			typeof(MainForm).GetMethod(handler, hidden).Invoke(form, new object[] {null, EventArgs.Empty});
		}

		/// <summary>
		/// Sets the named fields (wR "1" ...) and presses Compute....
		/// </summary>
		void Compute(params string[] fields) {
			// The arguments come in name and value pairs; an odd count throws at fields[i + 1].
			for(int i = 0; i < fields.Length; i += 2) Get<TextBox>(form, fields[i]).Text = fields[i + 1];
			Call("wCompute_Click");
		}

		TrackBar Track { get { return Get<TrackBar>(form, "wTrack"); } }

		IndexDrawingBase[] Drawings { get { return Get<IndexDrawingBase[]>(Get<PlaneGraph>(form, "wPlane"), "drawings"); } }

		/// <summary>
		/// The current reach set's vertices, read from its gnuplot export (the first one repeated last).
		/// </summary>
		PointF[] ReachSet() {
			string plot = "", data = "";
			int data_index = 0;
			// A null graph is passed because only the data text is read. RemoveEmptyEntries drops
			// the blank line that ends the block.
			Drawings[0].DrawToGnuPlot(ref plot, ref data, ref data_index, "reach.dat", null);
			return data.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries).Select(line => {
				string[] xy = line.Split(' ');
				return new PointF(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
			}).ToArray();
		}

		/// <summary>
		/// Assumes the set is symmetric about the origin, so each extreme is checked in both
		/// directions to three decimals.
		/// </summary>
		void AssertExtremes(float x1, float x2) {
			PointF[] p = ReachSet();
			Assert.Equal(x1, p.Max(q => q.X), 3);
			Assert.Equal(-x1, p.Min(q => q.X), 3);
			Assert.Equal(x2, p.Max(q => q.Y), 3);
			Assert.Equal(-x2, p.Min(q => q.Y), 3);
		}

		[Fact]
		public void ComputeWithTheDefaultsReachesHalfTSquaredAndTAndTheSliderShowsEachStep() {
			Compute();
			Assert.Equal(50, Track.Maximum);
			Track.Value = 50;
			// Step 50 gives 12.5 = 5²/2 and 5, so t = 5 and a step is 0.1. Step 10 is t = 1,
			// giving 0.5 and 1.
			AssertExtremes(12.5f, 5);
			Track.Value = 10;
			AssertExtremes(0.5f, 1);
		}

		[Fact]
		public void PlayRunsToTheLastStepAndStops() {
			Compute();
			Call("wPlay_Click");
			Assert.Equal("Stop", Get<Button>(form, "wPlay").Text);
			// 51 ticks cover the 50 steps from the start plus one more.
			for(int tick = 0; tick <= 50; tick++) Call("Timer_Tick");
			Assert.Equal(50, Track.Value);
			Assert.Equal("Play", Get<Button>(form, "wPlay").Text);
		}

		[Fact]
		public void GnuPlotExportWritesOneClosedBlock() {
			Compute();
			Track.Value = 1;
			string plot = "plot ", data = "";
			int data_index = 3;
			Drawings[0].DrawToGnuPlot(ref plot, ref data, ref data_index, "reach.dat", null);
			// The block index 3 passed in names the data block, and the index then moves on to 4.
			Assert.Equal("plot 'reach.dat' every :::3::3 notitle with lines lt 1 lw 1", plot);
			string n = Environment.NewLine;
			// At t = 0.1 the set is the segment ±(0.005, 0.1), closed by repeating its first
			// vertex.
			Assert.Equal("-0.005 -0.1" + n + "0.005 0.1" + n + "-0.005 -0.1" + n + n, data);
			Assert.Equal(4, data_index);
			// An empty polygon, which Draw skips, exports nothing, claims no block and is not drawn in gray.
			PolygonHistoryDrawing empty = new PolygonHistoryDrawing(new[] {new PointF[0], new[] {PointF.Empty, new PointF(1, 1)}});
			empty.DrawToGnuPlot(ref plot, ref data, ref data_index, "reach.dat", null);
			Assert.Equal(4, data_index);
			PlaneGraph plane = new PlaneGraph();
			plane.SetDrawings(empty);
			plane.SetIndex(1);
			empty.Draw(Graphics.FromImage(new Bitmap(10, 10)), plane);
		}

		[Fact]
		public void StartPolygonOfRAndNvGrowsWithTheSet() {
			Compute("wR", "1", "wNV", "4");
			Assert.Equal(3, Drawings.Length);
			PointF[] p = ReachSet();
			Assert.Equal(5, p.Length);
			// Four vertices at radius 1 lie on the axes, with the first repeated last.
			Assert.Equal(new[] {1f, 0, -1, 0, 1}, p.Select(q => (float)Math.Round(q.X, 5)));
			Assert.Equal(new[] {0f, 1, 0, -1, 0}, p.Select(q => (float)Math.Round(q.Y, 5)));
			Track.Value = 50;
			// 17.5 exceeds the 12.5 reached from a point start.
			Assert.Equal(17.5f, ReachSet().Max(q => q.X), 3);
			// One vertex is a start set that can be painted.
			Compute("wNV", "1");
			Drawings[0].Draw(Graphics.FromImage(new Bitmap(10, 10)), Get<PlaneGraph>(form, "wPlane"));
		}

		[Fact]
		public void TheTrajectoryStaysOnTheBoundaryWithItsOuterNormal() {
			Compute("wL", "30", "wA21", "-1");
			IndexDrawingBase trajectory = Drawings[Drawings.Length - 1];
			PointF[] x = Get<PointF[]>(trajectory, "x"), l = Get<PointF[]>(trajectory, "l");
			for(int k = 0; k <= 50; k++) {
				Track.Value = k;
				// This is the support value of the set in direction l[k], and the trajectory point
				// must attain it.
				double support = ReachSet().Max(p => p.X * l[k].X + p.Y * l[k].Y);
				Assert.Equal(support, x[k].X * l[k].X + x[k].Y * l[k].Y, 3);
			}
		}
	}
}
