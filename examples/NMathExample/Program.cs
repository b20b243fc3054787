using System;
using System.IO;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Stats;

namespace NMathExample
{
  /// <summary>
  /// Loads a small table of calibration readings, prints descriptive statistics of
  /// each column, regresses the last column on the others with its analysis of
  /// variance, and runs a principal component analysis of the predictors.
  /// Usage: NMathExample.exe [tab-separated file with a header row]
  /// </summary>
  public static class Program
  {
    public static int Main( string[] args )
    {
      string file = args.Length > 0 ? args[0]
        : Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "calibration.txt" );
      // Arguments: the file has a header row, no row keys, tabs between fields, and values parsed
      // into numbers.
      DataFrame data = DataFrame.Load( file, true, false, "\t", true );
      // The last column is the response; every column before it is a predictor.
      int response = data.Cols - 1;
      Console.WriteLine( "{0}: {1} rows, {2} columns", Path.GetFileName( file ), data.Rows, data.Cols );

      Console.WriteLine();
      Console.WriteLine( "{0,-14} {1,10} {2,10} {3,10} {4,10}", "Column", "Mean", "Median", "Min", "Max" );
      for ( int c = 0; c < data.Cols; c++ )
      {
        IDFColumn col = data[c];
        Console.WriteLine( "{0,-14} {1,10:F4} {2,10:F4} {3,10:F4} {4,10:F4}", col.Name,
          StatsFunctions.Mean( col ), StatsFunctions.Median( col ),
          StatsFunctions.MinValue( col ), StatsFunctions.MaxValue( col ) );
      }

      // True adds an intercept, so ParameterEstimates has one entry more than there are
      // predictors, with the intercept first.
      LinearRegression lr = new LinearRegression( data, response, true );
      Console.WriteLine();
      Console.WriteLine( "Linear regression of {0}", data[response].Name );
      Console.WriteLine( "{0,-14} {1,10} {2,10} {3,10} {4,10}", "Parameter", "Estimate", "Std.Err", "t", "p" );
      LinearRegressionParameter[] p = lr.ParameterEstimates;
      for ( int i = 0; i < p.Length; i++ )
      {
        // Because the intercept takes index 0, parameter i belongs to column i - 1.
        string name = i == 0 ? "(Intercept)" : data[i - 1].Name;
        // The t statistic and its p value test each estimate against 0.
        Console.WriteLine( "{0,-14} {1,10:F4} {2,10:F4} {3,10:F3} {4,10:G4}", name,
          p[i].Value, p[i].StandardError, p[i].TStatistic( 0 ), p[i].TStatisticPValue( 0 ) );
      }

      LinearRegressionAnova anova = new LinearRegressionAnova( lr );
      Console.WriteLine();
      Console.WriteLine( "{0,-14} {1,4} {2,12} {3,12}", "Source", "df", "SS", "MS" );
      Console.WriteLine( "{0,-14} {1,4} {2,12:F4} {3,12:F4}", "Regression",
        anova.ModelDegreesOfFreedom, anova.RegressionSumOfSquares, anova.MeanSquaredRegression );
      Console.WriteLine( "{0,-14} {1,4} {2,12:F4} {3,12:F4}", "Residual",
        anova.ErrorDegreesOfFreedom, anova.ResidualSumOfSquares, anova.MeanSquaredResidual );
      Console.WriteLine( "F = {0:F3}, p = {1:G4}, R-squared = {2:F4}",
        anova.FStatistic, anova.FStatisticPValue, anova.RSquared );

      // Slice takes a start and a count, so this keeps columns 0 to response - 1: every column but
      // the response.
      DoubleMatrix predictors = data.ToDoubleMatrix()[Slice.All, new Slice( 0, response )];
      // Both flags true centre and scale each variable, matching the heading printed below.
      DoublePCA pca = new DoublePCA( predictors, true, true );
      Console.WriteLine();
      Console.WriteLine( "Principal components of the predictors (centered and scaled)" );
      for ( int k = 0; k < pca.NumberOfVariables; k++ )
      {
        Console.Write( "PC{0}: variance proportion {1:F4}, loadings", k + 1, pca.VarianceProportions[k] );
        for ( int v = 0; v < pca.NumberOfVariables; v++ )
          Console.Write( " {0,8:F4}", pca.Loadings[v, k] );
        Console.WriteLine();
      }
      // Threshold gives how many leading components together reach 90% of the variance.
      Console.WriteLine( "Components for 90% of the variance: {0}", pca.Threshold( 0.9 ) );
      return 0;
    }
  }
}
