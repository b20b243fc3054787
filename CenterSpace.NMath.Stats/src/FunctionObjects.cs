using System;
using System.Globalization;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// A function object mapping one double to one double.
  /// </summary>
  internal abstract class FO1To1
  {
    internal abstract double Transform( double x );
  }

  /// <summary>
  /// A function object mapping two doubles to one double.
  /// </summary>
  internal abstract class FO2To1
  {
    internal abstract double Transform( double x, double y );
  }

  /// <summary>
  /// A function object mapping an array of doubles to one statistic.
  /// </summary>
  internal abstract class FOnTo1
  {
    internal abstract double Statistics( double[] x );
  }

  /// <summary>
  /// A predicate on doubles.
  /// </summary>
  internal abstract class FOdTob
  {
    internal abstract bool Predicate( double x );

    /// <summary>
    /// Builds a predicate from a filter string: a comparison such as "&gt;5", "&lt;=2.5",
    /// "=3" or "!=0", or an interval such as "[1,2)" whose brackets tell whether each end is
    /// closed ('[' or ']') or open ('(' or ')').
    /// </summary>
    /// <exception cref="FormatException">The filter is not of either form.</exception>
    internal static FOdTob GetInstance( string filter )
    {
      string f = filter.Trim();
      if ( f.Length > 2 && ( f[0] == '[' || f[0] == '(' ) && ( f[f.Length - 1] == ']' || f[f.Length - 1] == ')' ) )
      {
        string[] bounds = f.Substring( 1, f.Length - 2 ).Split( ',' );
        if ( bounds.Length != 2 )
          throw new FormatException( "Invalid interval filter: " + filter );
        bool closedLow = f[0] == '[';
        bool closedHigh = f[f.Length - 1] == ']';
        If.SetOpenType type = closedLow
          ? ( closedHigh ? If.SetOpenType.CloseClose : If.SetOpenType.CloseOpen )
          : ( closedHigh ? If.SetOpenType.OpenClose : If.SetOpenType.OpenOpen );
        return new If.Between( Number( bounds[0] ), Number( bounds[1] ), type );
      }
      if ( f.StartsWith( "<=" ) ) return new If.LTOrEq( Number( f.Substring( 2 ) ) );
      if ( f.StartsWith( ">=" ) ) return new If.GTOrEq( Number( f.Substring( 2 ) ) );
      if ( f.StartsWith( "!=" ) ) return new If.NotEqual( Number( f.Substring( 2 ) ) );
      if ( f.StartsWith( "==" ) ) return new If.Equal( Number( f.Substring( 2 ) ) );
      if ( f.StartsWith( "<" ) ) return new If.LT( Number( f.Substring( 1 ) ) );
      if ( f.StartsWith( ">" ) ) return new If.GT( Number( f.Substring( 1 ) ) );
      if ( f.StartsWith( "=" ) ) return new If.Equal( Number( f.Substring( 1 ) ) );
      throw new FormatException( "Invalid filter: " + filter );
    }

    private static double Number( string s )
    {
      return Double.Parse( s.Trim(), CultureInfo.InvariantCulture );
    }
  }

  /// <summary>
  /// A predicate on ints.
  /// </summary>
  internal abstract class FOiTob
  {
    internal abstract bool Predicate( int x );
  }

  /// <summary>
  /// A predicate on strings.
  /// </summary>
  internal abstract class FOsTob
  {
    internal abstract bool Predicate( string x );
  }
}
