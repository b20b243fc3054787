using System;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {

  /// <summary>
  ///Provides a collection of numeric and statistical functions and
  ///utilities.
  ///</summary>
  public partial class StatsFunctions : NMathFunctions {

    /// <summary>
    /// Computes the geometric mean of the data, ignoring missing values. The
    /// geometric mean is the Nth root of the product of the N non-missing
    /// values in the data set.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> geometric mean value.</returns>
    /// <exception cref="InvalidArgumentException">Data contains no non-missing values.</exception>
    public static double NaNGeometricMean( IDFColumn data ) {
      int n = 0;
      double product = 1.0;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            product *= column[i];
            n++;
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            product *= column[i];
            n++;
          }
        }
      }
      else {
        try {
          for ( int i = 0; i < data.Count; i++ ) {
            if ( !data.IsMissing(i) ) {
              product *= ConvertToDouble( data[i] );
              n++;
            }
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "NaNGeometricMean", DOUBLE, e );
        }
      }
      // The product stays 1.0 when nothing is counted, so this check keeps an empty or all-missing
      // column from returning 1.0.
      if ( n == 0 ) {
        throw new InvalidArgumentException( "NaNGeometricMean requires at least one value in the data." );
      }
      // The Nth root of the running product. For {2, 8}, the product is 16, n is 2 and 16^(1/2) =
      // 4. The product is formed in full before the root is taken, so long or large inputs can
      // overflow to infinity or underflow to zero.
      return Math.Pow( product, 1.0 / n );
    }


    /// <overloads>
    /// <summary>
    /// Computes the harmonic mean of the data.
    /// </summary>
    /// <remarks>
    ///
    /// <para>
    /// Use the
    /// <see cref="NaNHarmonicMean(IDFColumn)"/>,
    /// <see cref="NaNHarmonicMean(DoubleVector)"/>, or
    /// <see cref="NaNHarmonicMean(double[])"/> functions for data with
    /// NaN values.
    /// </para>
    ///
    /// </remarks>
    /// </overloads>
    /// <summary>
    /// Computes the harmonic mean of the data.  The harmonic mean is the
    /// number of values in the data set divided by the sum of the reciprocals
    /// of each value.  Use <see cref="NaNHarmonicMean(DoubleVector)"/>
    /// for data possibly having missing values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> harmonic mean value.</returns>
    public static double HarmonicMean ( DoubleVector data ) {

      // 1.0 / data yields the vector of reciprocals, which is then summed. For {1, 2, 4}: 3 / (1 +
      // 0.5 + 0.25) = 3 / 1.75 ≈ 1.714.
      return data.Length / NMathFunctions.Sum( 1.0 / data );
    }
    /// <summary>
    /// Computes the harmonic mean of the data.  The harmonic mean is the
    /// number of values in the data set divided by the sum of the reciprocals
    /// of each value.  Use <see cref="NaNHarmonicMean(double[])"/>
    /// for data possibly having missing values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> harmonic mean value.</returns>
    public static double HarmonicMean ( double[] data ) {
      double reci_sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        // A zero element gives 1.0 / 0.0 = infinity, so the result goes to 0. An empty array gives
        // 0 / 0.0 = NaN.
        reci_sum += 1.0 / data[i];
      }
      return data.Length / reci_sum;
    }
    /// <summary>
    /// Computes the harmonic mean of the data.  The harmonic mean is the
    /// number of values in the data set divided by the sum of the reciprocals
    /// of each value.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> harmonic mean value.</returns>
    public static double HarmonicMean( int[] data ) {
      double rsum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        // 1.0 is a double, so the reciprocal of an int is computed in floating point and not
        // truncated by integer division.
        rsum += 1.0 / data[i];
      }
      return data.Length / rsum;
    }
    /// <summary>
    /// Computes the harmonic mean of the data.  The harmonic mean is the
    /// number of values in the data set divided by the sum of
    /// the reciprocals of each value.  Use
    /// <see cref="NaNHarmonicMean(IDFColumn)"/> for data that could have
    /// missing values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> harmonic mean value.</returns>
    public static double HarmonicMean( IDFColumn data ) {
      double total = 0.0;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          total += 1.0 / column[i];
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          total += 1.0 / column[i];
        }
      }
      else {
        try {
          for ( int i = 0; i < data.Count; i++ ) {
            total += 1.0 / ConvertToDouble( data[i] );
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "HarmonicMean", DOUBLE, e );
        }
      }
      // The divisor counts every entry, so all of them must take part in the sum above.
      return data.Count / total;
    }
    /// <summary>
    /// Computes the harmonic mean of the data, ignoring NaN values.  The
    /// harmonic mean is the number of values in the data set divided by the
    /// sum of the reciprocals of each value.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> harmonic mean value.</returns>
    public static double NaNHarmonicMean( DoubleVector data ) {
      double rsum = 0.0;
      int count = 0;
      for ( int i = 0; i < data.Length; i++ ) {
        if ( !double.IsNaN( data[i] ) ) {
          rsum += 1.0 / data[i];
          count++;
        }
      }
      // count excludes NaN entries so the divisor matches the terms summed. With no such entries
      // this returns 0 / 0.0 = NaN.
      return count / rsum;
    }
    /// <summary>
    /// Computes the harmonic mean of the data, ignoring NaN values.  The
    /// harmonic mean is the number of values in the data set divided by the
    /// sum of the reciprocals of each value.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> harmonic mean value.</returns>
    public static double NaNHarmonicMean ( double[] data ) {
      double rsum = 0.0;
      int count = 0;
      for ( int i = 0; i < data.Length; i++ ) {
        if ( !Double.IsNaN( data[i] ) ) {
          rsum += 1.0 / data[i];
          count++;
        }
      }
      return count / rsum;
    }
    /// <summary>
    /// Computes the harmonic mean of the data, ignoring missing values.  The
    /// harmonic mean is the number of values in the data set divided by the
    /// sum of the reciprocals of each value.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> harmonic mean value.</returns>
    public static double NaNHarmonicMean( IDFColumn data ) {
      double sum = 0.0;
      int count = 0;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            sum += 1.0 / column[i];
            count++;
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            sum += 1.0 / column[i];
            count++;
          }
        }
      }
      else {
        try {
          for ( int i = 0; i < data.Count; i++ ) {
            if ( !data.IsMissing(i) ) {
              sum += 1.0 / ConvertToDouble( data[i] );
              count++;
            }
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "NaNHarmonicMean", DOUBLE, e );
        }
      }
      // Missing entries are left out of both count and sum. An all-missing column gives NaN.
      return count / sum;
    }


    /// <overloads>
    /// <summary>
    /// Computes the weighted mean of the data.
    /// </summary>
    /// <remarks>
    ///
    /// <para>
    /// The weights and data must have the same number of values.
    /// </para>
    ///
    /// </remarks>
    /// </overloads>

    /// <summary>
    /// Computes the weighted mean of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="weights">The weights.</param>
    /// <returns><c>double</c> weighted mean value.</returns>
    public static double WeightedMean( DoubleVector data, DoubleVector weights ) {
      // The lengths must match because the loop indexes weights by data position.
      if ( data.Length != weights.Length ) {
        throw new MismatchedSizeException( "Weighted mean", data.Length, weights.Length );
      }
      double sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        sum += data[i] * weights[i];
      }
      // The divisor is the total weight. For data {1, 3} and weights {1, 3}: (1 + 9) / 4 = 2.5.
      // Weights that total zero give a division by zero.
      return sum / NMathFunctions.Sum( weights );
    }
    /// <summary>
    /// Computes the weighted mean of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="weights">The weights.</param>
    /// <returns><c>double</c> weighted mean value.</returns>
    public static double WeightedMean( double[] data, int[] weights ) {
      if ( data.Length != weights.Length ) {
        throw new MismatchedSizeException( "Weighted mean", data.Length, weights.Length );
      }
      double wsum = 0.0;
      double sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        // The product is computed as double because data is double, so int weights are widened
        // first.
        wsum += data[i] * weights[i];
        sum += weights[i];
      }
      return wsum / sum;
    }
    /// <summary>
    /// Computes the weighted mean of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="weights">The weights.</param>
    /// <returns><c>double</c> weighted mean value.</returns>
    public static double WeightedMean( int[] data, double[] weights ) {
      if ( data.Length != weights.Length ) {
        throw new MismatchedSizeException( "Weighted mean", data.Length, weights.Length );
      }
      double datasum = 0.0;
      double sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        datasum += data[i] * weights[i];
        sum += weights[i];
      }
      return datasum / sum;
    }
    /// <summary>
    /// Computes the weighted mean of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="weights">The weights.</param>
    /// <returns><c>double</c> weighted mean value.</returns>
    public static double WeightedMean( int[] data, int[] weights ) {
      if ( data.Length != weights.Length ) {
        throw new MismatchedSizeException( "Weighted mean", data.Length, weights.Length );
      }
      double datasum = 0.0;
      double sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        // int * int is computed in integer arithmetic and only then added to the double, so very
        // large products can wrap around before the addition.
        datasum += data[i] * weights[i];
        sum += weights[i];
      }
      return datasum / sum;
    }
    /// <summary>
    /// Computes the weighted mean of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="weights">The weights.</param>
    /// <returns><c>double</c> weighted mean value.</returns>
    public static double WeightedMean( double[] data, double[] weights ) {
      if ( data.Length != weights.Length ) {
        throw new MismatchedSizeException( "Weighted mean", data.Length, weights.Length );
      }
      double datasum = 0.0;
      double sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        datasum += data[i] * weights[i];
        sum += weights[i];
      }
      return datasum / sum;
    }
    /// <summary>
    /// Computes the weighted mean of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="weights">The weights.</param>
    /// <returns><c>double</c> weighted mean value.</returns>
    public static double WeightedMean( IDFColumn data, IDFColumn weights ) {
      // The counts must match; every branch below indexes weights by the data position.
      if ( data.Count != weights.Count ) {
        throw new MismatchedSizeException( "Weighted mean", data.Count, weights.Count );
      }
      double datasum = 0.0;
      double sum = 0.0;
      // One try covers all branches, so a conversion failure in either data or weights is reported
      // as a WeightedMean format error.
      try {
        if ( data is DFNumericColumn ) {
          DFNumericColumn column = (DFNumericColumn) data;
          if ( weights is DFNumericColumn ) {
            DFNumericColumn weightsColumn = (DFNumericColumn) weights;
            for ( int i = 0; i < column.Count; i++ ) {
              datasum += column[i] * weightsColumn[i];
              sum += weightsColumn[i];
            }
          }
          else if ( weights is DFIntColumn ) {
            DFIntColumn weightsColumn = (DFIntColumn) weights;
            for ( int i = 0; i < column.Count; i++ ) {
              datasum += column[i] * weightsColumn[i];
              sum += weightsColumn[i];
            }
          }
          else {
            for ( int i = 0; i < column.Count; i++ ) {
              double x = ConvertToDouble( weights[i] );
              datasum += column[i] * x;
              sum += x;
            }
          }
        }
        else if ( data is DFIntColumn ) {
          DFIntColumn column = (DFIntColumn) data;
          if ( weights is DFNumericColumn ) {
            DFNumericColumn weightsColumn = (DFNumericColumn) weights;
            for ( int i = 0; i < column.Count; i++ ) {
              datasum += column[i] * weightsColumn[i];
              sum += weightsColumn[i];
            }
          }
          else if ( weights is DFIntColumn ) {
            DFIntColumn weightsColumn = (DFIntColumn) weights;
            for ( int i = 0; i < column.Count; i++ ) {
              datasum += column[i] * weightsColumn[i];
              sum += weightsColumn[i];
            }
          }
          else {
            for ( int i = 0; i < column.Count; i++ ) {
              double x = ConvertToDouble( weights[i] );
              datasum += column[i] * x;
              sum += x;
            }
          }
        }
        else {
          if ( weights is DFNumericColumn ) {
            DFNumericColumn weightsColumn = (DFNumericColumn) weights;
            for ( int i = 0; i < data.Count; i++ ) {
              datasum += ConvertToDouble( data[i] ) * weightsColumn[i];
              sum += weightsColumn[i];
            }
          }
          else if ( weights is DFIntColumn ) {
            DFIntColumn weightsColumn = (DFIntColumn) weights;
            for ( int i = 0; i < data.Count; i++ ) {
              datasum += ConvertToDouble( data[i] ) * weightsColumn[i];
              sum += weightsColumn[i];
            }
          }
          else {
            for ( int i = 0; i < data.Count; i++ ) {
              double x = ConvertToDouble( weights[i] );
              datasum += ConvertToDouble( data[i] ) * x;
              sum += x;
            }
          }
        }
      }
      catch ( FormatException e ) {
        throw new NMathFormatConvertException( "WeightedMean", DOUBLE, e );
      }
      return datasum / sum;
    }


    /// <overloads>
    /// <summary>
    /// Computes the mean deviation of the data.
    /// </summary>
    /// <remarks>
    ///
    /// <para>
    /// Data cannot contain missing values.  To compute the mean deviation of
    /// data with missing values, use
    /// <see cref="NaNMeanDeviation(DoubleVector)"/>,
    /// <see cref="NaNMeanDeviation(double[])"/>, or
    /// <see cref="NaNMeanDeviation(IDFColumn)"/>.
    /// </para>
    ///
    /// </remarks>
    /// </overloads>
    /// <summary>
    /// Computes the mean deviation of the data. The mean deviation is
    /// the average of absolute values of the differences between all
    /// <c>data</c> values and the mean value of the data.
    /// Use
    /// <see cref="NaNMeanDeviation(DoubleVector)"/>,
    /// <see cref="NaNMeanDeviation(double[])"/>, or
    /// <see cref="NaNMeanDeviation(IDFColumn)"/>
    /// for data possibly having missing values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> mean deviation.</returns>
    public static double MeanDeviation( DoubleVector data ) {
      // The empty check comes first because the mean below would otherwise be 0/0 = NaN.
      if ( data.Length == 0 ) {
        throw new InvalidArgumentException( "MeanDeviation requires at least one value in the data." );
      }
      // Two passes: the mean must be known before the absolute deviations can be summed. For {1,
      // 2, 6}: mean 3, deviations 2, 1, 3, result 2.
      double mean = NMathFunctions.Sum(data)/data.Length;
      double e = 0.0;
      for (int i = 0; i < data.Length; i++) {
        e += Math.Abs(data[i] - mean);
      }
      return e / data.Length;
    }
    /// <summary>
    /// Computes the mean deviation of the data. The mean deviation is
    /// the average of absolute values of the differences between all
    /// <c>data</c> values and the mean value of the data.
    /// Use
    /// <see cref="NaNMeanDeviation(double[])"/>,
    /// or
    /// <see cref="NaNMeanDeviation(IDFColumn)"/>
    /// for data possibly having missing values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> mean deviation.</returns>
    public static double MeanDeviation(int[] data) {
      if ( data.Length == 0 ) {
        throw new InvalidArgumentException( "MeanDeviation requires at least one value in the data." );
      }
      double sum = 0.0;
      for (int i = 0; i < data.Length; i++) {
        sum += data[i];
      }
      double mean = sum / data.Length;
      sum = 0.0;
      for (int i = 0; i < data.Length; i++) {
        // mean is double, so data[i] - mean is computed in floating point with no int overflow.
        sum += Math.Abs(data[i] - mean);
      }
      return sum / data.Length;
    }
    /// <summary>
    /// Computes the mean deviation of the data. The mean deviation is
    /// the average of absolute values of the differences between all
    /// <c>data</c> values and the mean value of the data.
    /// Use
    /// <see cref="NaNMeanDeviation(double[])"/>,
    /// or
    /// <see cref="NaNMeanDeviation(IDFColumn)"/>
    /// for data possibly having missing values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> mean deviation.</returns>
    public static double MeanDeviation( double[] data ) {
      if ( data.Length == 0 ) {
        throw new InvalidArgumentException( "MeanDeviation requires at least one value in the data." );
      }
      double sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        sum += data[i];
      }
      double mean = sum / data.Length;
      sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        sum += Math.Abs( data[i] - mean );
      }
      return sum / data.Length;
    }
    /// <summary>
    /// Computes the mean deviation of the data. The mean deviation is
    /// the average of absolute values of the differences between all
    /// <c>data</c> values and the mean value of the data.
    /// Use
    /// <see cref="NaNMeanDeviation(IDFColumn)"/>
    /// for data possibly having missing values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> mean deviation.</returns>
    public static double MeanDeviation( IDFColumn data ) {
      if ( data.Count == 0 ) {
        throw new InvalidArgumentException( "MeanDeviation requires at least one value in the data." );
      }
      double sum = 0.0;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          sum += column[i];
        }
        double mean = sum / column.Count;
        // sum is reused as the deviation accumulator, so it must be reset after the mean is taken.
        sum = 0.0;
        for ( int i = 0; i < column.Count; i++ ) {
          sum += Math.Abs( column[i] - mean );
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          sum += column[i];
        }
        double mean = sum / column.Count;
        sum = 0.0;
        for ( int i = 0; i < column.Count; i++ ) {
          sum += Math.Abs( column[i] - mean );
        }
      }
      else {
        try {
          for ( int i = 0; i < data.Count; i++ ) {
            sum += ConvertToDouble( data[i] );
          }
          double mean = sum / data.Count;
          sum = 0.0;
          for ( int i = 0; i < data.Count; i++ ) {
            sum += Math.Abs( ConvertToDouble( data[i] ) - mean );
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "MeanDeviation", DOUBLE, e );
        }
      }
      // Every branch leaves the deviation sum in sum, so one division serves all column types.
      return sum / data.Count;
    }


    /// <overloads>
    /// <summary>
    /// Computes the mean deviation of the data.
    /// </summary>
    /// <remarks>
    ///
    /// <para>
    /// <see cref="NaNMeanDeviation(DoubleVector)"/>,
    /// <see cref="NaNMeanDeviation(double[])"/>, and
    /// <see cref="NaNMeanDeviation(IDFColumn)"/>
    /// compute the mean deviation for data objects with missing values.
    /// If the data contains no missing values, compute the mean deviation using
    /// <see cref="MeanDeviation(DoubleVector)"/>, <see cref="MeanDeviation(double[])"/>,
    /// or <see cref="MeanDeviation(IDFColumn)"/>.
    /// </para>
    ///
    /// </remarks>
    /// </overloads>
    /// <summary>
    /// Computes the mean deviation of the data.  The mean deviation is
    /// the average of absolute values of the differences between all
    /// <c>data</c> values and the mean value of the data.  NaN values
    /// are ignored.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> mean deviation.</returns>
    public static double NaNMeanDeviation ( DoubleVector data) {
      int n = 0;
      // The mean comes from NMathFunctions.NaNMean, so NaN entries are excluded from both the mean
      // and the deviation sum.
      double mean = NMathFunctions.NaNMean(data);
      double total = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        if ( !Double.IsNaN( data[i] ) ) {
          total += Math.Abs( data[i] - mean );
          n++;
        }
      }
      // n counts only non-NaN entries. With no such entries, 0/0 returns NaN and no exception is
      // thrown.
      return total / n;
    }
    /// <summary>
    /// Computes the mean deviation of the data.  The mean deviation is
    /// the average of absolute values of the differences between all
    /// <c>data</c> values and the mean value of the data.  This
    /// method can handle data with missing values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> mean deviation.</returns>
    /// <exception cref="InvalidArgumentException">Data contains all missings.</exception>
    public static double NaNMeanDeviation( double[] data ) {
      int n = 0;
      double total = 0.0;
      for (int i = 0; i < data.Length; i++) {
        if ( !double.IsNaN( data[i] ) ) {
          total += data[i];
          n++;
        }
      }
      // When n is 0 this division gives NaN and the second pass adds nothing; the n == 0 check
      // below still throws before that NaN is returned.
      double mean = total / n;
      total = 0.0;
      for (int i = 0; i < data.Length; i++) {
        if ( !double.IsNaN( data[i] ) ) {
          total += Math.Abs(data[i] - mean);
        }
      }
      // This check runs after both passes, so an all-NaN array still reaches the throw, not a NaN
      // result.
      if ( n == 0 ) {
        throw new InvalidArgumentException( "NaNMeanDeviation requires at least one non-NaN in the data." );
      }
      return total / n;
    }
    /// <summary>
    /// Computes the mean deviation of the data.  The mean deviation is
    /// the average of absolute values of the differences between all
    /// <c>data</c> values and the mean value of the data.
    /// This method can handle data with missing values.  All values in the
    /// data may not be missing or an InvalidArgumentException will be thrown.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> mean deviation.</returns>
    /// <exception cref="InvalidArgumentException">Data contains all missings.</exception>
    public static double NaNMeanDeviation( IDFColumn data ) {
      int n = 0;
      double total = 0.0;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            total += column[i];
            n++;
          }
        }
        double mean = total / n;
        total = 0.0;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            total += Math.Abs( column[i] - mean );
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            total += column[i];
            n++;
          }
        }
        double mean = total / n;
        total = 0.0;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            total += Math.Abs( column[i] - mean );
          }
        }
      }
      else {
        try {
          for ( int i = 0; i < data.Count; i++ ) {
            if ( !data.IsMissing(i) ) {
              total += ConvertToDouble( data[i] );
              n++;
            }
          }
          double mean = total / n;
          total = 0.0;
          for ( int i = 0; i < data.Count; i++ ) {
            if ( !data.IsMissing(i) ) {
              total += Math.Abs( ConvertToDouble( data[i] ) - mean );
            }
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "NaNMeanDeviation", DOUBLE, e );
        }
      }
      // One check covers all three branches, because every branch leaves n at 0 when all values
      // are missing.
      if ( n == 0 ) {
        throw new InvalidArgumentException( "NaNMeanDeviation requires at least one value in the data." );
      }
      return total / n;
    }


    /// <summary>
    /// Computes the median of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median value.</returns>
    public static double Median(double[] data) {
      double[] sorted = Sort(data);
      // t is the fractional middle position. For length 4, t = 1.5, so i = 1 and j = 2 and the
      // result is the average of sorted[1] and sorted[2]. For length 5, t = 2 and i == j, so
      // sorted[2] is returned.
      double t = 0.5 * (sorted.Length - 1);
      int i = (int)Math.Floor(t);
      int j = (int)Math.Ceiling(t);
      if (i == j)
        return sorted[i];
      // The expression interpolates between the two middle elements. With t - i always 0.5 here,
      // {1,3,4,9} gives 3 + 0.5 * (4 - 3) = 3.5.
      return sorted[i] + (t - i) * (sorted[j] - sorted[i]);
    }
    /// <summary>
    /// Computes the median of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median value.</returns>
    public static double Median(int[] data) {
      int[] sorted = Sort(data);
      // Same middle position as the double overload. The int difference on the next lines is
      // widened by the double factor, so {2,5} gives 2 + 0.5 * 3 = 3.5.
      double t = 0.5 * (sorted.Length - 1);
      int i = (int)Math.Floor(t);
      int j = (int)Math.Ceiling(t);
      if (i == j)
        return sorted[i];
      return sorted[i] + (t - i) * (sorted[j] - sorted[i]);
    }
    /// <summary>
    /// Computes the median of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median value.</returns>
    public static double Median(IDFColumn data) {
      if ( data is DFNumericColumn ) {
        // The column is sorted before indexing, so the middle positions below refer to ordered
        // values.
        DFNumericColumn column = (DFNumericColumn) Sort(data);
        double t = 0.5 * (column.Count - 1);
        int i = (int)Math.Floor(t);
        int j = (int)Math.Ceiling(t);
        if (i == j)
          return column[i];
        return column[i] + (t - i) * (column[j] - column[i]);
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) Sort(data);
        double t = 0.5 * (column.Count - 1);
        int i = (int)Math.Floor(t);
        int j = (int)Math.Ceiling(t);
        if (i == j)
          return column[i];
        return column[i] + (t - i) * (column[j] - column[i]);
      }
      else {
        // Columns of other types are copied into a double array and passed to the double[]
        // overload, so they share one median rule.
        double[] temp = new double[data.Count];
        for ( int i = 0; i < temp.Length; i++ ) {
          try {
            temp[i] = ConvertToDouble( data[i] );
          }
          catch ( FormatException e ) {
            throw new NMathFormatConvertException( "Median", DOUBLE, e );
          }
        }
        return StatsFunctions.Median( temp );
      }

    }


    /// <summary>
    /// Computes the median deviation from the mean.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median deviation from the mean.</returns>
    public static double MedianDeviationFromMean ( DoubleVector data ) {
      if (data.Length == 0) {
        throw new InvalidArgumentException("MedianDeviationFromMean requires at least one data element." );
      }
      double sum = 0.0;
      for (int i = 0; i < data.Length; i++) {
        sum += data[i];
      }
      // The deviations are taken from the arithmetic mean, then their median is returned. For {1,
      // 2, 9}: mean 4, deviations 3, 2, 5, median 3.
      double mean = sum / data.Length;
      double[] deviations = new double[data.Length];
      for (int i = 0; i < deviations.Length; i++) {
        deviations[i] = Math.Abs(data[i] - mean);
      }
      return Median(deviations);
    }
    /// <summary>
    /// Computes the median deviation from the mean.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median deviation from the mean.</returns>
    public static double MedianDeviationFromMean(double[] data) {
      if ( data.Length == 0 ) {
        throw new InvalidArgumentException( "MedianDeviationFromMean requires at least one data element." );
      }
      double sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        sum += data[i];
      }
      double mean = sum / data.Length;
      double[] deviations = new double[data.Length];
      for ( int i = 0; i < deviations.Length; i++ ) {
        deviations[i] = Math.Abs( data[i] - mean );
      }
      return Median( deviations );
    }
    /// <summary>
    /// Computes the median deviation from the mean.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median deviation from the mean.</returns>
    public static double MedianDeviationFromMean(int[] data) {
      if (data.Length == 0) {
        throw new InvalidArgumentException("MedianDeviationFromMean requires at least one data element.");
      }
      double sum = 0.0;
      for ( int i = 0; i < data.Length; i++ ) {
        sum += data[i];
      }
      double mean = sum / data.Length;
      double[] deviations = new double[data.Length];
      for (int i = 0; i < deviations.Length; i++) {
        deviations[i] = Math.Abs(data[i] - mean);
      }
      return Median(deviations);
    }
    /// <summary>
    /// Computes the median deviation from the mean.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median deviation from the mean.</returns>
    public static double MedianDeviationFromMean( IDFColumn data ) {
      if ( data.Count == 0 ) {
        throw new InvalidArgumentException( "MedianDeviationFromMean requires at least one data element." );
      }
      double sum = 0.0;
      double mean;
      double[] deviations;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          sum += column[i];
        }
        mean = sum / column.Count;
        deviations = new double[column.Count];
        for ( int i = 0; i < deviations.Length; i++ ) {
          deviations[i] = Math.Abs( column[i] - mean );
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          sum += column[i];
        }
        mean = sum / column.Count;
        deviations = new double[column.Count];
        for ( int i = 0; i < deviations.Length; i++ ) {
          deviations[i] = Math.Abs( column[i] - mean );
        }
      }
      else {
        try {
          for ( int i = 0; i < data.Count; i++ ) {
            sum += ConvertToDouble( data[i] );
          }
          mean = sum / data.Count;
          deviations = new double[data.Count];
          for ( int i = 0; i < deviations.Length; i++ ) {
            deviations[i] = Math.Abs( ConvertToDouble( data[i] ) - mean );
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "MedianDeviationFromMean", DOUBLE, e );
        }
      }
      // deviations is assigned on every path that does not throw, so the compiler accepts its use
      // here.
      return Median( deviations );
    }


    /// <summary>
    /// Computes the median deviation from the median.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median deviation from median.</returns>
    public static double MedianDeviationFromMedian(DoubleVector data) {
      // The centre comes from the NMathFunctions median, but the deviations use this class's
      // double[] Median.
      double median = NMathFunctions.Median( data );
      double[] deviations = new double[data.Length];
      for (int i = 0; i < deviations.Length; i++) {
        deviations[i] = Math.Abs(data[i] - median);
      }
      return Median(deviations);
    }
    /// <summary>
    /// Computes the median deviation from the median.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median deviation from median.</returns>
    public static double MedianDeviationFromMedian(double[] data) {
      // There is no empty check here, so an empty array fails when Median indexes its sorted copy.
      double median = Median( data );
      double[] deviations = new double[data.Length];
      for ( int i = 0; i < deviations.Length; i++ ) {
        deviations[i] = Math.Abs( data[i] - median );
      }
      return Median( deviations );
    }
    /// <summary>
    /// Computes the median deviation from the median.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median deviation from median.</returns>
    public static double MedianDeviationFromMedian(int[] data) {
      double median = Median(data);
      double[] deviations = new double[data.Length];
      for (int i = 0; i < deviations.Length; i++) {
        deviations[i] = Math.Abs(data[i] - median);
      }
      return Median(deviations);
    }
    /// <summary>
    /// Computes the median deviation from the median.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> median deviation from median.</returns>
    public static double MedianDeviationFromMedian( IDFColumn data ) {
      // Median works on a sorted copy, and the deviations below index the unsorted data, so each
      // deviation lines up with its own entry.
      double median = Median( data );
      double[] deviations = new double[data.Count];
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        for ( int i = 0; i < deviations.Length; i++ ) {
          deviations[i] = Math.Abs( column[i] - median );
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        for ( int i = 0; i < deviations.Length; i++ ) {
          deviations[i] = Math.Abs( column[i] - median );
        }
      }
      else {
        try {
          for ( int i = 0; i < deviations.Length; i++ ) {
            deviations[i] = Math.Abs( ConvertToDouble( data[i] ) - median );
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "MedianDeviationFromMedian", DOUBLE, e );
        }
      }
      return Median( deviations );
    }


    /// <summary>
    /// Returns the index of the minimum absolute value of the data. If there
    /// are multiple occurrences of the minimum absolute value, the index of the
    /// first occurrence is returned.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>int</c> index of the minimal absolute value.</returns>
    public static int MinAbsIndex(double[] data) {
      // The seed is Double.MaxValue, so any finite element replaces it. An empty array returns -1.
      // NaN entries never pass the strict comparison.
      double m = Double.MaxValue;
      int index = -1;
      for (int i = 0; i < data.Length; i++) {
        double v = Math.Abs(data[i]);
        // The strict < keeps the first index when absolute values tie.
        if (v < m) {
          index = i;
          m = v;
        }
      }
      return index;
    }
    /// <summary>
    /// Returns the index of the minimum absolute value of the data. If there
    /// are multiple occurrences of the minimum absolute value, the index of the
    /// first occurrence is returned.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>int</c> index of the minimal absolute value.</returns>
    public static int MinAbsIndex(int[] data) {
      // Int32.MaxValue is a valid absolute value but the seed is never replaced by it: with all
      // elements equal to ±Int32.MaxValue, the strict < never passes and -1 is returned.
      int m = Int32.MaxValue;
      int index = -1;
      for (int i = 0; i < data.Length; i++) {
        // Math.Abs(Int32.MinValue) throws OverflowException, so such an element cannot be
        // processed.
        int v = Math.Abs(data[i]);
        if (v < m) {
          index = i;
          m = v;
        }
      }
      return index;
    }
    /// <summary>
    /// Returns the index of the minimum absolute value of the data. If there
    /// are multiple occurrences of the minimum absolute value, the index of the
    /// first occurrence is returned.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>int</c> index of the minimal absolute value.</returns>
    public static int MinAbsIndex( IDFColumn data ) {
      // -1 stays as the result when the column is empty or no entry beats the seed.
      int index = -1;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        double m = Double.MaxValue;
        for ( int i = 0; i < column.Count; i++ ) {
          double v = Math.Abs( column[i] );
          if ( v < m ) {
            index = i;
            m = v;
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        int m = Int32.MaxValue;
        for ( int i = 0; i < column.Count; i++ ) {
          int v = Math.Abs( column[i] );
          if ( v < m ) {
            index = i;
            m = v;
          }
        }
      }
      else {
        double m = Double.MaxValue;
        try {
          for ( int i = 0; i < data.Count; i++ ) {
            double v = Math.Abs( ConvertToDouble( data[i] ) );
            if ( v < m ) {
              index = i;
              m = v;
            }
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "MinAbsIndex", DOUBLE, e );
        }
      }
      return index;
    }


    /// <summary>
    /// Returns the index of the minimum absolute value of the data. If there
    /// are multiple occurrences of the minimum absolute value, the index of the
    /// first occurrence is returned.
    /// </summary>
    /// <remarks>
    /// NaN values are ignored.
    /// </remarks>
    /// <param name="data">The data.</param>
    /// <returns><c>int</c> index of the minimal absolute value.</returns>
    public static int NaNMinAbsIndex( DoubleVector data ) {
      double m = Double.MaxValue;
      int index = -1;
      for ( int i = 0; i < data.Length; i++ ) {
        if ( !Double.IsNaN( data[i] ) ) {
          double v = Math.Abs( data[i] );
          if ( v < m ) {
            index = i;
            m = v;
          }
        }
      }
      // -1 is returned when every element is NaN or the vector is empty.
      return index;
    }
    /// <summary>
    /// Returns the index of the minimum absolute value of the data. If there
    /// are multiple occurrences of the minimum absolute value, the index of the
    /// first occurrence is returned. NaN values are ignored.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>int</c> index of the minimal absolute value.</returns>
    public static int NaNMinAbsIndex( double[] data ) {
      double m = Double.MaxValue;
      int index = -1;
      for ( int i = 0; i < data.Length; i++ ) {
        if ( !double.IsNaN( data[i] ) ) {
          double v = Math.Abs( data[i] );
          if ( v < m ) {
            index = i;
            m = v;
          }
        }
      }
      return index;
    }
    /// <summary>
    /// Returns the index of the minimum absolute value of the data. If there
    /// are multiple occurrences of the minimum absolute value, the index of the
    /// first occurrence is returned.
    /// </summary>
    /// <returns>
    /// <c>int</c> index of the minimal absolute value.
    /// </returns>
    /// <remarks>
    /// Missing values are ignored.
    /// </remarks>
    /// <param name="data">The data.</param>
    public static int NaNMinAbsIndex( IDFColumn data ) {
      int index = -1;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        double m = Double.MaxValue;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            double v = Math.Abs( column[i] );
            if ( v < m ) {
              index = i;
              m = v;
            }
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        int m = Int32.MaxValue;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            int v = Math.Abs( column[i] );
            if ( v < m ) {
              index = i;
              m = v;
            }
          }
        }
      }
      else {
        double m = Double.MaxValue;
        try {
          for ( int i = 0; i < data.Count; i++ ) {
            if ( !data.IsMissing(i) ) {
              double v = Math.Abs( ConvertToDouble( data[i] ) );
              if ( v < m ) {
                index = i;
                m = v;
              }
            }
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "NaNMinAbsIndex", DOUBLE, e );
        }
      }
      return index;
    }


    /// <summary>
    /// Computes the minimum absolute value of the data.
    /// </summary>
    /// <remarks>
    /// Use the
    /// <see cref="NaNMinAbsValue(IDFColumn)"/>,
    /// <see cref="NaNMinAbsValue(DoubleVector)"/>, or
    /// <see cref="NaNMinAbsValue(double[])"/> functions
    /// for data with NaN values.
    /// </remarks>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> minimum absolute value.</returns>
    public static double MinAbsValue(double[] data) {
      // The first element seeds the minimum, so at least one is required.
      if ( data.Length < 1 ) { throw new InvalidArgumentException( "Data must have at least one element." ); }
      double minVal = Math.Abs( data[0] );
      for ( int i = 1; i < data.Length; i++ ) {
        double absVal = Math.Abs( data[i] );
        // A NaN element never passes the < test, but a NaN in element 0 stays as the result.
        if ( absVal < minVal ) { minVal = absVal; }
      }
      return minVal;
    }
    /// <summary>
    /// Computes the minimum absolute value of the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> minimum absolute value.</returns>
    public static double MinAbsValue(int[] data) {
      if ( data.Length < 1 ) { throw new InvalidArgumentException( "Data must have at least one element." ); }
      int minVal = Math.Abs( data[0] );
      for ( int i = 1; i < data.Length; i++ ) {
        int absVal = Math.Abs( data[i] );
        if ( absVal < minVal ) { minVal = absVal; }
      }
      return minVal;
    }
    /// <summary>
    /// Computes the minimum absolute value of the data.
    /// </summary>
    /// <remarks>
    /// Use the
    /// <see cref="NaNMinAbsValue(IDFColumn)"/>,
    /// <see cref="NaNMinAbsValue(DoubleVector)"/>, or
    /// <see cref="NaNMinAbsValue(double[])"/> functions
    /// for data with NaN values.
    /// </remarks>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> minimum absolute value.</returns>
    public static double MinAbsValue(IDFColumn data) {
      // column[0] and data[0] seed every branch, so an empty column is rejected first.
      if ( data.Count < 1 ) { throw new InvalidArgumentException( "Data must have at least one element." ); }
      double minVal;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        minVal = Math.Abs( column[0] );
        for ( int i = 1; i < data.Count; i++ ) {
          double absVal = Math.Abs( column[i] );
          if ( absVal < minVal ) { minVal = absVal; }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        // An int accumulator is used so integer absolute values compare exactly; the result widens
        // to double only once, after the scan.
        int minValInt = Math.Abs( column[0] );
        for ( int i = 1; i < data.Count; i++ ) {
          int absVal = Math.Abs( column[i] );
          if ( absVal < minValInt ) { minValInt = absVal; }
        }
        minVal = minValInt;
      }
      else {
        try {
          minVal = Math.Abs( ConvertToDouble( data[0] ) );
          for ( int i = 1; i < data.Count; i++ ) {
            double absVal = Math.Abs( ConvertToDouble( data[i] ) );
            if ( absVal < minVal ) { minVal = absVal; }
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "MinAbsValue", DOUBLE, e );
        }
      }
      return minVal;
    }


    /// <summary>
    /// Computes the minimum absolute value of the data, ignoring NaN values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> minimum absolute value.</returns>
    public static double NaNMinAbsValue(DoubleVector data) {
      if ( data.Length < 1 ) { throw new InvalidArgumentException( "Data must have at least one element." ); }
      // The seed is taken from element 0 even if it is NaN; the IsNaN test below then lets the
      // first non-NaN value replace it. If every element is NaN, NaN is returned.
      double minVal = Math.Abs( (double) data[0] );
      for ( int i = 1; i < data.Length; i++ ) {
        double absVal = Math.Abs( (double) data[i] );
        if ( !Double.IsNaN( absVal ) ) {
          // Any comparison with NaN is false, so without the IsNaN test on minVal a NaN seed would
          // never be replaced.
          if ( Double.IsNaN( minVal ) || (double) absVal < minVal ) { minVal = absVal; }
        }
      }
      return minVal;
    }
    /// <summary>
    /// Computes the minimum absolute value of the data, ignoring NaN values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> minimum absolute value.</returns>
    public static double NaNMinAbsValue(double[] data) {
      if ( data.Length < 1 ) { throw new InvalidArgumentException( "Data must have at least one element." ); }
      // The seed may be NaN; the IsNaN test below lets the first non-NaN value replace it, and an
      // all-NaN array yields NaN.
      double minVal = Math.Abs( (double) data[0] );
      for ( int i = 1; i < data.Length; i++ ) {
        double absVal = Math.Abs( (double) data[i] );
        if ( !Double.IsNaN( absVal ) ) {
          if ( Double.IsNaN( minVal ) || (double) absVal < minVal ) { minVal = absVal; }
        }
      }
      return minVal;
    }
    /// <summary>
    /// Computes the minimum absolute value of the data, ignoring missing values.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>double</c> minimum absolute value.</returns>
    public static double NaNMinAbsValue( IDFColumn data ) {
      if ( data.Count < 1 ) { throw new InvalidArgumentException( "Data must have at least one element." ); }
      // Starting from NaN marks "no value seen yet"; if every entry is missing the loop never
      // assigns and NaN is returned.
      double minVal = Double.NaN;
      if ( data is DFNumericColumn ) {
        DFNumericColumn column = (DFNumericColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            double absVal = Math.Abs( column[i] );
            if ( Double.IsNaN( minVal ) || absVal<minVal ) { minVal = absVal; }
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn column = (DFIntColumn) data;
        for ( int i = 0; i < column.Count; i++ ) {
          if ( !column.IsMissing(i) ) {
            double absVal = Math.Abs( column[i] );
            if ( Double.IsNaN( minVal ) || absVal < minVal ) { minVal = absVal; }
          }
        }
      }
      else {
        try {
          for ( int i = 0; i < data.Count; i++ ) {
            if ( !data.IsMissing(i) ) {
              double absVal = Math.Abs( ConvertToDouble( data[i] ) );
              if ( Double.IsNaN( minVal ) || absVal < minVal ) { minVal = absVal; }
            }
          }
        }
        catch ( FormatException e ) {
          throw new NMathFormatConvertException( "NaNMinAbsValue", DOUBLE, e );
        }
      }
      return minVal;
    }


    /// <summary>
    /// Returns the index of the minimum value in the data vector. If more than
    /// one value is the minimum value, returns the index of the first occurences
    /// of the minimum value.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>int</c> index of the minimal value.</returns>
    public static int MinIndex(double[] data) {
      // The seed is Double.MaxValue with a strict <, so an empty array returns -1 and ties keep
      // the first index.
      double m = Double.MaxValue;
      int index = -1;
      for (int i = 0; i < data.Length; i++) {
        double v = data[i];
        if (v < m) {
          index = i;
          m = v;
        }
      }
      return index;
    }
    /// <summary>
    /// Returns the index of the minimum value in the data vector. If more than
    /// one value is the minimum value, returns the index of the first occurences
    /// of the minimum value.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns><c>int</c> index of the minimal value.</returns>
    public static int MinIndex(int[] data) {
      // With the Int32.MaxValue seed and strict <, an array holding only Int32.MaxValue returns
      // -1.
      int m = Int32.MaxValue;
      int index = -1;
      for (int i = 0; i < data.Length; i++) {
        int v = data[i];
        if (v < m) {
          index = i;
          m = v;
        }
      }
      return index;
    }
  } // StatsFunctions
} // CenterSpace.NMath.Stats
