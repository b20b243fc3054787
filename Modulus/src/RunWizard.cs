/*
 * Sets up one step of the open protocol through a chain of wizard pages, each tied to the step by
 * a getter and a setter delegate that read and write Step, the current step of the static
 * protocol. ShowWizard notes the protocol index, can insert a new step into the script after the
 * current one, snapshots the step, switches the run state to Wizard and starts the wizard.
 * BuildPages picks the pages from the step's current type. Cancel removes an inserted step or
 * copies the snapshot's settings back, and the closed handler restores the run state.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using Modulus96.Instrument;

namespace Modulus
{
	/// <summary>
	/// The wizard that sets up one step of the open protocol: what the step does (a luminescence,
	/// fluorescence or absorbance read, shaking, incubation, injection or a user prompt), then the
	/// pages that step needs. It edits the step in place; Cancel puts the step back as it was.
	/// </summary>
	public class RunWizard : WizardFrame
	{
		/// <summary>
		/// Static, so Step and every page delegate reach the protocol ShowWizard sets; until then
		/// it is null and Step cannot be read.
		/// </summary>
		private static Protocol protocol;

		/// <summary>
		/// The order matches typePage's labels, so choice i sets stepTypes[i]; a type missing from
		/// the list gives the page index -1.
		/// </summary>
		private static readonly OperationType[] stepTypes = {
			OperationType.Luminescence, OperationType.Fluorescence, OperationType.Absorbance,
			OperationType.Shaking, OperationType.Incubation, OperationType.Dispense, OperationType.UserPrompt };
		/// <summary>
		/// Same index mapping as stepTypes; the filter page's labels are each filter's ToString.
		/// </summary>
		private static readonly FluorometerFP[] filters = {
			FluorometerFP.UV, FluorometerFP.Blue, FluorometerFP.Green, FluorometerFP.Red, FluorometerFP.AFC };

		private ChoicePage typePage;
		private ChoicePage filterPage;
		private ChoicePage modePage;
		private ChoicePage intensityPage;
		private AbsDualPage dualPage;
		private KineticPage kineticPage;
		private SettingsPage integrationPage;
		private SettingsPage wavelengthPage;
		private SettingsPage wavelength2Page;
		private SettingsPage injectorsPage;
		private SettingsPage shakePage;
		private SettingsPage incubatePage;
		private WellMapPage wellMapPage;

		/// <summary>
		/// Set by ShowWizard and read by Cancel: whether a step was inserted, the protocol index
		/// before that, a copy of the step's settings and the run state to restore.
		/// </summary>
		private bool newStep;
		private int previousIndex;
		private ProtocolSerializable original;
		private RunState runState;

		public RunWizard(Control parent)
			: base(parent)
		{
			typePage = new ChoicePage(this, Res("typeTitle"), Res("typeMessage"),
				new string[] { Res("luminescence"), Res("fluorescence"), Res("absorbance"), Res("shaking"), Res("incubation"), Res("dispense"), Res("userPrompt") },
				delegate { return Array.IndexOf(stepTypes, Step.Type); },
				delegate(int i) { Step.Type = stepTypes[i]; });

			filterPage = new ChoicePage(this, Res("filterTitle"), Res("filterMessage"),
				Array.ConvertAll<FluorometerFP, string>(filters, delegate(FluorometerFP f) { return f.ToString(); }),
				delegate { return Array.IndexOf(filters, Step.FluoroFilter); },
				delegate(int i) { Step.FluoroFilter = filters[i]; });

			dualPage = new AbsDualPage(this, Res("dualTitle"));

			wavelengthPage = new SettingsPage(this, Res("wavelengthTitle"));
			// A stored wavelength of 0 shows as the default, so an unset first wavelength appears
			// as 405 nm; the setter stores the number with an empty second entry.
			wavelengthPage.AddSetting(Res("wavelength1"), "nm", Res("wavelengthMessage"), 340, 1000, 1,
				delegate { return Wavelength(Step.GetWavelength1(InjectorID.NONE), 405); },
				delegate(float nm) { Step.WaveLength1 = new string[] { nm.ToString(), "" }; });
			wavelength2Page = new SettingsPage(this, Res("wavelength2"));
			wavelength2Page.AddSetting(Res("wavelength2"), "nm", Res("wavelengthMessage"), 340, 1000, 1,
				delegate { return Wavelength(Step.GetWavelength2(InjectorID.NONE), 620); },
				delegate(float nm) { Step.WaveLength2 = new string[] { nm.ToString(), "" }; });

			integrationPage = new SettingsPage(this, Res("integrationTitle"));
			integrationPage.AddSetting(Res("integrationTitle"), "s", Res("integrationMessage"), 0.1f, 10, 0.1f,
				delegate { return Step.IntegrationTime[0]; },
				delegate(float s) { Step.IntegrationTime[0] = s; });

			injectorsPage = new SettingsPage(this, Res("injectorsTitle"));
			for (int i = 0; i < 2; i++)
			{
				// The for variable i is shared by all iterations, so without this copy each
				// delegate would see its final value 2 and index past both injectors.
				int injector = i;
				string name = Res(i == 0 ? "injector1" : "injector2");
				// The volume also switches the injector: 50 µl stores Volume 50 with Inject true,
				// 0 stores Inject false; an injector that is off shows 0.
				injectorsPage.AddSetting(name + " " + Res("volume"), "µl", Res("volumeMessage"), 0, 250, 5,
					delegate { return Step.Inject[injector] ? Step.Volume[injector] : 0; },
					delegate(float ul) { Step.Volume[injector] = ul; Step.Inject[injector] = ul > 0; });
				injectorsPage.AddSetting(name + " " + Res("delay"), "s", Res("delayMessage"), 0, 60, 0.1f,
					delegate { return Step.Delay[injector]; },
					delegate(float s) { Step.Delay[injector] = s; });
			}

			modePage = new ChoicePage(this, Res("modeTitle"), Res("modeMessage"),
				new string[] { Res("endPoint"), Res("kinetic") },
				delegate { return Step.Kinetics ? 1 : 0; },
				delegate(int i) { Step.Kinetics = (i == 1); });
			kineticPage = new KineticPage(this, Res("kineticTitle"));

			shakePage = new SettingsPage(this, Res("shakeTitle"));
			// An unset time of 0 shows as 1 s, the page minimum.
			shakePage.AddSetting(Res("time"), "s", Res("shakeMessage"), 1, 600, 1,
				delegate { return Math.Max(1, Step.ShakeTime); },
				delegate(float s) { Step.ShakeTime = (int)s; });
			intensityPage = new ChoicePage(this, Res("shakeTitle"), Res("intensityMessage"),
				new string[] { Res("low"), Res("medium"), Res("high") },
				delegate { return (int)Step.ShakeIntensity; },
				delegate(int i) { Step.ShakeIntensity = (ShakeIntensities)i; });

			incubatePage = new SettingsPage(this, Res("incubateTitle"));
			incubatePage.AddSetting(Res("temperature"), "°C", Res("temperatureMessage"), 5, 45, 0.1f,
				delegate { return Math.Max(5, Step.IncubateTemp); },
				delegate(float c) { Step.IncubateTemp = c; });
			// The step keeps seconds and the page shows minutes: 90 s shows as 1.5 min, and 2.5
			// min stores 150 s.
			incubatePage.AddSetting(Res("time"), "min", Res("incubateTimeMessage"), 0.5f, 1440, 0.5f,
				delegate { return Math.Max(0.5f, Step.IncubateTime / 60f); },
				delegate(float min) { Step.IncubateTime = (int)Math.Round(min * 60); });

			wellMapPage = new WellMapPage(this, Res("wellMapTitle"), 8, 12);
			WizardClosed += new EventHandler(RunWizard_Closed);
		}

		/// <summary>
		/// The protocol whose step the wizard sets up.
		/// </summary>
		public static Protocol Protocol
		{
			get { return protocol; }
		}

		private static ProtocolSerializable Step
		{
			get { return protocol.GetCurrProtocolSerobj(); }
		}

		private static string Res(string name)
		{
			return Guide.Resources.GetString(name);
		}

		private static float Wavelength(int nm, int unset)
		{
			return nm == 0 ? unset : nm;
		}

		/// <summary>
		/// True while the fluorescence filter is being chosen.
		/// </summary>
		public bool SelectingFilter
		{
			// The count check keeps CurrentPage from reading past the page list.
			get { return Visible && wizPages.Count > pageIndex && CurrentPage == filterPage; }
		}

		/// <summary>
		/// Opens the wizard on the current step of the open protocol, or on a new step put into
		/// the script after the current one.
		/// </summary>
		public void ShowWizard(bool addStep)
		{
			newStep = addStep;
			previousIndex = Instrument.CurrentInfo.ProtocolIndex;
			if (addStep)
			{
				Protocol step = new Protocol();
				ArrayList script = Instrument.ProtocolFiles.Script;
				// Clamped to the script's end: with previousIndex 2 and 3 steps the new step goes
				// at index 3, and an empty script gets it at 0.
				int index = Math.Min(previousIndex + 1, script.Count);
				// The new step takes the current step's label only when the script has steps to
				// take it from.
				if (script.Count > 0)
					step.GetCurrProtocolSerobj().Label = Instrument.CurrentProtocol.GetCurrProtocolSerobj().Label;
				script.Insert(index, step);
				Instrument.CurrentInfo.ProtocolIndex = index;
			}
			// Read after the index moves, so with addStep this is the protocol Cancel later
			// removes from the script.
			protocol = Instrument.CurrentProtocol;
			// The snapshot Cancel copies the settings back from.
			original = protocol.CopyProtocolSerobj;
			// The run state is Wizard while the wizard is open (the Results tab's analysis button does
			// nothing meanwhile)
			runState = Instrument.CurrentStatus.RunState;
			Instrument.CurrentStatus.RunState = RunState.Wizard;
			StartWizard();
		}

		/// <summary>
		/// The instrument's run state comes back, unless the instrument reported a new one meanwhile.
		/// </summary>
		private void RunWizard_Closed(object sender, EventArgs e)
		{
			// A run state the instrument reported while the wizard was open is kept rather than
			// overwritten.
			if (Instrument.CurrentStatus.RunState == RunState.Wizard)
				Instrument.CurrentStatus.RunState = runState;
		}

		protected override void BuildPages()
		{
			wizPages.Clear();
			wizPages.Add(typePage);
			// Types with no case, such as UserPrompt, get the type page alone.
			switch (Step.Type)
			{
				case OperationType.Luminescence:
					AddInjectorsPage();
					wizPages.Add(integrationPage);
					AddReadPages();
					break;
				case OperationType.Fluorescence:
					wizPages.Add(filterPage);
					AddInjectorsPage();
					AddReadPages();
					break;
				case OperationType.Absorbance:
					wizPages.Add(dualPage);
					wizPages.Add(wavelengthPage);
					// The second wavelength page appears only when the step holds more than one
					// wavelength.
					if (Step.GetWavelengthCount(InjectorID.NONE) > 1)
						wizPages.Add(wavelength2Page);
					AddReadPages();
					break;
				case OperationType.Shaking:
					wizPages.Add(shakePage);
					wizPages.Add(intensityPage);
					break;
				case OperationType.Incubation:
					wizPages.Add(incubatePage);
					break;
				case OperationType.Dispense:
					wizPages.Add(injectorsPage);
					wizPages.Add(wellMapPage);
					break;
			}
		}

		private void AddInjectorsPage()
		{
			// Injector settings are offered to read steps only when an injector is fitted; a
			// Dispense step adds the page regardless.
			if (Instrument.Status.Injector1Available || Instrument.Status.Injector2Available)
				wizPages.Add(injectorsPage);
		}

		private void AddReadPages()
		{
			wizPages.Add(modePage);
			// The kinetic settings page appears only for a kinetic read.
			if (Step.Kinetics)
				wizPages.Add(kineticPage);
			wizPages.Add(wellMapPage);
		}

		/// <summary>
		/// A new step leaves the script again; an edited step gets its settings back.
		/// </summary>
		protected override void Cancel()
		{
			if (newStep)
			{
				// Removed by reference, which drops the inserted step and its edits together, so
				// no settings need restoring.
				Instrument.ProtocolFiles.Script.Remove(protocol);
				Instrument.CurrentInfo.ProtocolIndex = previousIndex;
				return;
			}
			// Each property with both a getter and a setter gets the snapshot's value back;
			// properties without a setter keep their edits.
			foreach (PropertyInfo property in typeof(ProtocolSerializable).GetProperties())
			{
				if (property.CanRead && property.CanWrite)
					property.SetValue(Step, property.GetValue(original, null), null);
			}
		}
	}
}
