/*
 * Offers a choice between one and two wavelengths as a two-radio wizard page. On activation it
 * selects the radio that matches the current protocol's wavelength count. On deactivation it
 * writes the chosen count back to the protocol and sets Result.
 */
#region Using directives

using System.Text;
using System.Windows.Forms;

using UIControls;
using Modulus96.Instrument;

#endregion

namespace Modulus
{
	public class AbsDualPage : RadioWizPage
	{			
		public AbsDualPage(Control parent, string title)
			: base(parent, title)
		{
			BodyText = Guide.Resources.GetString("dualMessage");
			AddRadio(Guide.Resources.GetString("dualOption1"));
			AddRadio(Guide.Resources.GetString("dualOption2"));
		}
		
		public override bool Active
		{
			set
			{
				base.Active = value;
				
				if(value == true)
					DisplayProtocol();
				else
					UpdateProtocol();
			}
		}

		private void UpdateProtocol()
		{
			switch(ActiveIndex)
			{
			case 0:
				RunWizard.Protocol.GetCurrProtocolSerobj().SetWavelengthCount(InjectorID.NONE, 1);
                Result = Guide.Resources.GetString("single");
				break;
			case 1:
				RunWizard.Protocol.GetCurrProtocolSerobj().SetWavelengthCount(InjectorID.NONE, 2);
                Result = Guide.Resources.GetString("dual");
				break;
			}

		}

		private void DisplayProtocol()
		{
			// A count of 2 or more selects the second radio, and a count of 0 or 1 selects the
			// first.
			int index = 0;
			if(RunWizard.Protocol.GetCurrProtocolSerobj().GetWavelengthCount(InjectorID.NONE) > 1)
				index = 1;
			ActivateRadio(index);
		}

	}
}
