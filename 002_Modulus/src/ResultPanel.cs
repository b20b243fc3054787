using System;
using System.Windows.Forms;

namespace Modulus
{
	/// <summary>
	/// The plate grid of a result on the Results tab. This holds what the results header calls;
	/// the grid itself belongs to the results view.
	/// </summary>
	public class ResultPanel : Control
	{
		private int runIndex = 0;
		private int valuesPerWell = 1;

		public ResultPanel()
		{
		}

		/// <summary>
		/// The run (read) on screen, from 0.
		/// </summary>
		public int RunIndex
		{
			get { return runIndex; }
		}

		/// <summary>
		/// Readings per well of the step on screen (2 for a dual-wavelength read).
		/// </summary>
		public int getValuesPerWell()
		{
			return valuesPerWell;
		}
	}
}
