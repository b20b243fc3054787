using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Distance functions for cluster analysis.
  /// </summary>
  public class Distance
  {
    /// <summary>
    /// A distance between two points.
    /// </summary>
    public delegate double Function( DoubleVector a, DoubleVector b );

    /// <summary>
    /// The Euclidean distance, sqrt(sum (a_i - b_i)^2).
    /// </summary>
    public static readonly Function EuclideanFunction = new Function( Euclidean );

    private Distance() {}

    private static double Euclidean( DoubleVector a, DoubleVector b )
    {
      double sum = 0.0;
      for ( int i = 0; i < a.Length; i++ )
      {
        double d = a[i] - b[i];
        sum += d * d;
      }
      return Math.Sqrt( sum );
    }
  }
}
