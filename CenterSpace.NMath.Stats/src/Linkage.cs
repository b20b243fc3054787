using System;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Linkage functions for cluster analysis.
  /// </summary>
  /// <remarks>
  /// When clusters r and s merge, a linkage function gives the distance from
  /// another cluster i to the merged cluster, from d(i,r), d(i,s), d(r,s) and the
  /// cluster sizes (the Lance-Williams update).
  /// </remarks>
  public class Linkage
  {
    /// <summary>
    /// The distance from cluster i to the union of clusters r and s.
    /// </summary>
    public delegate double Function( double d_ir, double d_is, double d_rs, int n_i, int n_r, int n_s );

    /// <summary>
    /// Single linkage: the distance between the closest members, min(d_ir, d_is).
    /// </summary>
    public static readonly Function SingleFunction = new Function( Single );

    private Linkage() {}

    private static double Single( double d_ir, double d_is, double d_rs, int n_i, int n_r, int n_s )
    {
      return Math.Min( d_ir, d_is );
    }
  }
}
