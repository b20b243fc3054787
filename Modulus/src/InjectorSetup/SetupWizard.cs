namespace Modulus.InjectorSetup
{
	using System;
	using System.Resources;
	using System.Windows.Forms;
	using Modulus96.Instrument;

	/// <summary>
	/// The injector maintenance wizard: the action (prime, flush or reverse purge), the injector
	/// and the volume; Finish runs the action on the instrument. Its strings are in SetupWizard.resx.
	/// </summary>
	public class SetupWizard : WizardFrame
	{
		private static ResourceManager resources = new ResourceManager(typeof(SetupWizard));
		private static ActionOptions action = ActionOptions.Prime;
		private static InjectorOptions injectors = InjectorOptions.injector1;
		private static float volume = 500;
		private static readonly string[] actionKeys = { "prime", "flush", "reversePurge" };

		private ActionPage actionPage;
		private ChoicePage injectorPage;
		private SettingsPage volumePage;

		public SetupWizard(Control parent)
			: base(parent)
		{
			actionPage = new ActionPage(this, GetResString("actionTitle"));
			injectorPage = new ChoicePage(this, GetResString("injectorTitle"), GetResString("injectorMessage"),
				new string[] { GetResString("injector1"), GetResString("injector2"), GetResString("bothInjectors") },
				delegate { return (int)injectors; },
				delegate(int i) { injectors = (InjectorOptions)i; });
			volumePage = new SettingsPage(this, GetResString("volumeTitle"));
			volumePage.AddSetting(GetResString("volumeTitle"), "µl", GetResString("volumeMessage"), 10, 5000, 10,
				delegate { return volume; },
				delegate(float ul) { volume = ul; });
		}

		/// <summary>
		/// The maintenance action chosen.
		/// </summary>
		public static ActionOptions Actions
		{
			get { return action; }
			set { action = value; }
		}

		public static string GetResString(string key)
		{
			return resources.GetString(key);
		}

		public void ShowWizard()
		{
			StartWizard();
		}

		protected override void BuildPages()
		{
			wizPages.Clear();
			wizPages.Add(actionPage);
			wizPages.Add(injectorPage);
			wizPages.Add(volumePage);
		}

		/// <summary>
		/// The name of the chosen action, as its radio shows it.
		/// </summary>
		public static string ActionName
		{
			get { return GetResString(actionKeys[(int)action]); }
		}

		/// <summary>
		/// Runs the action on the instrument; a refusal is shown at once.
		/// </summary>
		protected override void Finish()
		{
			Instrument.InjectorAction(action, injectors, volume);
			if (Instrument.Status.PumpError != null)
				Instrument.MsgBox.MessageDialog(GetResString("title"), Instrument.Status.PumpError.Message, MessageBoxIcon.Error);
		}
	}
}
