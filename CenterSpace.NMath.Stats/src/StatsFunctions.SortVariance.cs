using System;
using System.Collections;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Provides static methods related to statistics.
  /// </summary>
  public partial class StatsFunctions : NMathFunctions
  {
    #region Sort

    /// <summary>
    /// Returns a copy of the vector sorted in ascending order.
    /// </summary>
    public static DoubleVector Sort( DoubleVector data )
    {
      return Sort( data, SortingType.Ascending );
    }

    /// <summary>
    /// Returns a copy of the array sorted in ascending order.
    /// </summary>
    public static double[] Sort( double[] data )
    {
      return Sort( data, SortingType.Ascending );
    }

    /// <summary>
    /// Returns a copy of the array sorted in ascending order.
    /// </summary>
    public static int[] Sort( int[] data )
    {
      return Sort( data, SortingType.Ascending );
    }

    /// <summary>
    /// Returns a copy of the column, of the same type, sorted in ascending order.
    /// </summary>
    public static IDFColumn Sort( IDFColumn data )
    {
      return Sort( data, SortingType.Ascending );
    }

    /// <summary>
    /// Returns a copy of the vector sorted in the given order.
    /// </summary>
    public static DoubleVector Sort( DoubleVector data, SortingType order )
    {
      double[] values = new double[data.Length];
      for ( int i = 0; i < values.Length; i++ )
        values[i] = data[i];
      return new DoubleVector( Sort( values, order ) );
    }

    /// <summary>
    /// Returns a copy of the array sorted in the given order.
    /// </summary>
    public static double[] Sort( double[] data, SortingType order )
    {
      double[] result = (double[])data.Clone();
      Array.Sort( result );
      if ( order == SortingType.Descending )
        Array.Reverse( result );
      return result;
    }

    /// <summary>
    /// Returns a copy of the array sorted in the given order.
    /// </summary>
    public static int[] Sort( int[] data, SortingType order )
    {
      int[] result = (int[])data.Clone();
      Array.Sort( result );
      if ( order == SortingType.Descending )
        Array.Reverse( result );
      return result;
    }

    /// <summary>
    /// Returns a copy of the column, of the same type, sorted in the given order. The elements
    /// are compared as the column stores them.
    /// </summary>
    public static IDFColumn Sort( IDFColumn data, SortingType order )
    {
      object[] values = new object[data.Count];
      data.CopyTo( values, 0 );
      Array.Sort( values );
      if ( order == SortingType.Descending )
        Array.Reverse( values );
      IDFColumn result = (IDFColumn)data.Clone();
      for ( int i = 0; i < values.Length; i++ )
        result[i] = values[i];
      return result;
    }

    #endregion Sort

    #region Variance and standard deviation

    /// <summary>
    /// Returns the variance of the vector: the sum of squared deviations from the mean divided
    /// by n (biased) or n - 1 (unbiased).
    /// </summary>
    /// <exception cref="InvalidArgumentException">The vector is empty.</exception>
    public static double Variance( DoubleVector data, BiasType type )
    {
      if ( data.Length == 0 )
      {
        throw new InvalidArgumentException( "Data in variance method has zero length." );
      }
      double mean = 0;
      for ( int i = 0; i < data.Length; i++ )
        mean += data[i];
      mean /= data.Length;
      double sum = 0;
      for ( int i = 0; i < data.Length; i++ )
        sum += ( data[i] - mean ) * ( data[i] - mean );
      if ( type == BiasType.Biased )
        return sum / data.Length;
      else
        return sum / ( data.Length - 1 );
    }

    /// <summary>
    /// Returns the variance of the vector: the sum of squared deviations from the mean divided
    /// by n (biased) or n - 1 (unbiased).
    /// </summary>
    /// <exception cref="InvalidArgumentException">The vector is empty.</exception>
    public static float Variance( FloatVector data, BiasType type )
    {
      if ( data.Length == 0 )
      {
        throw new InvalidArgumentException( "Data in variance method has zero length." );
      }
      double mean = 0;
      for ( int i = 0; i < data.Length; i++ )
        mean += data[i];
      mean /= data.Length;
      double sum = 0;
      for ( int i = 0; i < data.Length; i++ )
        sum += ( data[i] - mean ) * ( data[i] - mean );
      if ( type == BiasType.Biased )
        return (float)( sum / data.Length );
      else
        return (float)( sum / ( data.Length - 1 ) );
    }

    /// <summary>
    /// Returns the standard deviation of the vector, with the bias of
    /// <see cref="StatsSettings.Bias"/>.
    /// </summary>
    public static double StandardDeviation( DoubleVector data )
    {
      return Math.Sqrt( Variance( data, StatsSettings.Bias ) );
    }

    #endregion Variance and standard deviation

    #region NaNSkewness

    /// <summary>
    /// Returns the asymmetry coefficient of the column, ignoring missing values.
    /// </summary>
    /// <remarks>
    /// Computes the skewness of the non-missing elements with the algorithm of
    /// <see cref="Skewness(IDFColumn, BiasType)"/>.
    /// </remarks>
    /// <exception cref="InvalidArgumentException">Fewer than three non-missing elements.</exception>
    public static double NaNSkewness( IDFColumn data, BiasType type )
    {
      ArrayList indices = new ArrayList();
      for ( int i = 0; i < data.Count; i++ )
      {
        if ( !data.IsMissing( i ) )
          indices.Add( i );
      }
      if ( indices.Count < 3 )
      {
        throw new InvalidArgumentException(
          "NaNSkewness requires at least three non-NaN elements." );
      }

      double[] values = new double[indices.Count];
      if ( data is DFNumericColumn )
      {
        DFNumericColumn col = (DFNumericColumn)data;
        for ( int i = 0; i < values.Length; i++ )
          values[i] = col[(int)indices[i]];
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn col = (DFIntColumn)data;
        for ( int i = 0; i < values.Length; i++ )
          values[i] = col[(int)indices[i]];
      }
      else
      {
        try
        {
          for ( int i = 0; i < values.Length; i++ )
            values[i] = ConvertToDouble( data[(int)indices[i]] );
        }
        catch ( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNSkewness", DOUBLE, e );
        }
      }
      return NaNSkewness( values, type );
    }

    #endregion NaNSkewness
  }
}
