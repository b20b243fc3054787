using System;

namespace CenterSpace.NMath.Stats
{
	/// <summary>
	/// Specifies whether to apply biased or unbiased corrections to
	/// calculations.
	/// </summary>
	public enum BiasType
	{
		/// <summary>
		/// Biased is 0, so it is the value this enum takes by default.
		/// </summary>
		Biased,
		Unbiased
	}
}
