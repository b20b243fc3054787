/*
 * Setup wizard page with three radio choices: prime, flush and reverse purge. When the page
 * becomes active it selects the radio that matches SetupWizard.Actions. When it becomes inactive
 * it writes the chosen option back to SetupWizard.Actions and puts its text in Result.
 */
namespace Modulus.InjectorSetup
{
    using System.Windows.Forms;
    using Modulus96.Instrument;

    public class ActionPage : RadioWizPage
	{
		public ActionPage(Control parent, string title) : base(parent, title)
		{
            BodyText = SetupWizard.GetResString("actionMessage"); 
            RadioNormalArt = "SetupWizRadioNormal.png";
            RadioDownArt = "SetupWizRadioDown.png";
            // DisplayAction uses the numeric value of SetupWizard.Actions as the radio index, so
            // this order must match the ActionOptions values and the cases in UpdateAction.
            AddRadio(SetupWizard.GetResString("prime"));
            AddRadio(SetupWizard.GetResString("flush"));
            AddRadio(SetupWizard.GetResString("reversePurge"));
        }
        
		public override bool Active
		{
			set
			{
                base.Active = value;
                if(value)
				    DisplayAction();
                else
                    UpdateAction();
            }
		}

        private void UpdateAction()
        {
            // An ActiveIndex outside 0 to 2 leaves Actions and Result unchanged.
            switch (ActiveIndex)
            {
                case 0: // Prime
                    SetupWizard.Actions = ActionOptions.Prime;
                    Result = SetupWizard.GetResString("prime");
                    break;
                case 1: // Flush
                    SetupWizard.Actions = ActionOptions.Flush;
                    Result = SetupWizard.GetResString("flush");
                    break;
                case 2: // Reverse Purge
                    SetupWizard.Actions = ActionOptions.ReversePurge;
                    Result = SetupWizard.GetResString("reversePurge");
                    break;
            }

        }

		private void DisplayAction()
		{
            ActivateRadio((int)SetupWizard.Actions);
		}
	}
}
