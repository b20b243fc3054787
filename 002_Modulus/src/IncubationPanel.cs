using System;
using System.Windows.Forms;

namespace Modulus
{
	/// <summary>
	/// The incubation settings on the Read tab; filled in by the read workflow.
	/// </summary>
	public class IncubationPanel : Panel
	{
		public IncubationPanel()
		{
		}

		/// <summary>
		/// Shows the heater's state and set point again.
		/// </summary>
		public void UpdateDisplay()
		{
		}
	}
}
