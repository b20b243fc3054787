using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Analysis helpers for PLS1 models.
  /// </summary>
  internal class PLS1Anova
  {
    private PLS1Anova() {}

    // The observed responses less those the calculator predicts from the rows of X.
    internal static DoubleVector GetResiduals( DoubleMatrix X, DoubleVector y, IPLS1Calc calc )
    {
      return y - calc.Predict( X );
    }
  }
}
