/*
 * Reads a 2x2 matrix A, a vector B, a control bound mu, a horizon T and step dT, a start point x0,
 * a radius R with a vertex count nv, and an angle, then computes one convex polygon per step. Each
 * polygon is the hull of the previous polygon's vertices moved by the exact one-step map with the
 * control at +mu and at -mu. Extremal trajectories are built from the same map, and every drawing
 * is handed to the plane graph. The trackbar picks the step shown, and Play advances it on a timer
 * until the last step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Widgets;

namespace Reach
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		private Widgets.PlaneGraph wPlane;
		/// <summary>
		/// Selects the step index shown; its Maximum stays 0 until Compute sets it to the step
		/// count.
		/// </summary>
		private System.Windows.Forms.TrackBar wTrack;
		private System.Windows.Forms.Label wLA;
		private System.Windows.Forms.TextBox wA11;
		private System.Windows.Forms.TextBox wA12;
		private System.Windows.Forms.TextBox wA21;
		private System.Windows.Forms.TextBox wA22;
		private System.Windows.Forms.Label wLB;
		private System.Windows.Forms.TextBox wB1;
		private System.Windows.Forms.TextBox wB2;
		private System.Windows.Forms.Label wLMu;
		private System.Windows.Forms.TextBox wMu;
		private System.Windows.Forms.Label wLT;
		private System.Windows.Forms.TextBox wT;
		private System.Windows.Forms.TextBox wDT;
		private System.Windows.Forms.Label wLX0;
		private System.Windows.Forms.TextBox wX0;
		private System.Windows.Forms.TextBox wY0;
		private System.Windows.Forms.Button wCompute;
		private System.Windows.Forms.Button wPlay;
		private System.Windows.Forms.Label wLR;
		private System.Windows.Forms.TextBox wR;
		private System.Windows.Forms.TextBox wNV;
		private System.Windows.Forms.Label wLL;
		private System.Windows.Forms.TextBox wL;
		/// <summary>
		/// Null while not playing; wPlay_Click and Timer_Tick create and clear it.
		/// </summary>
		private System.Windows.Forms.Timer timer;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public MainForm()
		{
			InitializeComponent();

      // Null is the stopped state tested by wPlay_Click, because InitializeComponent does not
      // create this timer.
      timer = null;
		}

		/// <summary>
		/// Uvolní až jsou uvolněny všechny používané prostředky
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

/////////////////////////////////////////////////////////////////////
//  WINDOWS GENERATED PART
/////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.wPlane = new Widgets.PlaneGraph();
      this.wTrack = new System.Windows.Forms.TrackBar();
      this.wLA = new System.Windows.Forms.Label();
      this.wA11 = new System.Windows.Forms.TextBox();
      this.wA12 = new System.Windows.Forms.TextBox();
      this.wA21 = new System.Windows.Forms.TextBox();
      this.wA22 = new System.Windows.Forms.TextBox();
      this.wLB = new System.Windows.Forms.Label();
      this.wB1 = new System.Windows.Forms.TextBox();
      this.wB2 = new System.Windows.Forms.TextBox();
      this.wLMu = new System.Windows.Forms.Label();
      this.wMu = new System.Windows.Forms.TextBox();
      this.wLT = new System.Windows.Forms.Label();
      this.wT = new System.Windows.Forms.TextBox();
      this.wDT = new System.Windows.Forms.TextBox();
      this.wLX0 = new System.Windows.Forms.Label();
      this.wX0 = new System.Windows.Forms.TextBox();
      this.wY0 = new System.Windows.Forms.TextBox();
      this.wCompute = new System.Windows.Forms.Button();
      this.wPlay = new System.Windows.Forms.Button();
      this.wLR = new System.Windows.Forms.Label();
      this.wR = new System.Windows.Forms.TextBox();
      this.wNV = new System.Windows.Forms.TextBox();
      this.wLL = new System.Windows.Forms.Label();
      this.wL = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.wTrack)).BeginInit();
      this.SuspendLayout();
      // 
      // wPlane
      // 
      this.wPlane.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      this.wPlane.Equiscale = true;
      this.wPlane.Location = new System.Drawing.Point(8, 8);
      this.wPlane.MaximumBounds = true;
      this.wPlane.Name = "wPlane";
      this.wPlane.ShowSize = true;
      this.wPlane.ShowZeroAxis = true;
      this.wPlane.Size = new System.Drawing.Size(520, 520);
      this.wPlane.TabIndex = 0;
      // 
      // wTrack
      // 
      this.wTrack.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.wTrack.Location = new System.Drawing.Point(8, 528);
      this.wTrack.Maximum = 0;
      this.wTrack.Name = "wTrack";
      this.wTrack.Size = new System.Drawing.Size(656, 53);
      this.wTrack.TabIndex = 1;
      this.wTrack.ValueChanged += new System.EventHandler(this.wTrack_ValueChanged);
      // 
      // wLA
      // 
      this.wLA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wLA.Location = new System.Drawing.Point(536, 20);
      this.wLA.Name = "wLA";
      this.wLA.Size = new System.Drawing.Size(32, 23);
      this.wLA.TabIndex = 2;
      this.wLA.Text = "A =";
      // 
      // wA11
      // 
      this.wA11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wA11.Location = new System.Drawing.Point(584, 8);
      this.wA11.Name = "wA11";
      this.wA11.Size = new System.Drawing.Size(40, 22);
      this.wA11.TabIndex = 3;
      this.wA11.Text = "0";
      // 
      // wA12
      // 
      this.wA12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wA12.Location = new System.Drawing.Point(624, 8);
      this.wA12.Name = "wA12";
      this.wA12.Size = new System.Drawing.Size(40, 22);
      this.wA12.TabIndex = 4;
      this.wA12.Text = "1";
      // 
      // wA21
      // 
      this.wA21.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wA21.Location = new System.Drawing.Point(584, 32);
      this.wA21.Name = "wA21";
      this.wA21.Size = new System.Drawing.Size(40, 22);
      this.wA21.TabIndex = 5;
      this.wA21.Text = "0";
      // 
      // wA22
      // 
      this.wA22.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wA22.Location = new System.Drawing.Point(624, 32);
      this.wA22.Name = "wA22";
      this.wA22.Size = new System.Drawing.Size(40, 22);
      this.wA22.TabIndex = 6;
      this.wA22.Text = "0";
      // 
      // wLB
      // 
      this.wLB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wLB.Location = new System.Drawing.Point(536, 76);
      this.wLB.Name = "wLB";
      this.wLB.Size = new System.Drawing.Size(32, 23);
      this.wLB.TabIndex = 7;
      this.wLB.Text = "B =";
      // 
      // wB1
      // 
      this.wB1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wB1.Location = new System.Drawing.Point(584, 64);
      this.wB1.Name = "wB1";
      this.wB1.Size = new System.Drawing.Size(40, 22);
      this.wB1.TabIndex = 8;
      this.wB1.Text = "0";
      // 
      // wB2
      // 
      this.wB2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wB2.Location = new System.Drawing.Point(584, 88);
      this.wB2.Name = "wB2";
      this.wB2.Size = new System.Drawing.Size(40, 22);
      this.wB2.TabIndex = 9;
      this.wB2.Text = "1";
      // 
      // wLMu
      // 
      this.wLMu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wLMu.Location = new System.Drawing.Point(536, 122);
      this.wLMu.Name = "wLMu";
      this.wLMu.Size = new System.Drawing.Size(40, 23);
      this.wLMu.TabIndex = 10;
      this.wLMu.Text = "|u| <=";
      // 
      // wMu
      // 
      this.wMu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wMu.Location = new System.Drawing.Point(584, 120);
      this.wMu.Name = "wMu";
      this.wMu.Size = new System.Drawing.Size(40, 22);
      this.wMu.TabIndex = 11;
      this.wMu.Text = "1";
      // 
      // wLT
      // 
      this.wLT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wLT.Location = new System.Drawing.Point(536, 154);
      this.wLT.Name = "wLT";
      this.wLT.Size = new System.Drawing.Size(40, 23);
      this.wLT.TabIndex = 12;
      this.wLT.Text = "T / dT";
      // 
      // wT
      // 
      this.wT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wT.Location = new System.Drawing.Point(584, 152);
      this.wT.Name = "wT";
      this.wT.Size = new System.Drawing.Size(40, 22);
      this.wT.TabIndex = 13;
      this.wT.Text = "5";
      // 
      // wDT
      // 
      this.wDT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wDT.Location = new System.Drawing.Point(624, 152);
      this.wDT.Name = "wDT";
      this.wDT.Size = new System.Drawing.Size(40, 22);
      this.wDT.TabIndex = 14;
      this.wDT.Text = "0.1";
      // 
      // wLX0
      // 
      this.wLX0.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wLX0.Location = new System.Drawing.Point(536, 186);
      this.wLX0.Name = "wLX0";
      this.wLX0.Size = new System.Drawing.Size(40, 23);
      this.wLX0.TabIndex = 15;
      this.wLX0.Text = "x0 =";
      // 
      // wX0
      // 
      this.wX0.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wX0.Location = new System.Drawing.Point(584, 184);
      this.wX0.Name = "wX0";
      this.wX0.Size = new System.Drawing.Size(40, 22);
      this.wX0.TabIndex = 16;
      this.wX0.Text = "0";
      // 
      // wY0
      // 
      this.wY0.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wY0.Location = new System.Drawing.Point(624, 184);
      this.wY0.Name = "wY0";
      this.wY0.Size = new System.Drawing.Size(40, 22);
      this.wY0.TabIndex = 17;
      this.wY0.Text = "0";
      // 
      // wCompute
      // 
      this.wCompute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wCompute.Location = new System.Drawing.Point(560, 280);
      this.wCompute.Name = "wCompute";
      this.wCompute.Size = new System.Drawing.Size(80, 23);
      this.wCompute.TabIndex = 18;
      this.wCompute.Text = "Compute...";
      this.wCompute.Click += new System.EventHandler(this.wCompute_Click);
      // 
      // wPlay
      // 
      this.wPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.wPlay.Location = new System.Drawing.Point(536, 496);
      this.wPlay.Name = "wPlay";
      this.wPlay.Size = new System.Drawing.Size(128, 23);
      this.wPlay.TabIndex = 19;
      this.wPlay.Text = "Play";
      this.wPlay.Click += new System.EventHandler(this.wPlay_Click);
      // 
      // wLR
      // 
      this.wLR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wLR.Location = new System.Drawing.Point(536, 218);
      this.wLR.Name = "wLR";
      this.wLR.Size = new System.Drawing.Size(40, 23);
      this.wLR.TabIndex = 20;
      this.wLR.Text = "R / nv";
      // 
      // wR
      // 
      this.wR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wR.Location = new System.Drawing.Point(584, 216);
      this.wR.Name = "wR";
      this.wR.Size = new System.Drawing.Size(40, 22);
      this.wR.TabIndex = 21;
      this.wR.Text = "0";
      // 
      // wNV
      // 
      this.wNV.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wNV.Location = new System.Drawing.Point(624, 216);
      this.wNV.Name = "wNV";
      this.wNV.Size = new System.Drawing.Size(40, 22);
      this.wNV.TabIndex = 22;
      this.wNV.Text = "0";
      // 
      // wLL
      // 
      this.wLL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wLL.Location = new System.Drawing.Point(536, 248);
      this.wLL.Name = "wLL";
      this.wLL.Size = new System.Drawing.Size(40, 23);
      this.wLL.TabIndex = 23;
      this.wLL.Text = "l(deg)";
      // 
      // wL
      // 
      this.wL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.wL.Location = new System.Drawing.Point(584, 248);
      this.wL.Name = "wL";
      this.wL.Size = new System.Drawing.Size(40, 22);
      this.wL.TabIndex = 0;
      this.wL.Text = "-1";
      // 
      // MainForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
      this.ClientSize = new System.Drawing.Size(672, 576);
      this.Controls.Add(this.wL);
      this.Controls.Add(this.wLL);
      this.Controls.Add(this.wNV);
      this.Controls.Add(this.wR);
      this.Controls.Add(this.wLR);
      this.Controls.Add(this.wPlay);
      this.Controls.Add(this.wCompute);
      this.Controls.Add(this.wY0);
      this.Controls.Add(this.wX0);
      this.Controls.Add(this.wLX0);
      this.Controls.Add(this.wDT);
      this.Controls.Add(this.wT);
      this.Controls.Add(this.wLT);
      this.Controls.Add(this.wMu);
      this.Controls.Add(this.wLMu);
      this.Controls.Add(this.wB2);
      this.Controls.Add(this.wB1);
      this.Controls.Add(this.wLB);
      this.Controls.Add(this.wA22);
      this.Controls.Add(this.wA21);
      this.Controls.Add(this.wA12);
      this.Controls.Add(this.wA11);
      this.Controls.Add(this.wLA);
      this.Controls.Add(this.wTrack);
      this.Controls.Add(this.wPlane);
      this.Name = "MainForm";
      this.Text = "Reach sets computation";
      ((System.ComponentModel.ISupportInitialize)(this.wTrack)).EndInit();
      this.ResumeLayout(false);

		}


		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new MainForm());
		}
/////////////////////////////////////////////////////////////////////
//  END WINDOWS GENERATED PART
/////////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////////////////////////
    //  index manipulation
    /////////////////////////////////////////////////////////////////////
    void wTrack_ValueChanged(object sender, System.EventArgs e) {
      // The trackbar position is the step index used by every drawing on the plane.
      wPlane.SetIndex(wTrack.Value);
    }

    /// <summary>
    /// Inverts a 2x2 matrix as adjugate over determinant, so {{1,0.1},{0,1}} (det 1) gives
    /// {{1,-0.1},{0,1}}.
    /// </summary>
    double[,] Inverse(double[,] cm) {
      double det = cm[0,0]*cm[1,1]-cm[0,1]*cm[1,0];
      return new double[,] {{ cm[1,1]/det, -cm[0,1]/det }, {-cm[1,0]/det, cm[0,0]/det}};
    }

    /////////////////////////////////////////////////////////////////////
    //  computation
    /////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Computes the reach sets of x' = Ax + Bu, |u| <= mu from the fields, with the extremal
    /// trajectories, and shows them from step 0. A field that is not a number is named in a
    /// message, and nothing changes.
    /// </summary>
    private void wCompute_Click(object sender, System.EventArgs e) {
      // The order fixes the indices of v: 0-3 are A by rows, 4-5 B, 6 mu, 7 T, 8 dT, 9-10 x0, 11
      // R, 12 nv and 13 the angle in degrees. Invariant culture means the decimal separator is a
      // dot.
      TextBox[] fields = {wA11, wA12, wA21, wA22, wB1, wB2, wMu, wT, wDT, wX0, wY0, wR, wNV, wL};
      double[] v = new double[fields.Length];
      for (int i = 0; i < fields.Length; i++)
        if (!double.TryParse(fields[i].Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) {
          // The name loses its first character, so wMu reports "Mu is not a number."
          MessageBox.Show(fields[i].Name.Substring(1) + " is not a number.", "Compute");
          return;
        }
      double[,] a = {{v[0], v[1]}, {v[2], v[3]}};
      double mu = v[6], dt = v[8], r = v[11];
      // The step count rounds T/dT, so the defaults 5 and 0.1 give 50. nv is truncated toward
      // zero.
      int n = (int)Math.Round(v[7] / dt), nv = (int)v[12];

      // The exact step for a control held constant for dT: phi = e^(A dT) = sum (A dT)^m / m!,
      // gamma = (sum A^m dT^(m+1) / (m+1)!) B; term is (A dT)^m / m!.
      double[,] phi = new double[2,2], g = new double[2,2], term = {{1, 0}, {0, 1}};
      // Twenty terms. With the defaults A = {{0,1},{0,0}}, dT = 0.1 and B = (0,1), A squared is
      // zero, so phi = {{1,0.1},{0,1}}, g = {{0.1,0.005},{0,0.1}} and gamma = (0.005, 0.1).
      for (int m = 0; m < 20; m++) {
        double[,] next = new double[2,2];
        for (int i = 0; i < 2; i++)
          for (int j = 0; j < 2; j++) {
            phi[i,j] += term[i,j];
            g[i,j] += term[i,j] * dt / (m + 1);
            for (int k = 0; k < 2; k++)
              next[i,j] += term[i,k] * a[k,j] * dt / (m + 1);
          }
        term = next;
      }
      // gamma is g times B.
      double[] gamma = {g[0,0] * v[4] + g[0,1] * v[5], g[1,0] * v[4] + g[1,1] * v[5]};

      // The start set: the point x0, or the polygon of nv points at distance R around it. A single
      // point is given twice, as DrawPolygon needs two points.
      PointF x0 = new PointF((float)v[9], (float)v[10]);
      PointF[][] points = new PointF[n + 1][];
      points[0] = new PointF[] {x0, x0};
      // With nv of zero or less, the start set stays the doubled point x0. Otherwise the vertices
      // go counterclockwise from angle 0.
      if (nv > 0) {
        points[0] = new PointF[nv];
        for (int j = 0; j < nv; j++)
          points[0][j] = new PointF(x0.X + (float)(r * Math.Cos(2 * Math.PI * j / nv)),
            x0.Y + (float)(r * Math.Sin(2 * Math.PI * j / nv)));
      }
      // A single vertex, at x0 + (R, 0), is doubled like the point case.
      if (nv == 1)
        points[0] = new PointF[] {points[0][0], points[0][0]};
      // Each step maps every vertex with u = mu and u = -mu and keeps the convex hull.
      for (int k = 0; k < n; k++) {
        // phi P + gamma[-mu, mu] is the hull of the vertex images at the two extreme controls, so
        // each vertex gives two candidates.
        PointF[] next = new PointF[2 * points[k].Length];
        for (int j = 0; j < points[k].Length; j++) {
          next[2 * j] = Step(phi, gamma, points[k][j], mu);
          next[2 * j + 1] = Step(phi, gamma, points[k][j], -mu);
        }
        // The hull drops interior candidates, so the vertex count does not double on every step.
        points[k + 1] = ConvexHull(next);
      }

      List<IndexDrawingBase> drawings = new List<IndexDrawingBase>();
      drawings.Add(new PolygonHistoryDrawing(points));
      if (nv > 0) {
        PointF[][] paths = new PointF[nv][];
        for (int j = 0; j < nv; j++)
          paths[j] = Extremal(phi, gamma, mu, points[0], 2 * Math.PI * j / nv, new PointF[n + 1]);
        drawings.Add(new PolyVectorDrawing(paths));
      }
      PointF[] l = new PointF[n + 1];
      // The angle is converted from degrees. l receives the unit normals drawn as the red vector.
      drawings.Add(new TrajectoryVectorDrawing(Extremal(phi, gamma, mu, points[0], v[13] * Math.PI / 180, l), l));
      wPlane.SetDrawings(drawings.ToArray());
      // Value is reset before Maximum is set, so it lies inside the new range 0..n.
      wTrack.Value = 0;
      wTrack.Maximum = n;
    }

    /// <summary>
    /// One step of the system with the control u held: phi p + gamma u.
    /// </summary>
    PointF Step(double[,] phi, double[] gamma, PointF p, double u) {
      return new PointF((float)(phi[0,0] * p.X + phi[0,1] * p.Y + gamma[0] * u),
        (float)(phi[1,0] * p.X + phi[1,1] * p.Y + gamma[1] * u));
    }

    /// <summary>
    /// The extremal trajectory of the discrete maximum principle for the start direction theta:
    /// psi(k+1) = transpose(Inverse(phi)) psi(k), u(k) = mu sign(gamma . psi(k+1)), from the vertex
    /// of start farthest along psi(0). It has l.Length points, and l gets psi(k) scaled to length 1,
    /// an outer normal of the reach set at x(k).
    /// </summary>
    PointF[] Extremal(double[,] phi, double[] gamma, double mu, PointF[] start, double theta, PointF[] l) {
      double[,] inv = Inverse(phi);
      double p1 = Math.Cos(theta), p2 = Math.Sin(theta);
      PointF[] x = new PointF[l.Length];
      // Starts at the start vertex farthest along psi(0). The strict comparison keeps the earlier
      // vertex on a tie.
      x[0] = start[0];
      foreach (PointF p in start)
        if (p.X * p1 + p.Y * p2 > x[0].X * p1 + x[0].Y * p2)
          x[0] = p;
      for (int k = 0; ; k++) {
        // Rescaling to length 1 keeps repeated inverse steps from growing or shrinking psi, and it
        // leaves the sign that picks u unchanged.
        double len = Math.Sqrt(p1 * p1 + p2 * p2);
        p1 /= len;
        p2 /= len;
        l[k] = new PointF((float)p1, (float)p2);
        // Exits after storing the last normal, so x and l are both filled from 0 to n.
        if (k == x.Length - 1)
          return x;
        // Using inv[1,0] in the first component applies the transpose of inv.
        double q1 = inv[0,0] * p1 + inv[1,0] * p2;
        p2 = inv[0,1] * p1 + inv[1,1] * p2;
        p1 = q1;
        // Math.Sign returns 0 when gamma is orthogonal to psi, and then the control is 0.
        x[k + 1] = Step(phi, gamma, x[k], mu * Math.Sign(gamma[0] * p1 + gamma[1] * p2));
      }
    }

    /// <summary>
    /// The convex hull of the points (monotone chain), its vertices in order around it. Points
    /// that all coincide give that point twice, points on one line the two ends.
    /// </summary>
    static PointF[] ConvexHull(PointF[] p) {
      // Sorts the caller's array in place, by x and then by y.
      Array.Sort(p, (a, b) => a.X != b.X ? a.X.CompareTo(b.X) : a.Y.CompareTo(b.Y));
      PointF[] h = new PointF[2 * p.Length];
      int k = 0;
      // the lower chain from left to right, then the upper one back
      for (int i = 0; i < p.Length; i++) {
        while (k >= 2 && Cross(h[k - 2], h[k - 1], p[i]) <= 0) k--;
        h[k++] = p[i];
      }
      // t = k + 1 keeps the upper chain from popping points of the lower chain. For the square
      // (0,0),(1,0),(0,1),(1,1) the result is (0,0),(1,0),(1,1),(0,1).
      for (int i = p.Length - 2, t = k + 1; i >= 0; i--) {
        while (k >= t && Cross(h[k - 2], h[k - 1], p[i]) <= 0) k--;
        h[k++] = p[i];
      }
      // The last point added repeats the first, so it is dropped.
      Array.Resize(ref h, k - 1);
      return h;
    }

    /// <summary>
    /// Positive when o, a, b turn counterclockwise.
    /// </summary>
    static double Cross(PointF o, PointF a, PointF b) {
      // Computed in double, so float rounding of the coordinates does not flip the sign of small
      // turns.
      return ((double)a.X - o.X) * ((double)b.Y - o.Y) - ((double)a.Y - o.Y) * ((double)b.X - o.X);
    }

    private void wPlay_Click(object sender, System.EventArgs e) {
      if (timer == null) {
        //start automatic changing
        timer = new Timer();
        // 100 ms per step, so the default 50 steps play in about 5 seconds.
        timer.Interval = 100;
        timer.Tick += new EventHandler(Timer_Tick);
        this.wPlay.Text = "Stop";
        timer.Start();
      }
      else {
        //stop automatic changing
        timer.Stop();
        timer = null;
        this.wPlay.Text = "Play";
      }
    }

    private void Timer_Tick(object sender, System.EventArgs e) {
      // Raising Value fires ValueChanged, which moves the plane to the next step.
      if (wTrack.Value < wTrack.Maximum)
        wTrack.Value += 1;
      else {
        //stop automatic changing
        timer.Stop();
        timer = null;
        this.wPlay.Text = "Play";
      }
    }

	}
}
