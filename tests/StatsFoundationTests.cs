using System;
using System.IO;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Stats;
using Xunit;

// Descriptive statistics, special functions, distributions and data frames, with the rules and
// error paths they rest on. Expected values are worked out by hand in the comments.
public class StatsFoundationTests
{
  const int P = 9; // decimal places compared

  // x = {2,4,4,4,5,5,7,9}: mean 5, deviations -3,-1,-1,-1,0,0,2,4.
  // Sum of squares 32, of cubes 42, of fourth powers 356.
  static readonly double[] X = { 2, 4, 4, 4, 5, 5, 7, 9 };

  [Fact]
  public void DescriptiveStatisticsOnArrayVectorAndColumn()
  {
    StatsSettings.RestoreDefaults();
    // Skewness biased: the sum of cubes over sd^3, over n: 42 / 2^3 / 8 = 0.65625. Unbiased: n/((n-1)(n-2)) * 42 / (32/7)^1.5 = 8 / (32/7)^1.5.
    double skewBiased = 0.65625, skewUnbiased = 8 / Math.Pow( 32.0 / 7, 1.5 );
    // Kurtosis biased: 356 / 4^2 / 8 - 3 = -0.21875.
    double kurtBiased = -0.21875;

    // double[]
    Assert.Equal( 5, StatsFunctions.Mean( X ), P );
    Assert.Equal( 4.5, StatsFunctions.Median( X ), P );
    Assert.Equal( skewBiased, StatsFunctions.Skewness( X, BiasType.Biased ), P );
    Assert.Equal( skewUnbiased, StatsFunctions.Skewness( X, BiasType.Unbiased ), P );
    Assert.Equal( kurtBiased, StatsFunctions.Kurtosis( X, BiasType.Biased ), P );
    Assert.Equal( new double[] { 9, 7, 5, 5, 4, 4, 4, 2 }, StatsFunctions.Sort( X, SortingType.Descending ) );
    Assert.Equal( 2, X[0] ); // Sort returns a copy
    Assert.Equal( 5, StatsFunctions.Rank( X, 5, SortingType.Ascending ) ); // first 5 sits at position 5
    Assert.Equal( 3, StatsFunctions.Rank( X, 5, SortingType.Descending ) ); // 9, 7, then 5

    // DoubleVector: variance 32/8 = 4 biased, 32/7 unbiased; standard deviation follows
    // StatsSettings.Bias (Biased by default): 2.
    DoubleVector v = new DoubleVector( X );
    Assert.Equal( 4, StatsFunctions.Variance( v, BiasType.Biased ), P );
    Assert.Equal( 32.0 / 7, StatsFunctions.Variance( v, BiasType.Unbiased ), P );
    Assert.Equal( 2, StatsFunctions.StandardDeviation( v ), P );
    Assert.Equal( skewBiased, StatsFunctions.Skewness( v, BiasType.Biased ), P );
    Assert.Equal( kurtBiased, StatsFunctions.Kurtosis( v, BiasType.Biased ), P );
    DoubleVector sorted = StatsFunctions.Sort( new DoubleVector( new double[] { 3, 1, 2 } ) );
    Assert.Equal( new double[] { 1, 2, 3 }, new[] { sorted[0], sorted[1], sorted[2] } );

    // Data frame columns: the numeric one sorted through Sort(IDFColumn), the int one too.
    DFNumericColumn col = new DFNumericColumn( "x", X );
    Assert.Equal( 5, StatsFunctions.Mean( col ), P );
    Assert.Equal( 4.5, StatsFunctions.Median( col ), P );
    Assert.Equal( 4, StatsFunctions.Quartile( col, 1 ), P ); // position 1.75 of the sorted copy
    Assert.Equal( skewUnbiased, StatsFunctions.Skewness( col, BiasType.Unbiased ), P );
    Assert.Equal( kurtBiased, StatsFunctions.Kurtosis( col, BiasType.Biased ), P );
    Assert.Equal( 3, StatsFunctions.Rank( col, 5, SortingType.Descending ) );
    Assert.Equal( 2, StatsFunctions.Rank( new DFNumericColumn( "one", new double[] { 5 } ), 7, SortingType.Ascending ) );
    DFGenericColumn g = new DFGenericColumn( "g" );
    foreach ( int k in new[] { 3, 1, 3, 2 } ) g.Add( k );
    Assert.Equal( new[] { 3, 1, 3, 2 }, StatsFunctions.Ranks( g, SortingType.Ascending ) ); // the two 3s tie
    DFIntColumn ints = new DFIntColumn( "n" );
    foreach ( int k in new[] { 9, 2, 5 } ) ints.Add( k );
    DFIntColumn sortedInts = (DFIntColumn)StatsFunctions.Sort( ints );
    Assert.Equal( new[] { 2, 5, 9 }, new[] { sortedInts[0], sortedInts[1], sortedInts[2] } );
    Assert.Equal( 9, ints[0] );
    Assert.Equal( 5, StatsFunctions.Median( ints ), P );

    // NaN-skipping forms: the same data with a NaN (a missing value in the column) added.
    double[] xn = { 2, 4, 4, Double.NaN, 4, 5, 5, 7, 9 };
    Assert.Equal( 5, StatsFunctions.NaNMean( xn ), P );
    Assert.Equal( skewBiased, StatsFunctions.NaNSkewness( xn, BiasType.Biased ), P );
    Assert.Equal( kurtBiased, StatsFunctions.NaNKurtosis( xn, BiasType.Biased ), P );
    Assert.Equal( skewBiased, StatsFunctions.NaNSkewness( new DoubleVector( xn ), BiasType.Biased ), P );
    DFNumericColumn coln = new DFNumericColumn( "xn", xn );
    Assert.Equal( 5, StatsFunctions.NaNMean( coln ), P );
    Assert.Equal( skewBiased, StatsFunctions.NaNSkewness( coln, BiasType.Biased ), P );
    Assert.Equal( skewUnbiased, StatsFunctions.NaNSkewness( coln, BiasType.Unbiased ), P );
    Assert.Equal( kurtBiased, StatsFunctions.NaNKurtosis( coln, BiasType.Biased ), P );
    ints.Add( StatsSettings.IntegerMissingValue );
    Assert.Equal( 16.0 / 3, StatsFunctions.NaNMean( ints ), P );
  }

  [Fact]
  public void SpecialFunctions()
  {
    Assert.Equal( Math.Log( 24 ), StatsFunctions.GammaLn( 5 ), P );                 // ln 4!
    Assert.Equal( 1 - Math.Exp( -2 ), StatsFunctions.IncompleteGamma( 1, 2 ), P );  // P(1,x) = 1 - e^-x
    Assert.Equal( 1 - 3 * Math.Exp( -2 ), StatsFunctions.IncompleteGamma( 2, 2 ), P ); // 1 - e^-x (1 + x)
    // I_0.4(2,3) = sum_{j=2..4} C(4,j) 0.4^j 0.6^(4-j) = 0.3456 + 0.1536 + 0.0256.
    Assert.Equal( 0.5248, StatsFunctions.IncompleteBeta( 2, 3, 0.4 ), P );
    Assert.Equal( 1.0 / 12, StatsFunctions.Beta( 2, 3 ), P );                       // 1! 2! / 4!
    Assert.Equal( 120, StatsFunctions.Factorial( 5 ) );
    Assert.Equal( 1.0, StatsFunctions.Factorial( 25 ) / 15511210043330985984000000.0, P ); // log-gamma path
    Assert.Equal( 10, StatsFunctions.Binomial( 5, 2 ) );
    Assert.Equal( 155117520, StatsFunctions.Binomial( 30, 15 ) );                  // n >= 24 path
  }

  [Fact]
  public void SpecialFunctionArgumentRules()
  {
    Assert.Throws<InvalidArgumentException>( () => StatsFunctions.Factorial( -1 ) );
    Assert.Throws<InvalidArgumentException>( () => StatsFunctions.IncompleteBeta( 2, 3, 1.5 ) );
    Assert.Throws<InvalidArgumentException>( () => StatsFunctions.IncompleteGamma( 0, 1 ) );
    Assert.Equal( 0, StatsFunctions.Binomial( 3, 5 ) ); // out of range gives 0, not an exception
  }

  static void Check( ProbabilityDistribution d, double x, double pdf, double cdf,
    double mean, double variance )
  {
    Assert.Equal( pdf, d.PDF( x ), 7 );
    Assert.Equal( cdf, d.CDF( x ), 7 );
    Assert.Equal( x, d.InverseCDF( cdf ), 6 );
    IRandomVariableMoments m = (IRandomVariableMoments)d;
    Assert.Equal( mean, m.Mean, 7 );
    if ( !Double.IsNaN( variance ) )
      Assert.Equal( variance, m.Variance, 7 );
  }

  [Fact]
  public void Distributions()
  {
    double e = Math.E;
    // Normal(mean 1, variance 4): at x = 1 + 2*1.959963985 the CDF is 0.975.
    Check( new NormalDistribution( 1, 4 ), 1 + 2 * 1.959963985, Math.Exp( -0.5 * 1.959963985 * 1.959963985 ) / ( 2 * Math.Sqrt( 2 * Math.PI ) ), 0.975, 1, 4 );
    // Gamma(shape 2, scale 3): pdf(3) = 3 e^-1 / 9, cdf(3) = 1 - 2/e.
    GammaDistribution g = new GammaDistribution( 2, 3 );
    Check( g, 3, 1 / ( 3 * e ), 1 - 2 / e, 6, 18 );
    Assert.Equal( Math.Sqrt( 2 ), g.Skewness, P );
    Assert.Equal( 3, g.Kurtosis, P );
    // Beta(2,3): pdf(0.4) = 0.4 * 0.6^2 * 12, cdf = 0.5248; mean 2/5, variance 6/(25*6).
    Check( new BetaDistribution( 2, 3 ), 0.4, 1.728, 0.5248, 0.4, 0.04 );
    // Chi-square(2) is exponential with mean 2.
    ChiSquareDistribution chi = new ChiSquareDistribution( 2 );
    Check( chi, 2, 0.5 / e, 1 - 1 / e, 2, 4 );
    Assert.Equal( 6, chi.Kurtosis, P );
    // Exponential(rate 0.5) gives the same values.
    Check( new ExponentialDistribution( 0.5 ), 2, 0.5 / e, 1 - 1 / e, 2, 4 );
    // F(2,4): cdf = 1 - (1 + x/2)^-2, pdf = (1 + x/2)^-3; mean 4/2.
    Check( new FDistribution( 2, 4 ), 2, 0.125, 0.75, 2, Double.NaN );
    // T(1) is Cauchy: cdf(1) = 3/4, pdf(1) = 1/(2 pi); T(5) has variance 5/3 and excess kurtosis 6.
    TDistribution t = new TDistribution( 1 );
    Assert.Equal( 1 / ( 2 * Math.PI ), t.PDF( 1 ), 7 );
    Assert.Equal( 0.75, t.CDF( 1 ), 7 );
    Assert.Equal( 1, t.InverseCDF( 0.75 ), 6 );
    Assert.Equal( 5.0 / 3, new TDistribution( 5 ).Variance, P );
    Assert.Equal( 6, new TDistribution( 5 ).Kurtosis, P );
    // Triangular(0, 2, mode 1): pdf(1) = 1, cdf(1) = 1/2; variance (4 + 1 - 2)/18.
    Check( new TriangularDistribution( 0, 2, 1 ), 1, 1, 0.5, 1, 1.0 / 6 );
    // Weibull(scale 1, shape 2): cdf = 1 - e^-x^2, pdf(1) = 2/e, mean Gamma(1.5) = sqrt(pi)/2.
    WeibullDistribution w = new WeibullDistribution( 1, 2 );
    Check( w, 1, 2 / e, 1 - 1 / e, Math.Sqrt( Math.PI ) / 2, 1 - Math.PI / 4 );
    // Shape 1 is the exponential law, with excess kurtosis 6.
    Assert.Equal( 6, new WeibullDistribution( 1, 1 ).Kurtosis, P );
    // Lognormal(0,1): cdf(1) = 1/2, pdf(1) = 1/sqrt(2 pi), mean sqrt(e), variance (e-1)e;
    // excess kurtosis e^4 + 2e^3 + 3e^2 - 6.
    LognormalDistribution ln = new LognormalDistribution( 0, 1 );
    Check( ln, 1, 1 / Math.Sqrt( 2 * Math.PI ), 0.5, Math.Sqrt( e ), ( e - 1 ) * e );
    Assert.Equal( Math.Exp( 4 ) + 2 * Math.Exp( 3 ) + 3 * Math.Exp( 2 ) - 6, ln.Kurtosis, P );

    // Discrete laws: the inverse is the smallest k with CDF(k) >= p.
    // Poisson(2): P(2) = 2 e^-2, CDF(1) = 3 e^-2 = 0.406, CDF(2) = 5 e^-2 = 0.677.
    PoissonDistribution poisson = new PoissonDistribution( 2 );
    Assert.Equal( 2 * Math.Exp( -2 ), poisson.PDF( 2 ), P );
    Assert.Equal( 5 * Math.Exp( -2 ), poisson.CDF( 2 ), P );
    Assert.Equal( 2, poisson.InverseCDF( 0.6 ) );
    Assert.Equal( 0, poisson.InverseCDF( 0.1 ) ); // below CDF(0) = e^-2
    Assert.Equal( 0.5, poisson.Kurtosis, P );
    // Geometric(0.5), failures before the first success: P(2) = 1/8, CDF(1) = 3/4, mean 1.
    GeometricDistribution geo = new GeometricDistribution( 0.5 );
    Assert.Equal( 0.125, geo.PDF( 2 ), P );
    Assert.Equal( 0.75, geo.CDF( 1 ), P );
    Assert.Equal( 2, geo.InverseCDF( 0.8 ) );
    Assert.Equal( 1, geo.Mean, P );
  }

  [Fact]
  public void DistributionParameterAndProbabilityRules()
  {
    Assert.Throws<InvalidArgumentException>( () => new NormalDistribution( 0, 0 ) );
    Assert.Throws<InvalidArgumentException>( () => new GammaDistribution( -1, 1 ) );
    Assert.Throws<InvalidArgumentException>( () => new ChiSquareDistribution( 0 ) );
    Assert.Throws<InvalidArgumentException>( () => new WeibullDistribution( -1, 2 ) );
    Assert.Throws<InvalidArgumentException>( () => new GeometricDistribution( 0.5 ).CDF( -1 ) );
    Assert.True( Double.IsNaN( new NormalDistribution( 0, 1 ).InverseCDF( 1.5 ) ) );
    Assert.True( Double.IsNaN( new GammaDistribution( 2, 1 ).InverseCDF( -0.1 ) ) );
    // Chi-square follows its degrees of freedom through the gamma's shape: df 4 has CDF(2) = 1 - 2/e.
    ChiSquareDistribution chi = new ChiSquareDistribution( 2 );
    chi.DegreesOfFreedom = 4;
    Assert.Equal( 1 - 2 / Math.E, chi.CDF( 2 ), P );
  }

  // Row keys in the first column, a header row, tab-delimited; "NA" is a missing value.
  const string Text =
    "ID\tDiet\tCount\tWeight\tFresh\n" +
    "K\ta\t3\t1.5\ttrue\n" +
    "J\tb\t4\t2.5\tfalse\n" +
    "P\ta\t7\tNA\ttrue\n" +
    "Q\tb\t9\t4.5\ttrue\n";

  static DataFrame LoadText()
  {
    string path = Path.Combine( Path.GetTempPath(), "statsfoundation_" + Guid.NewGuid().ToString( "N" ) + ".txt" );
    File.WriteAllText( path, Text );
    try
    {
      return DataFrame.Load( path, true, true, "\t", true );
    }
    finally
    {
      File.Delete( path );
    }
  }

  [Fact]
  public void DataFrameLoadColumnsTabulateAndExport()
  {
    StatsSettings.RestoreDefaults();
    DataFrame df = LoadText();
    Assert.Equal( 4, df.Rows );
    Assert.Equal( 4, df.Cols );
    // Each column takes the narrowest type every entry parses as: int, double, bool, else string.
    Assert.IsType<DFStringColumn>( df[0] );
    Assert.IsType<DFIntColumn>( df[1] );
    Assert.IsType<DFNumericColumn>( df[2] );
    Assert.IsType<DFBoolColumn>( df[3] );
    Assert.Equal( 7, df["P", "Count"] );
    Assert.True( df[2].IsMissing( 2 ) );

    // Read and set through the typed columns and through the untyped indexer (which converts).
    DFIntColumn count = (DFIntColumn)df["Count"];
    count[0] = 5;
    df[1][1] = "6";
    Assert.Equal( new[] { 5, 6, 7, 9 }, df[1].ToIntArray() );
    ( (DFNumericColumn)df[2] )[2] = 3.5;
    Assert.False( df[2].IsMissing( 2 ) );
    df[3][1] = "True";
    Assert.Equal( true, df[3][1] );
    DFGenericColumn note = new DFGenericColumn( "Note" );
    foreach ( object o in new object[] { "x", 1, null, 2.5 } ) note.Add( o );
    df.AddColumn( note );
    Assert.True( df[4].IsMissing( 2 ) );
    df.RemoveColumn( "Note" );
    ( (DFNumericColumn)df[2] )[2] = Double.NaN;

    // Factor by Diet (levels a, b) and tabulate NaNMean of Weight: a {1.5, NA} = 1.5,
    // b {2.5, 4.5} = 3.5, overall (1.5 + 2.5 + 4.5)/3.
    Factor diet = df.GetFactor( "Diet" );
    Assert.Equal( new object[] { "a", "b" }, diet.Levels );
    DataFrame table = df.Tabulate( "Diet", "Weight",
      new StatsFunctions.DoubleIDFColumnFunction( StatsFunctions.NaNMean ) );
    DFNumericColumn results = (DFNumericColumn)table[0];
    Assert.Equal( new double[] { 1.5, 3.5, 8.5 / 3 }, new[] { results[0], results[1], results[2] } );
    Assert.Equal( 3.5, table["b", "Results"] );

    // Export: the string column cannot be converted and is left out; bool becomes 1 or 0.
    DoubleMatrix A = df.ToDoubleMatrix();
    Assert.Equal( 4, A.Rows );
    Assert.Equal( 3, A.Cols );
    Assert.Equal( 6, A[1, 0] );
    Assert.True( Double.IsNaN( A[2, 1] ) );
    Assert.Equal( 1, A[1, 2] ); // set to true above
    string s = df.ToString( true, true, "," );
    Assert.Equal( "ID,Diet,Count,Weight,Fresh", s.Split( '\n' )[0].TrimEnd( '\r' ) );
    Assert.Equal( "P,a,7,.,True", s.Split( '\n' )[3].TrimEnd( '\r' ) );
    Assert.Equal( "1.5000", df[2].ToString( 0 ) ); // StatsSettings.NumericFormat F4
    // The default string form reads back as the same frame.
    DataFrame back = new DataFrame( df.ToString() );
    Assert.Equal( df.ToString(), back.ToString() );
  }

  [Fact]
  public void DataFrameRulesAndErrorPaths()
  {
    StatsSettings.RestoreDefaults();
    DataFrame df = LoadText();
    // Missing values: Clean drops them; NaN and the int missing value are both recognised.
    Assert.Equal( 3, df[2].Clean().Count );
    DFIntColumn ints = new DFIntColumn( "i" );
    ints.Add( 1 );
    ints.Add( StatsSettings.IntegerMissingValue );
    Assert.True( ints.IsMissing( 1 ) );
    Assert.False( ints.IsMissing( 0 ) );
    // "2.5" is not an int; text that is no number cannot become a numeric column.
    Assert.ThrowsAny<FormatException>( () => ints.Add( "2.5" ) );
    Assert.Throws<InvalidArgumentException>( () => new DFNumericColumn( "n", df[0] ) );
    // Mismatched lengths.
    Assert.Throws<MismatchedSizeException>( () => df.AddColumn( new DFNumericColumn( "short", 1.0, 2.0 ) ) );
    Assert.Throws<MismatchedSizeException>( () =>
      new DFNumericColumn( "w", 1.0, 2.0 ).Transform( ( a, b ) => a + b, new DFNumericColumn( "z", 1.0 ) ) );
    Assert.Throws<MismatchedSizeException>( () => StatsFunctions.Covariance( new double[] { 1, 2 }, new double[] { 1 }, BiasType.Biased ) );
    // Too few values for the NaN skewness of a column.
    Assert.Throws<InvalidArgumentException>( () =>
      StatsFunctions.NaNSkewness( new DFNumericColumn( "few", 1.0, Double.NaN, 2.0 ), BiasType.Biased ) );

    // Grouping by two factors: cell (a, false) is empty and has length 0.
    Subset[,] cells = Subset.GetGroupings( df.GetFactor( "Diet" ), df.GetFactor( "Fresh" ) );
    Assert.Equal( 0, cells[0, 0].Length );
    Assert.Equal( new[] { 0, 2 }, cells[0, 1].Indices );
    // Removing rows by an ascending subset removes exactly those rows.
    df.RemoveRows( new Subset( new[] { 1, 3 } ) );
    Assert.Equal( new[] { 3, 7 }, df[1].ToIntArray() );

    // A column's clone owns its properties: changing the clone's date format leaves the source's.
    DFDateTimeColumn dates = new DFDateTimeColumn( "d", new DateTime( 2020, 1, 2 ) );
    dates.DateFormat = "d";
    DFDateTimeColumn copy = (DFDateTimeColumn)dates.Clone();
    copy.DateFormat = "yyyy";
    Assert.Equal( "d", dates.DateFormat );
    Assert.Equal( "2020", copy.ToString( 0 ) );
  }
}
