using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Modulus96.Instrument;

namespace Modulus
{
	/// <summary>
	/// The plate grid of a result on the Results tab: one cell per well with the well's reading
	/// (Raw), its concentration (CurveFit) or its groups (sg), for the run (read) on screen. Runs
	/// are counted over all steps of the result, so a script's steps follow one another.
	/// </summary>
	public class ResultPanel : Control
	{
		private const int labelWidth = 24;
		private const int labelHeight = 18;

		private Protocol protocol;
		private int runIndex = 0;
		private bool fullPlate = false;
		private ResultMode mode = ResultMode.Raw;
		private string ratioType = "Both Readings";
		private AbsCalc absMethod = AbsCalc.AB;

		// The rows and columns on screen: all of them on a full plate, else those the well map reads.
		private int firstRow, lastRow, firstCol, lastCol;

		private Font cellFont = new Font("Tahoma", 8, FontStyle.Regular);
		private Font labelFont = new Font("Tahoma", 9, FontStyle.Bold);
		private Color standardColor = Color.FromArgb(200, 225, 255);
		private Color blankColor = Color.FromArgb(215, 215, 215);
		private Color unknownColor = Color.FromArgb(255, 245, 200);
		private Color measureColor = Color.FromArgb(220, 245, 220);

		public ResultPanel()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			BackColor = Color.White;
		}

		/// <summary>
		/// The result on screen; setting it goes back to its first run.
		/// </summary>
		public Protocol Protocol
		{
			get { return protocol; }
			set
			{
				protocol = value;
				runIndex = 0;
				CalcGrid();
				Invalidate();
			}
		}

		/// <summary>
		/// The run (read) on screen, from 0.
		/// </summary>
		public int RunIndex
		{
			get { return runIndex; }
		}

		/// <summary>
		/// Shows every well of the plate rather than those read.
		/// </summary>
		public bool FullPlate
		{
			get { return fullPlate; }
			set { fullPlate = value; }
		}

		/// <summary>
		/// How two values per well show in Raw: both, or one of the ratios.
		/// </summary>
		public string RatioType
		{
			set { ratioType = value; }
		}

		/// <summary>
		/// How absorbance shows in Raw: absorbance, % transmittance or % absorbed.
		/// </summary>
		public AbsCalc AbsMethod
		{
			get { return absMethod; }
			set { absMethod = value; }
		}

		public ResultMode Mode
		{
			get { return mode; }
		}

		/// <summary>
		/// The step holding the run on screen, and the run's read number within it.
		/// </summary>
		public ProtocolSerializable CurrentStep(out int read)
		{
			return Instrument.FindRun(protocol, 0, runIndex, out read);
		}

		/// <summary>
		/// The steps of the result.
		/// </summary>
		public int NumberOfProtocols
		{
			get { return protocol == null ? 0 : protocol.ProtocolList.Count; }
		}

		/// <summary>
		/// The reads of the step on screen.
		/// </summary>
		public int RunCount
		{
			get
			{
				if (protocol == null)
					return 0;
				int read;
				return Math.Max(1, CurrentStep(out read).RunCount);
			}
		}

		/// <summary>
		/// The reads of all steps.
		/// </summary>
		public int TotalRunCount()
		{
			if (protocol == null)
				return 0;
			if (protocol.ProtocolList.Count == 0)
				return Math.Max(1, protocol.GetCurrProtocolSerobj().RunCount);
			int total = 0;
			foreach (ProtocolSerializable ps in protocol.ProtocolList)
				total += Math.Max(1, ps.RunCount);
			return total;
		}

		public void PrevRun()
		{
			if (!PrevRunLimit())
				runIndex--;
		}

		public void NextRun()
		{
			if (!NextRunLimit())
				runIndex++;
		}

		public bool PrevRunLimit()
		{
			return runIndex <= 0;
		}

		public bool NextRunLimit()
		{
			return runIndex >= TotalRunCount() - 1;
		}

		/// <summary>
		/// True for a kinetic step of a multi-step result.
		/// </summary>
		public bool getMultiplexKinetics()
		{
			if (protocol == null || NumberOfProtocols < 2)
				return false;
			int read;
			return CurrentStep(out read).Kinetics;
		}

		/// <summary>
		/// Readings per well of the step on screen (2 for a dual-wavelength read).
		/// </summary>
		public int getValuesPerWell()
		{
			if (protocol == null)
				return 1;
			int read;
			return Instrument.ValuesPerWell(CurrentStep(out read));
		}

		/// <summary>
		/// Works out the rows and columns on screen.
		/// </summary>
		public void CalcGrid()
		{
			if (protocol == null)
				return;
			int read;
			ProtocolSerializable ps = CurrentStep(out read);
			firstRow = 0; lastRow = ps.PlateRows - 1;
			firstCol = 0; lastCol = ps.PlateColumns - 1;
			if (fullPlate)
				return;
			int minRow = int.MaxValue, maxRow = -1, minCol = int.MaxValue, maxCol = -1;
			for (int i = 0; i < ps.WellMap.Length && i < ps.PlateRows * ps.PlateColumns; i++)
			{
				if (ps.WellMap[i] != '1')
					continue;
				minRow = Math.Min(minRow, i / ps.PlateColumns);
				maxRow = Math.Max(maxRow, i / ps.PlateColumns);
				minCol = Math.Min(minCol, i % ps.PlateColumns);
				maxCol = Math.Max(maxCol, i % ps.PlateColumns);
			}
			if (maxRow >= 0)
			{
				firstRow = minRow; lastRow = maxRow;
				firstCol = minCol; lastCol = maxCol;
			}
		}

		/// <summary>
		/// True when the wells read leave part of the plate off the screen.
		/// </summary>
		public bool PartPlate
		{
			get
			{
				if (protocol == null)
					return false;
				bool full = fullPlate;
				fullPlate = false;
				CalcGrid();
				int read;
				ProtocolSerializable ps = CurrentStep(out read);
				bool part = (lastRow - firstRow + 1) < ps.PlateRows || (lastCol - firstCol + 1) < ps.PlateColumns;
				fullPlate = full;
				CalcGrid();
				return part;
			}
		}

		/// <summary>
		/// Shows the run in mode; redraw repaints at once.
		/// </summary>
		public void DrawData(bool redraw, ResultMode mode)
		{
			this.mode = mode;
			CalcGrid();
			if (redraw)
				Refresh();
			else
				Invalidate();
		}

		/// <summary>
		/// The text of a well's cell.
		/// </summary>
		internal string CellText(ProtocolSerializable ps, WellDetails wd, int read)
		{
			if (mode == ResultMode.sg)
			{
				string text = wd.StandardReplicateGroupId;
				if (!string.IsNullOrEmpty(wd.SampleGroupId))
					text = wd.SampleGroupId + "\n" + text;
				return text;
			}
			if (mode == ResultMode.CurveFit)
			{
				if (wd.SelectState == SelectState.BLANK)
					return "Blank";
				if (ps.CurveFit == "Dose-Response" && !string.IsNullOrEmpty(wd.SampleGroupId))
					return wd.SampleGroupId + "\nEC50 " + wd.EC50Value.ToString("G4");
				if (wd.SelectState == SelectState.STANDARD)
					return wd.ConcDil.ToString("G4") + "\nstd";
				if (wd.AnalyzedValue != null && read < wd.AnalyzedValue.Count)
				{
					float conc = Convert.ToSingle(wd.AnalyzedValue[read]);
					if (conc != -999f)
						return conc.ToString("G4");
					if (wd.SelectState == SelectState.UNKNOWN || wd.SelectState == SelectState.Measure)
						return "n/a";
				}
				return "";
			}
			double v1 = Instrument.Value(ps, wd, read, 0);
			if (double.IsNaN(v1))
				return "";
			if (Instrument.ValuesPerWell(ps) == 2)
			{
				double v2 = Instrument.Value(ps, wd, read, 1);
				switch (ratioType)
				{
					case "Read1 / Read2": return Format(ps, v1 / v2, false);
					case "Read2 / Read1": return Format(ps, v2 / v1, false);
					case "Read1 - Read2": return Format(ps, v1 - v2, false);
					case "Read2 - Read1": return Format(ps, v2 - v1, false);
				}
				return Format(ps, v1, true) + "\n" + Format(ps, v2, true);
			}
			return Format(ps, v1, true);
		}

		// Readings at or above the instrument's limit show as SAT; absorbance in the chosen method.
		private string Format(ProtocolSerializable ps, double value, bool reading)
		{
			if (reading && value >= (ps.Type == OperationType.Luminescence ? 1e26 : 1e8))
				return "SAT";
			if (reading && ps.Type == OperationType.Absorbance)
			{
				if (absMethod == AbsCalc.PercentT)
					value = 100 * Math.Pow(10, -value);
				else if (absMethod == AbsCalc.PercentA)
					value = 100 - 100 * Math.Pow(10, -value);
				return value.ToString("0.000");
			}
			return value.ToString("G6");
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			if (protocol == null)
			{
				g.DrawString("No results", labelFont, Brushes.Black, 10, 10);
				return;
			}
			int read;
			ProtocolSerializable ps = CurrentStep(out read);
			Dictionary<string, WellDetails> wells = new Dictionary<string, WellDetails>();
			foreach (WellDetails wd in ps.WellList)
				wells[wd.WellLabel] = wd;

			int rows = lastRow - firstRow + 1, cols = lastCol - firstCol + 1;
			float cellWidth = (float)(Width - labelWidth - 2) / cols;
			float cellHeight = (float)(Height - labelHeight - 2) / rows;
			StringFormat center = new StringFormat();
			center.Alignment = StringAlignment.Center;
			center.LineAlignment = StringAlignment.Center;

			for (int c = 0; c < cols; c++)
				g.DrawString((firstCol + c + 1).ToString(), labelFont, Brushes.Black,
					new RectangleF(labelWidth + c * cellWidth, 0, cellWidth, labelHeight), center);
			for (int r = 0; r < rows; r++)
			{
				g.DrawString(((char)('A' + firstRow + r)).ToString(), labelFont, Brushes.Black,
					new RectangleF(0, labelHeight + r * cellHeight, labelWidth, cellHeight), center);
				for (int c = 0; c < cols; c++)
				{
					RectangleF cell = new RectangleF(labelWidth + c * cellWidth, labelHeight + r * cellHeight, cellWidth, cellHeight);
					string label = ((char)('A' + firstRow + r)).ToString() + (firstCol + c + 1);
					WellDetails wd;
					if (wells.TryGetValue(label, out wd))
					{
						using (Brush back = new SolidBrush(CellColor(wd)))
							g.FillRectangle(back, cell);
						g.DrawString(CellText(ps, wd, read), wd.IsOutlier ? new Font(cellFont, FontStyle.Italic) : cellFont, Brushes.Black, cell, center);
					}
					g.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);
				}
			}
		}

		private Color CellColor(WellDetails wd)
		{
			if (!wd.IsAssigned)
				return Color.White;
			switch (wd.SelectState)
			{
				case SelectState.STANDARD: return standardColor;
				case SelectState.BLANK: return blankColor;
				case SelectState.UNKNOWN: return unknownColor;
				case SelectState.Measure: return measureColor;
			}
			return Color.White;
		}
	}
}
