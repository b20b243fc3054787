/*
 * Draws a fitted curve, its data points and any EC50 points on a panel filled by a nested
 * GraphControl. CalculateXYArrays copies the data into the control's public fields and picks the x
 * range from the points. It samples the fit along that range, adds one curve per coefficient set
 * for a dose-response, and sets the y range to cover everything with a margin. It then calls
 * SetRange and Invalidate. OnPaint maps values to pixels through PX and PY using the range stored
 * by SetRange, so LogX must already be set when SetRange runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Modulus96.Instrument;

namespace Modulus
{
    /// <summary>
    /// The Graph view of the results tab: the fitted curve over the standards' points, with the
    /// EC50 points of a dose-response. The Excel report renders CFGraph to a picture.
    /// </summary>
    public class CFGraphPanel : Panel
    {
        /// <summary>
        /// Initial panel size in pixels; the graph is docked to fill the panel, so it follows any
        /// later resize.
        /// </summary>
        private const int graphWidth = 640;
        private const int graphHeight = 313;

        private GraphControl graph;

        public CFGraphPanel()
        {
            Size = new Size(graphWidth, graphHeight);
            BackColor = Color.Silver;
            graph = new GraphControl();
            graph.Size = Size;
            graph.Dock = DockStyle.Fill;
            Controls.Add(graph);
        }

        /// <summary>
        /// The graph itself.
        /// </summary>
        public Control CFGraph
        {
            get { return graph; }
        }

        /// <summary>
        /// Draws analysis over the points (xs, ys), concentrations in units, and shows the panel.
        /// </summary>
        public void CalculateXYArrays(CurveFitAnalysis analysis, double[] xs, double[] ys, string units)
        {
            CalculateXYArrays(new double[0], new double[0], analysis, xs, ys, units);
        }

        /// <summary>
        /// As above, with the EC50 points of a dose-response marked. Throws "Input data is not
        /// correct for curve fitting." when there is no fitted curve to draw.
        /// </summary>
        public void CalculateXYArrays(double[] ec50X, double[] ec50Y, CurveFitAnalysis analysis, double[] xs, double[] ys, string units)
        {
            // The check runs before any graph field is assigned, so a rejected call leaves the
            // previous drawing untouched.
            if (analysis == null || analysis.CurveFit == "")
                throw new InvalidOperationException(CurveFitAnalysis.InputNotCorrect);

            graph.Analysis = analysis;
            graph.Units = units;
            graph.SymbolX = xs;
            graph.SymbolY = ys;
            graph.EC50X = ec50X;
            graph.EC50Y = ec50Y;
            // The logistic and log-log fits read on a logarithmic concentration axis.
            graph.LogX = (analysis.CurveFit == "2 Parameters" || analysis.CurveFit == "4 Parameters" || analysis.CurveFit == "Dose-Response") && analysis.MaxX > 0;

            // The inverted start values leave minX above maxX when no x is usable, which selects
            // the fallback below. On a log axis, non-positive x has no logarithm and is skipped:
            // xs {0, 1, 10, 100} gives a range of 1 to 100.
            double minX = double.MaxValue, maxX = double.MinValue;
            foreach (double x in Concat(xs, ec50X))
            {
                if (graph.LogX && x <= 0)
                    continue;
                minX = Math.Min(minX, x);
                maxX = Math.Max(maxX, x);
            }
            if (minX > maxX)
            {
                minX = analysis.MinX;
                maxX = analysis.MaxX;
            }
            // Equal ends would make the divisor in PX zero, so the range is widened by one unit.
            if (minX == maxX)
                maxX = minX + 1;

            // The curve, sampled evenly along the drawn axis.
            const int samples = 200;
            List<double> cx = new List<double>(), cy = new List<double>();
            // Takes 201 samples, i from 0 to 200, evenly spaced in log10 on a log axis: for 1 to
            // 100, i = 100 gives 10^(0 + 2 × 0.5) = 10. NaN or infinite values are dropped, so
            // CurveX can hold fewer than 201 points.
            for (int i = 0; i <= samples; i++)
            {
                double x = graph.LogX ? Math.Pow(10, Math.Log10(minX) + (Math.Log10(maxX) - Math.Log10(minX)) * i / samples)
                                      : minX + (maxX - minX) * i / samples;
                double y = analysis.Evaluate(x);
                if (!double.IsNaN(y) && !double.IsInfinity(y))
                {
                    cx.Add(x);
                    cy.Add(y);
                }
            }
            graph.CurveX = cx.ToArray();
            graph.CurveY = cy.ToArray();

            // A dose-response draws the curve of every sample group, one per EC50 point.
            List<double[]> groupCurves = new List<double[]>();
            // Group curves are built only when the number of coefficient sets equals the number of
            // EC50 points. Each is evaluated at the same CurveX values, so OnPaint can pair its
            // entries with CurveX by index.
            if (analysis.CurveFit == "Dose-Response" && Instrument.DoseResponseCoeff.Count == ec50X.Length)
            {
                foreach (System.Collections.ArrayList coeff in Instrument.DoseResponseCoeff)
                {
                    double[] gy = new double[graph.CurveX.Length];
                    for (int i = 0; i < gy.Length; i++)
                        gy[i] = CurveFitAnalysis.LogisticValue(coeff, graph.CurveX[i]);
                    groupCurves.Add(gy);
                }
            }
            graph.GroupCurves = groupCurves;

            // The y range covers the points, the EC50 values and the main curve, but not the group
            // curves; those are cut by the clip in OnPaint. With no values it falls back to 0 to
            // 1.
            double minY = double.MaxValue, maxY = double.MinValue;
            foreach (double y in Concat(Concat(ys, ec50Y), graph.CurveY))
            {
                minY = Math.Min(minY, y);
                maxY = Math.Max(maxY, y);
            }
            if (minY > maxY)
            {
                minY = 0;
                maxY = 1;
            }
            if (minY == maxY)
                maxY = minY + 1;
            // Adds a 5% pad at each end: a range of 0 to 2 becomes -0.1 to 2.1.
            double margin = (maxY - minY) * 0.05;
            // SetRange takes log10 of the x ends when LogX is true, so it must come after LogX is
            // assigned above.
            graph.SetRange(minX, maxX, minY - margin, maxY + margin);

            graph.Invalidate();
            Show();
        }

        /// <summary>
        /// Lazy concatenation: neither sequence is copied.
        /// </summary>
        private static IEnumerable<double> Concat(IEnumerable<double> a, IEnumerable<double> b)
        {
            foreach (double v in a)
                yield return v;
            foreach (double v in b)
                yield return v;
        }

        /// <summary>
        /// Axes with ticks, the curve, the points as squares and the EC50 points as diamonds.
        /// </summary>
        private class GraphControl : Control
        {
            /// <summary>
            /// Pixel margins around the plot area, which leave room for tick labels and titles.
            /// </summary>
            private const int left = 70, right = 20, top = 28, bottom = 42;

            public CurveFitAnalysis Analysis;
            public string Units = "";
            public double[] SymbolX = new double[0], SymbolY = new double[0];
            public double[] EC50X = new double[0], EC50Y = new double[0];
            public double[] CurveX = new double[0], CurveY = new double[0];
            public List<double[]> GroupCurves = new List<double[]>();
            public bool LogX;
            /// <summary>
            /// The x ends are held in log10 units when LogX is true, as SetRange stores them.
            /// </summary>
            private double minX, maxX, minY, maxY;

            private Font font = new Font("Tahoma", 8, FontStyle.Regular);
            private Font titleFont = new Font("Tahoma", 10, FontStyle.Bold);

            public GraphControl()
            {
                BackColor = Color.White;
                // Double buffering with all painting in OnPaint avoids flicker on each Invalidate.
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
            }

            public void SetRange(double minX, double maxX, double minY, double maxY)
            {
                this.minX = LogX ? Math.Log10(minX) : minX;
                this.maxX = LogX ? Math.Log10(maxX) : maxX;
                this.minY = minY;
                this.maxY = maxY;
            }

            /// <summary>
            /// Linear map from range to pixels; on a log axis a non-positive x lands on the left
            /// edge. With Width 640 the plot spans 550 pixels, so the middle of the range maps to
            /// 70 + 275 = 345.
            /// </summary>
            private float PX(double x)
            {
                double v = LogX ? (x > 0 ? Math.Log10(x) : minX) : x;
                return (float)(left + (v - minX) / (maxX - minX) * (Width - left - right));
            }

            private float PY(double y)
            {
                // Screen y grows downward, so minY maps to the bottom edge of the plot and maxY to
                // the top.
                return (float)(Height - bottom - (y - minY) / (maxY - minY) * (Height - top - bottom));
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                g.Clear(BackColor);
                // Before the first SetRange all range fields are zero, so this test skips drawing
                // until a valid range exists.
                if (Analysis == null || maxX <= minX)
                    return;

                Brush black = Brushes.Black;
                Pen axis = Pens.Black;
                int plotRight = Width - right, plotBottom = Height - bottom;
                g.DrawLine(axis, left, top, left, plotBottom);
                g.DrawLine(axis, left, plotBottom, plotRight, plotBottom);

                // Five ticks on each axis.
                for (int i = 0; i <= 4; i++)
                {
                    double vx = minX + (maxX - minX) * i / 4;
                    float px = left + (plotRight - left) * i / 4f;
                    g.DrawLine(axis, px, plotBottom, px, plotBottom + 4);
                    // On a log axis, tick positions are even in log10 and are shown converted back
                    // to concentrations.
                    string tx = Label(LogX ? Math.Pow(10, vx) : vx);
                    SizeF sx = g.MeasureString(tx, font);
                    g.DrawString(tx, font, black, px - sx.Width / 2, plotBottom + 5);

                    double vy = minY + (maxY - minY) * i / 4;
                    float py = PY(vy);
                    g.DrawLine(axis, left - 4, py, left, py);
                    string ty = Label(vy);
                    SizeF sy = g.MeasureString(ty, font);
                    g.DrawString(ty, font, black, left - 6 - sy.Width, py - sy.Height / 2);
                }

                string xTitle = "Concentration" + (string.IsNullOrEmpty(Units) ? "" : " (" + Units + ")") + (LogX ? ", log scale" : "");
                SizeF st = g.MeasureString(xTitle, font);
                g.DrawString(xTitle, font, black, (left + plotRight - st.Width) / 2, plotBottom + 22);
                g.DrawString("Signal", font, black, 2, 4);

                string title = Analysis.CurveFit + "    R2 = " + Analysis.R2.ToString("0.0000");
                SizeF sz = g.MeasureString(title, titleFont);
                g.DrawString(title, titleFont, black, (left + plotRight - sz.Width) / 2, 4);

                // Clips drawing to the plot area plus a 4-pixel pad, so curves beyond the range
                // are cut while markers on the edges stay partly visible.
                g.SetClip(new Rectangle(left, top - 4, plotRight - left + 4, plotBottom - top + 8));
                // DrawLines needs at least two points.
                if (CurveX.Length > 1)
                {
                    PointF[] points = new PointF[CurveX.Length];
                    for (int i = 0; i < CurveX.Length; i++)
                        points[i] = new PointF(PX(CurveX[i]), PY(CurveY[i]));
                    using (Pen curvePen = new Pen(Color.Blue, 2))
                        g.DrawLines(curvePen, points);
                    foreach (double[] gy in GroupCurves)
                    {
                        // Reuses the points array; every group curve has exactly CurveX.Length
                        // values.
                        for (int i = 0; i < CurveX.Length; i++)
                            points[i] = new PointF(PX(CurveX[i]), PY(gy[i]));
                        using (Pen curvePen = new Pen(Color.Blue, 2))
                            g.DrawLines(curvePen, points);
                    }
                }
                // Draws only as many points as the shorter of the two arrays holds.
                for (int i = 0; i < SymbolX.Length && i < SymbolY.Length; i++)
                {
                    float px = PX(SymbolX[i]), py = PY(SymbolY[i]);
                    g.FillRectangle(Brushes.Red, px - 3, py - 3, 7, 7);
                }
                for (int i = 0; i < EC50X.Length && i < EC50Y.Length; i++)
                {
                    float px = PX(EC50X[i]), py = PY(EC50Y[i]);
                    PointF[] diamond = { new PointF(px, py - 6), new PointF(px + 6, py), new PointF(px, py + 6), new PointF(px - 6, py) };
                    g.FillPolygon(Brushes.Green, diamond);
                    g.DrawString("EC50 " + Label(EC50X[i]), font, black, px + 8, py - 14);
                }
                g.ResetClip();
            }

            /// <summary>
            /// Four significant digits, with scientific notation for large values: 12345.6 shows as
            /// 1.235E+04.
            /// </summary>
            private static string Label(double v)
            {
                return v.ToString("G4");
            }
        }
    }
}
