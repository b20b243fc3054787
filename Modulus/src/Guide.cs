using System;
using System.Drawing;
using System.Resources;
using UIControls;

namespace Modulus
{
	/// <summary>
	/// What the run wizard's pages share: their strings (Guide.resx), fonts, colours and the one
	/// number pad their settings are typed on.
	/// </summary>
	public static class Guide
	{
		private static ResourceManager resources = new ResourceManager(typeof(Guide));
		private static NumPad guideNumPad;

		public static readonly Color WizBackColor = Color.FromArgb(224, 228, 226);
		public static readonly Brush Black = Brushes.Black;
		public static readonly Brush White = Brushes.White;
		public static readonly Font SmallFont = new Font("Tahoma", 9, FontStyle.Regular);
		public static readonly Font MediumFont = new Font("Tahoma", 12, FontStyle.Bold);

		public static ResourceManager Resources
		{
			get { return resources; }
		}

		/// <summary>
		/// The number pad of the wizard pages; the run wizard places it on itself.
		/// </summary>
		public static NumPad GuideNumPad
		{
			get
			{
				if (guideNumPad == null)
					guideNumPad = new NumPad();
				return guideNumPad;
			}
		}
	}
}
