namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Enumerates the three possible null hypotheses.
   /// </summary>
   /// <remarks>
   /// For the Right and Left types the hypothesis is size p of 
   /// the statistic given by the one-tailed, right or left,
   /// tail of its associated distribution.
   /// </remarks>
   /// <example>
   /// <para>
   /// Testing for non-zero slope of a regression line.
   /// </para>
   /// <para>
   /// Consider a hypothesis test for the regression parameters,
   /// for the standard hypothesis that the slope is non-zero
   /// H1 : b1 ~= 0. Therefore, we compute the p-value
   /// given by the two-tailed t-test derived from the t-statistic,
   /// t = b1 / s_b1, with N - 2 degrees of freedom, where s_b1 is
   /// an estimate of the standard error of the parameter given by
   /// the square root of C_11. There exists a function,
   /// <see cref="Stats.HypothesisTest(HypothesisType,double,double)"/>,
   /// that returns the p-value associated with
   /// a particular type of hypothesis test. 
   /// </para>
   /// <para>
   /// For an alpha level of 0.05 the critical value of
   /// the t-statistic can be computed as tt-100[alpha/2,N-2],
   /// which is 1.9803 for our simulated dataset. This
   /// corresponds to a p-value of 0.0502.  Since this is
   /// greater than the significance level of 0.05, we accept
   /// the null hypothesis, that the parameter is zero.
   /// </para>
   /// </example>
   public enum HypothesisType
   {
      /// <summary>
      /// An test on the size of the statistic given by the right tail
      /// of the statistics distribution.
      /// </summary>
      Right,

      /// <summary>
      /// An test on the size of the statistic given by the left tail
      /// of the statistics distribution.
      /// </summary>
      Left,

      /// <summary>
      /// An test on the size of the statistic given by both tails of the
      /// distribution of the statistic.
      /// </summary>
      TwoSided
   };
}
