using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Statistical, financial, and data management functions.
  /// </summary>
  /// <remarks>
  ///
  /// <para>
  /// NMath Stats Functions can be easily integrated into a
  /// .NET application.  These functions give you access to a wide
  /// variety of statistical tests, probability distributions and
  /// financial calculations.  Some examples of the internal
  /// capabilities include univariate and multivariate statistical
  /// functions, goodness-of-fit tests, probability density functions
  /// and discount functions.
  /// </para>
  ///
  /// <para>
  /// In addition to the basic data analysis and descriptive statistical
  /// classes, NMath Stats Functions also includes a powerful data frame
  /// class called <see cref="DataFrame"/>.  A data frame is similar
  /// to a data table in that it stores arbitrary, heterogeneously typed
  /// data across its columns.  However, a data frame includes
  /// population logic and missing data support to analyze data of mixed
  /// types without forcing them to be the same type.  This powerful
  /// analysis functionality comes from the fact that a data frame is
  /// column-based, as opposed to row-based, thus allowing each column
  /// to have a different type.  Data frames provide the same
  /// functionality as S-Plus data frames.
  /// </para>
  ///
  /// <para>
  /// NOTE: True statistical distributions (e.g., normal, chi-squared, student)
  /// are now part of the NMath Core.  However, some statistical functions
  /// used by those distribution classes are non-core functions.
  /// </para>
  ///
  /// </remarks>
  ///
  /// <example>
  /// The following example illustrates how to use NMath Stats functions.
  /// <code>
  /// using System;
  /// using CenterSpace.NMath.Core;
  /// using CenterSpace.NMath.Stats;
  ///
  /// // Create a two-dimensional data frame.
  /// DataFrame df = new DataFrame( 4, 2 );
  ///
  /// // Fill the data frame with hypothetical stock data, create names,
  /// // define rows as samples.
  /// df.SetData(new string[4,2] { {"Intel",  "Boeing"},
  ///		                         {"Qlogic", "Raytheon"},
  ///		                         {"Cisco",  "Rockwell"},
  ///		                         {"Nvidia", "Lockhead"} },
  ///	           new NumericalMode[] { NumericalMode.Double, NumericalMode.Double },
  ///	           new string[] { "Name", "Dividend", "PEratio" },
  ///	           SampleMode.Rows );
  /// 
  /// // Set hypothetical dividends and PEratios
  /// df[1,1] = 10.23; df[1,2] = 7.2;
  /// df[1,1] = 10.03; df[1,2] = 6.8;
  /// df[1,1] = 20.11; df[1,2] = 27.2;
  /// df[1,1] = 9.92;  df[1,2] = 13.3;
  /// df[1,1] = 10.00; df[1,2] = 60.4;
  /// df[1,1] = 17.98; df[1,2] = 20.7;
  /// df[1,1] = 18.19; df[1,2] = 20.0;
  /// df[1,1] = 9.09;  df[1,2] = 6.9;
  /// 
  /// // Boxplot
  /// Console.WriteLine( "Principle Parameters of Boxplot:" );
  /// Console.WriteLine( StatsFunctions.Quartile( df[0], 0 ) );
  /// Console.WriteLine( StatsFunctions.Quartile( df[0], 1 ) );
  /// Console.WriteLine( StatsFunctions.Quartile( df[0], 2 ) );
  /// Console.WriteLine( StatsFunctions.Quartile( df[0], 3 ) );
  /// Console.WriteLine( StatsFunctions.Quartile( df[0], 4 ) );
  ///
  /// // Percentile and PercentileRank
  /// Console.WriteLine( "Percentiles and Percentile Ranks of Dividends:" );
  /// for ( int i = 5; i < 100; i+=5 )
  /// {
  ///   Console.WriteLine("Dividend'th Value of {0}th Percentile:  {1}",
  ///                     i, StatsFunctions.Percentile(df[0], (double)i/100.0));
  ///   Console.WriteLine("Percentile Rank of Dividend {0}:  {1}",
  ///                     10.23, StatsFunctions.PecentileRank(df[0], 10.23));
  /// }
  ///
  /// // Sort the data in descending order on the indices of the P/E Ratio
  /// // column.
  /// IntVector o = StatsFunctions.SortIndicies( df[1], SortingType.Descending );
  ///
  /// // Print the results.
  /// Console.WriteLine( "Symbol\tRatio" );
  /// foreach(int i in o)
  /// {
  ///   Console.WriteLine("\t{0}\t{1}", df[0,i], df[1,i]);
  /// }
  /// 
  /// </code>
  /// </example>
  public partial class StatsFunctions : CenterSpace.NMath.Core.NMathFunctions
  {

    /// <summary>
    /// Returns the index of the minimum element of <paramref name="data"/>.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>The index of the minimum element.</returns>
    public static int MinIndex( IDFColumn data )
    {
      // -1 is returned for an empty column. A non-empty column can also return -1 if no value is
      // below Double.MaxValue, for example a column that is all NaN.
      int minIdx = -1;
      if ( data is DFNumericColumn )
      {
        DFNumericColumn dfDouble = (DFNumericColumn) data;
        double min = Double.MaxValue;
        double current;
        for ( int i = 0; i < dfDouble.Count; i++ )
        {
          current = dfDouble[i];
          // Strict < keeps the first index among equal minima.
          if ( current < min )
          {
            minIdx = i;
            min = current;
          }
        }
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn dfInt = (DFIntColumn) data;
        // Int32.MaxValue as the starting value means a column made only of Int32.MaxValue returns
        // -1.
        int min = Int32.MaxValue;
        int current;
        for ( int i = 0; i < dfInt.Count; i++ )
        {
          current = dfInt[i];
          if ( current < min )
          {
            minIdx = i;
            min = current;
          }
        }      
      }
      else
      {
        double min = Double.MaxValue;
        double current;
        for ( int i = 0; i < data.Count; i++ )
        {
          try
          {
            // Any column type that is not numeric or int goes through ConvertToDouble. Conversion
            // failures are rethrown with the conversion target.
            current = ConvertToDouble( data[i] );
          }
          catch ( FormatException e )
          {
            throw new NMathFormatConvertException( "MinAbsIndex", DOUBLE, e );
          }
          if ( current < min )
          {
            minIdx = i;
            min = current;
          }
        }      
      }

      return minIdx;
    }


    /// <summary>
    /// Returns the index of the minimum element of <paramref name="data"/>.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>The index of the minimum element.</returns>
    public static int NaNMinIndex( double[] data )
    {
      // -1 means no non-NaN value was below Double.MaxValue, including empty input.
      double min = Double.MaxValue;
      int minIdx = -1;
      for ( int i = 0; i < data.Length; i++ )
      {
        if ( !Double.IsNaN( data[i] ) )
        {
          double current = data[i];
          if ( current < min )
          {
            minIdx = i;
            min = current;
          }
        }
      }
      return minIdx;
    }


    /// <summary>
    /// Finds the index of the minimum value in a data column.
    /// </summary>
    /// <param name="data">The data column to evaluate.</param>
    /// <returns>The index of the minimum value in <paramref name="data"/>.</returns>
    public static int NaNMinIndex( IDFColumn data )
    {
      int minIdx = -1;
      double min = Double.MaxValue;
      double current;
      // Missing entries are found through IsMissing, not a NaN test, so each column type applies
      // its own missing marker.
      if ( data is DFNumericColumn )
      {
        DFNumericColumn dfDouble = (DFNumericColumn) data;
        for ( int i = 0; i < dfDouble.Count; i++ )
        {
          if ( !dfDouble.IsMissing( i ) )
          {
            if ( dfDouble[i] < min )
            {
              minIdx = i;
              min = dfDouble[i];
            }
          }
        }
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn dfInt = (DFIntColumn) data;
        for ( int i = 0; i < dfInt.Count; i++ )
        {
          if ( !dfInt.IsMissing( i ) )
          {
            // Int entries are compared as doubles against min, which starts at Double.MaxValue.
            if ( dfInt[i] < min )
            {
              minIdx = i;
              min = dfInt[i];
            }
          }
        }      
      }
      else
      {
        // One try surrounds the whole loop, so the first value that fails to convert stops the
        // scan.
        try
        {
          for ( int i = 0; i < data.Count; i++ )
          {
            if ( !data.IsMissing( i ) )
            {
              current = ConvertToDouble( data[i] );
              if ( current < min )
              {
                minIdx = i;
                min = current;
              }
            }
          }      
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNMaxIndex", DOUBLE, e );
        }
      }

      return minIdx;
    }


    /// <summary>
    /// Finds the minimum value in a data vector.
    /// </summary>
    /// <param name="data">The data vector to evaluate.</param>
    /// <returns>The minimum value in <paramref name="data"/>.</returns>
    /// <exception cref="InvalidArgumentException">
    ///   <paramref name="data"/> has no elements.
    /// </exception> 
    public static double MinValue( double[] data )
    {
      // Empty input throws instead of returning a sentinel, unlike MinIndex.
      if ( data.Length < 1 )
      {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }

      // Seeding with the first element handles every finite range. A NaN in position 0 stays,
      // because no < comparison with NaN is true.
      double result = data[0];
      double current;
      for ( int i = 1; i < data.Length; i++ )
      {
        current = data[i];
        if ( current < result )
        {
          result = current;
        }
      }
      return result;
    }


    /// <summary>
    /// Finds the minimum value in a data vector.
    /// </summary>
    /// <param name="data">The data vector to evaluate.</param>
    /// <returns>The minimum value in <paramref name="data"/>.</returns>
    /// <exception cref="InvalidArgumentException">
    ///   <paramref name="data"/> has no elements.
    /// </exception> 
    public static double MinValue( int[] data )
    {
      if ( data.Length < 1 )
      {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }

      int result = data[0];
      int current;
      for ( int i = 1; i < data.Length; i++ )
      {
        current = data[i];
        if ( current < result )
        {
          result = current;
        }
      }
      return result;
    }


    /// <summary>
    /// Finds the minimum value in a data column.
    /// </summary>
    /// <param name="data">The data column to evaluate.</param>
    /// <returns>The minimum value in <paramref name="data"/>.</returns>
    /// <exception cref="InvalidArgumentException">
    ///   <paramref name="data"/> has no elements.
    /// </exception> 
    public static double MinValue( IDFColumn data )
    {
      if ( data.Count < 1 )
      {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }

      double result;
      if ( data is DFNumericColumn )
      {
        DFNumericColumn dfDouble = (DFNumericColumn) data;
        result = dfDouble[0];
        for ( int i = 1; i < dfDouble.Count; i++ )
        {
          if ( dfDouble[i] < result )
          {
            result = dfDouble[i];
          }
        }
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn dfInt = (DFIntColumn) data;
        result = dfInt[0];
        for ( int i = 1; i < dfInt.Count; i++ )
        {
          if ( dfInt[i] < result )
          {
            result = dfInt[i];
          }
        }      
      }
      else
      {
        double current;
        try
        {
          // The first value is converted inside the try, so it fails the same way as the later
          // ones.
          result = ConvertToDouble( data[0] );
          for ( int i = 1; i < data.Count; i++ )
          {
            current = ConvertToDouble( data[i] );
            if ( current < result )
            {
              result = current;
            }
          }      
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "MinValue", DOUBLE, e );
        }
      }

      return result;
    }


    /// <summary>
    /// Finds the minimum non-missing value in a data vector.
    /// </summary>
    /// <param name="data">The data vector to evaluate.</param>
    /// <returns>The minimum value in <paramref name="data"/>.</returns>
    /// <exception cref="InvalidArgumentException">
    ///   <paramref name="data"/> has no elements.
    /// </exception> 
    public static double NaNMinValue( double[] data )
    {
      if ( data.Length < 1 )
      {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }

      // The seed may be NaN. The IsNaN(result) test lets the first real value replace it. An
      // all-NaN array returns NaN.
      double result = data[0];
      double current;
      for ( int i = 1; i < data.Length; i++ )
      {
        current = data[i];
        if ( !Double.IsNaN( current ) )
        {
          if ( Double.IsNaN( result ) || current < result )
          {
            result = current;
          }
        }
      }
      return result;
    }


    /// <summary>
    /// Finds the minimum non-missing value in a data column.
    /// </summary>
    /// <param name="data">The data column to evaluate.</param>
    /// <returns>The minimum value in <paramref name="data"/>.</returns>
    /// <exception cref="InvalidArgumentException">
    ///   <paramref name="data"/> has no elements.
    /// </exception> 
    public static double NaNMinValue( IDFColumn data )
    {
      if ( data.Count < 1 )
      {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }

      double result;
      if ( data is DFNumericColumn )
      {
        DFNumericColumn dfDouble = (DFNumericColumn) data;
        // NaN acts as a "nothing seen yet" marker. If every entry is missing, NaN is returned.
        result = Double.NaN;
        for ( int i = 0; i < dfDouble.Count; i++)
        {
          if ( !dfDouble.IsMissing( i ) )
          {
            if ( Double.IsNaN( result ) || dfDouble[i] < result )
            {
              result = dfDouble[i];
            }
          }
        }
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn dfInt = (DFIntColumn) data;
        result = Double.NaN;
        for ( int i = 0; i < dfInt.Count; i++ )
        {
          if ( !dfInt.IsMissing( i ) )
          {
            if ( Double.IsNaN( result ) || dfInt[i] < result )
            {
              result = dfInt[i];
            }
          }
        }      
      }
      else
      {
        double current;
        result = Double.NaN;
        try
        {
          for ( int i = 0; i < data.Count; i++ )
          {
            if ( !data.IsMissing( i ) )
            {
              current = ConvertToDouble( data[i] );
              if ( Double.IsNaN( result ) || current < result )
              {
                result = current;
              }
            }
          }      
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNMinValue", DOUBLE, e );
        }
      }
      return result;
    }


    /// <summary>
    /// Calculates the Mode.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The is the simplest implementation of the mode there is.  It is meant to be an example.
    /// </para>
    /// </remarks>
    /// <param name="data">The data vector to evaluate.</param>
    /// <returns>The mode of the data.</returns>
    public static double Mode( DoubleVector data )
    {
      // Both buffers are sized for the worst case, where every value is distinct. Only the first
      // numDistinct entries are valid.
      int[] tally = new int[data.Length];
      double[] distinctValues = new double[data.Length];

      int numDistinct = 0;
      int index;
      for ( int i = 0; i < data.Length; i++ )
      {
        // Only the filled prefix is searched. This keeps the zero-initialised unused slots from
        // matching a data value of 0.
        index = System.Array.IndexOf( distinctValues, data[i], 0, numDistinct );
        if ( index >= 0 )
        {
          tally[index]++;
        }
        else
        {
          distinctValues[numDistinct] = data[i];
          tally[numDistinct] = 1;
          numDistinct++;
        }
      }

      // The strict > keeps the first value to reach the highest count, so ties go to the value
      // seen earliest. Example: {3,1,3,1} gives 3.
      int max = 0;
      int modeIndex = 0;
      for ( int i = 0; i < numDistinct; i++ )
      {
        if ( tally[i] > max )
        {
          max = tally[i];
          modeIndex = i;
        }
      }

      // For empty data, modeIndex stays 0 and indexing the empty buffer throws.
      return distinctValues[modeIndex];
    }


    /// <summary>
    /// Calculates the Mode.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The is the simplest implementation of the mode there is.  It is meant to be an example.
    /// </para>
    /// </remarks>
    /// <param name="data">The data vector to evaluate.</param>
    /// <returns>The mode of the data.</returns>
    public static double Mode( double[] data )
    {
      int[] tally = new int[data.Length];
      double[] distinctValues = new double[data.Length];

      int numDistinct = 0;
      int index;
      for ( int i = 0; i < data.Length; i++ )
      {
        index = System.Array.IndexOf( distinctValues, data[i], 0, numDistinct );
        if ( index >= 0 )
        {
          tally[index]++;
        }
        else
        {
          distinctValues[numDistinct] = data[i];
          tally[numDistinct] = 1;
          numDistinct++;
        }
      }

      int max = 0;
      int modeIndex = 0;
      for ( int i = 0; i < numDistinct; i++ )
      {
        if ( tally[i] > max )
        {
          max = tally[i];
          modeIndex = i;
        }
      }

      return distinctValues[modeIndex];
    }


    /// <summary>
    /// Calculates the Mode.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The is the simplest implementation of the mode there is.  It is meant to be an example.
    /// </para>
    /// </remarks>
    /// <param name="data">The data vector to evaluate.</param>
    /// <returns>The mode of the data.</returns>
    public static int Mode( int[] data )
    {
      int[] tally = new int[data.Length];
      int[] distinctValues = new int[data.Length];

      int numDistinct = 0;
      int index;
      for ( int i = 0; i < data.Length; i++ )
      {
        index = System.Array.IndexOf( distinctValues, data[i], 0, numDistinct );
        if ( index >= 0 )
        {
          tally[index]++;
        }
        else
        {
          distinctValues[numDistinct] = data[i];
          tally[numDistinct] = 1;
          numDistinct++;
        }
      }

      int max = 0;
      int modeIndex = 0;
      for ( int i = 0; i < numDistinct; i++ )
      {
        if ( tally[i] > max )
        {
          max = tally[i];
          modeIndex = i;
        }
      }

      return distinctValues[modeIndex];
    }


    /// <summary>
    /// Calculates the Mode.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The is the simplest implementation of the mode there is.  It is meant to be an example.
    /// </para>
    /// </remarks>
    /// <param name="data">The data column to evaluate.</param>
    /// <returns>The mode of the data.</returns>
    public static double Mode( IDFColumn data )
    {
      int[] tally = new int[data.Count];
      double[] distinctValues = new double[data.Count];

      int numDistinct = 0;
      int index;
      if ( data is DFNumericColumn )
      {
        DFNumericColumn dfDouble = (DFNumericColumn) data;
        for ( int i = 0; i < dfDouble.Count; i++ )
        {
          index = System.Array.IndexOf( distinctValues, dfDouble[i],
                                        0, numDistinct );
          if ( index >= 0 )
          {
            tally[index]++;
          }
          else
          {
            distinctValues[numDistinct] = dfDouble[i];
            tally[numDistinct] = 1;
            numDistinct++;
          }
        }
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn dfInt = (DFIntColumn) data;
        for ( int i = 0; i < dfInt.Count; i++ )
        {
          // Int values are widened to double before the search, so they match the double entries
          // stored in distinctValues.
          index = System.Array.IndexOf( distinctValues, dfInt[i], 0, numDistinct );
          if ( index >= 0 )
          {
            tally[index]++;
          }
          else
          {
            distinctValues[numDistinct] = dfInt[i];
            tally[numDistinct] = 1;
            numDistinct++;
          }
        }      
      }
      else
      {
        double current;
        try
        {
          for ( int i = 0; i < data.Count; i++ )
          {
            current = ConvertToDouble( data[i] );
            index = System.Array.IndexOf( distinctValues, current,
                                          0, numDistinct );
            if ( index >= 0 )
            {
              tally[index]++;
            }
            else
            {
              distinctValues[numDistinct] = current;
              tally[numDistinct] = 1;
              numDistinct++;
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "Mode", DOUBLE, e );
        }
      }

      int max = 0;
      int modeIndex = 0;
      for ( int i = 0; i < numDistinct; i++ )
      {
        if ( tally[i] > max )
        {
          max = tally[i];
          modeIndex = i;
        }
      }

      return distinctValues[modeIndex];
    }


    /// <summary>
    /// Calculates the Mode.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The is the simplest implementation of the mode there is.  It is meant to be an example.
    /// </para>
    /// </remarks>
    /// <param name="data">The data vector to evaluate.</param>
    /// <returns>The mode of the data.</returns>
    public static double NaNMode( DoubleVector data )
    {
      int[] tally = new int[data.Length];
      double[] distinctValues = new double[data.Length];

      int numDistinct = 0;
      int index;
      for ( int i = 0; i < data.Length; i++ )
      {
        double current = data[i];
        // NaN is skipped before the lookup. Array.IndexOf matches NaN to NaN through Equals, so
        // NaN would otherwise be counted as a value.
        if ( !Double.IsNaN( current ) )
        {
          index = System.Array.IndexOf( distinctValues, data[i], 0, numDistinct );
          if ( index >= 0 )
          {
            tally[index]++;
          }
          else
          {
            distinctValues[numDistinct] = data[i];
            tally[numDistinct] = 1;
            numDistinct++;
          }
        }
      }

      int max = 0;
      int modeIndex = 0;
      for ( int i = 0; i < numDistinct; i++ )
      {
        if ( tally[i] > max )
        {
          max = tally[i];
          modeIndex = i;
        }
      }

      // When every entry is NaN, numDistinct is 0 and the result is the buffer's default 0, not
      // NaN.
      return distinctValues[modeIndex];
    }
    

    /// <summary>
    /// Calculates the Mode.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The is the simplest implementation of the mode there is.  It is meant to be an example.
    /// </para>
    /// </remarks>
    /// <param name="data">The data vector to evaluate.</param>
    /// <returns>The mode of the data.</returns>
    public static double NaNMode( double[] data )
    {
      int[] tally = new int[data.Length];
      double[] distinctValues = new double[data.Length];

      int numDistinct = 0;
      int index;
      for ( int i = 0; i < data.Length; i++ )
      {
        double current = data[i];
        if ( !Double.IsNaN( current ) )
        {
          index = System.Array.IndexOf( distinctValues, data[i], 0, numDistinct );
          if ( index >= 0 )
          {
            tally[index]++;
          }
          else
          {
            distinctValues[numDistinct] = data[i];
            tally[numDistinct] = 1;
            numDistinct++;
          }
        }
      }

      int max = 0;
      int modeIndex = 0;
      for ( int i = 0; i < numDistinct; i++ )
      {
        if ( tally[i] > max )
        {
          max = tally[i];
          modeIndex = i;
        }
      }

      return distinctValues[modeIndex];
    }
    

    /// <summary>
    /// Calculates the Mode.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The is the simplest implementation of the mode there is.  It is meant to be an example.
    /// </para>
    /// </remarks>
    /// <param name="data">The data vector to evaluate.</param>
    /// <returns>The mode of the data.</returns>
    public static double NaNMode( IDFColumn data )
    {
      int[] tally = new int[data.Count];
      double[] distinctValues = new double[data.Count];

      int numDistinct = 0;
      int index;
      if ( data is DFNumericColumn )
      {
        DFNumericColumn dfDouble = (DFNumericColumn) data;
        for ( int i = 0; i < dfDouble.Count; i++ )
        {
          if ( !dfDouble.IsMissing( i ) )
          {
            index = System.Array.IndexOf( distinctValues, dfDouble[i],
                                          0, numDistinct );
            if ( index >= 0 )
            {
              tally[index]++;
            }
            else
            {
              distinctValues[numDistinct] = dfDouble[i];
              tally[numDistinct] = 1;
              numDistinct++;
            }
          }
        }
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn dfInt = (DFIntColumn) data;
        for ( int i = 0; i < dfInt.Count; i++ )
        {
          if ( !dfInt.IsMissing( i ) )
          {
            index = System.Array.IndexOf( distinctValues, dfInt[i],
                                          0, numDistinct );
            if ( index >= 0 )
            {
              tally[index]++;
            }
            else
            {
              distinctValues[numDistinct] = dfInt[i];
              tally[numDistinct] = 1;
              numDistinct++;
            }
          }
        }      
      }
      else
      {
        double current;
        try
        {
          for ( int i = 0; i < data.Count; i++ )
          {
            if ( !data.IsMissing( i ) )
            {
              current = ConvertToDouble( data[i] );
              index = System.Array.IndexOf( distinctValues, current,
                                            0, numDistinct );
              if ( index >= 0 )
              {
                tally[index]++;
              }
              else
              {
                distinctValues[numDistinct] = current;
                tally[numDistinct] = 1;
                numDistinct++;
              }
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNMode", DOUBLE, e );
        }
      }

      int max = 0;
      int modeIndex = 0;
      for ( int i = 0; i < numDistinct; i++ )
      {
        if ( tally[i] > max )
        {
          max = tally[i];
          modeIndex = i;
        }
      }

      // When every entry is missing, numDistinct is 0 and this returns 0.
      return distinctValues[modeIndex];
    }


    /// <summary>
    /// Checks to see if the data vector contains missing values.
    /// </summary>
    /// <param name="data">The data vector to check.</param>
    /// <returns>
    /// True if the data vector contains any missing values.
    /// </returns>
    public static bool NaNCheck( DoubleVector data )
    {
      for ( int i = 0; i < data.Length; i++ )
      {
        if ( Double.IsNaN( data[i] ) )
          return true;
      }

      return false;
    }


    /// <summary>
    /// Checks to see if the data vector contains missing values.
    /// </summary>
    /// <param name="data">The data vector to check.</param>
    /// <returns>
    /// True if the data vector contains any missing values.
    /// </returns>
    public static bool NaNCheck( double[] data )
    {
      for ( int i = 0; i < data.Length; i++ )
      {
        if ( Double.IsNaN( data[i] ) )
          return true;
      }
      return false;
    }


    /// <summary>
    /// Checks to see if the data column contains missing values.
    /// </summary>
    /// <param name="data">The data column to check.</param>
    /// <returns>
    /// True if the data vector contains any missing values.
    /// </returns>
    public static bool NaNCheck( IDFColumn data )
    {
      for ( int i = 0; i < data.Count; i++ )
      {
        if ( data.IsMissing( i ) )
          return true;
      }

      return false;
    }


    /// <summary>
    /// Creates a copy of the given data vector with all NaN's removed.
    /// </summary>
    /// <returns>
    /// A copy of the given data vector with all NaN's removed.
    /// </returns>
    public static DoubleVector NaNRemove( DoubleVector data )
    {
      // The first pass counts NaNs so the result can be allocated at its exact size before
      // copying.
      int missingCount = 0;
      for ( int i = 0; i < data.Length; i++ )
        if ( Double.IsNaN( data[i] ) )
          ++missingCount;

      // An all-NaN input gives a zero-length vector.
      DoubleVector tempVector = new DoubleVector( data.Length - missingCount );
      int index = 0;
      for ( int i = 0; i < data.Length; i++ )
      {
        if ( !Double.IsNaN( data[i] ) )
        {
          tempVector[index++] = data[i];
        }
      }

      return tempVector;
    }


    /// <summary>
    /// Creates a copy of the given data vector with all NaN's removed.
    /// </summary>
    /// <returns>
    /// A copy of the given data vector with all NaN's removed.
    /// </returns>
    public static double[] NaNRemove( double[] data )
    {
      int missingCount = 0;
      for ( int i = 0; i < data.Length; i++ )
        if ( Double.IsNaN( data[i] ) )
          ++missingCount;

      double[] tempVector = new double[data.Length - missingCount];
      int index = 0;
      for ( int i = 0; i < data.Length; i++ )
      {
        if ( !Double.IsNaN( data[i] ) )
        {
          tempVector[index++] = data[i];
        }
      }

      return tempVector;
    }


    /// <summary>
    /// Creates a copy of the given data column with all missing values removed.
    /// </summary>
    /// <returns>
    /// A copy of the given data column with all missing values removed.
    /// </returns>
    public static IDFColumn NaNRemove( IDFColumn data )
    {
      // The clone keeps the column's concrete type and its missing-value marker, so the compacted
      // result is the same kind of column as the input.
      IDFColumn copy = (IDFColumn) data.Clone();
      int index = 0;
      for ( int i = 0; i < copy.Count; i++ )
      {
        if ( !data.IsMissing( i ) )
        {
          // Values are read from the untouched original while writing into the clone. Since index
          // never passes i, each write lands on a slot already read or on the slot being read.
          copy[index++] = data[i];
        }
      }
      // SubColumn takes an inclusive range, so index-1 is the last kept position. When every entry
      // is missing, index is 0 and the range becomes (0, -1).
      return copy.SubColumn( new Range( 0, index-1 ) );
    }


    /// <summary>
    /// Returns a copy of the given matrix with the rows that have at least one
    /// NaN removed.
    /// </summary>
    public static DoubleMatrix NaNRemoveRows( DoubleMatrix data )
    {
      // The output is allocated at full size, and the kept rows are packed to the top. Resize then
      // trims it to cnt rows.
      DoubleMatrix comp = new DoubleMatrix( data.Rows, data.Cols );
      int cnt = 0;
      for ( int i = 0; i < data.Rows; i++ )
      {
        if ( !StatsFunctions.NaNCheck( data[i, Slice.All] ) )
        {
          // The row is cloned before assignment, so the result does not share storage with the
          // input matrix.
          comp[cnt, Slice.All] = (DoubleVector) data[i, Slice.All].Clone();
          cnt++;
        }
      }
      comp.Resize( cnt, data.Cols );
      return comp;
    }
    

    /// <summary>
    /// Returns a copy of the given matrix with the cols that have at least one
    /// NaN removed.
    /// </summary>
    public static DoubleMatrix NaNRemoveCols( DoubleMatrix data )
    {
      // Kept columns are packed to the left, and Resize trims the width to cnt.
      DoubleMatrix comp = new DoubleMatrix( data.Rows, data.Cols );
      int cnt = 0;
      for ( int i = 0; i < data.Cols; i++ )
      {
        if ( !StatsFunctions.NaNCheck( data[Slice.All, i] ) )
        {
          comp[Slice.All, cnt] = (DoubleVector) data[Slice.All, i].Clone();
          cnt++;
        }
      }
      comp.Resize( data.Rows, cnt );
      return comp;
    }


    /// <summary>
    /// Returns a copy of the dataframe with the rows that have at least one NaN removed.
    /// </summary>
    public static DataFrame NaNRemoveRows( DataFrame data )
    {
      // What counts as missing is left to the data frame's CleanRows.
      return data.CleanRows( );
    }


    /// <summary>
    /// Returns a copy of the dataframe with the columns that have at least one NaN removed.
    /// </summary>
    public static DataFrame NaNRemoveCols( DataFrame data )
    {
      return data.CleanCols( );
    }


    /// <summary>
    /// Finds the n-th percentile in a data vector.
    /// </summary>
    /// <remarks>
    /// n is a value between zero and one.
    /// </remarks>
    /// <param name="data">
    /// The data vector where n resides.
    /// </param>
    /// <param name="n">
    /// A value between zero and one corresponding to the percentile value
    /// at which to evaluate the data vector.
    /// </param>
    /// <returns>
    /// The n-th percentile in <paramref name="data"/>.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    ///  When <paramref name="n"/> is not between zero and one.
    /// </exception>
    public static double Percentile( DoubleVector data, double n )
    {
      if ( n < 0.0 || n > 1.0 )
      {
        throw new InvalidArgumentException( "Percentile must be between zero and one." );
      }
      // The endpoints skip the sort and return the min or max directly. These calls throw on empty
      // data. For n strictly between 0 and 1, empty input reaches sdata[0] instead.
      if (n == 0.0)
      {
        return MinValue(data);
      }
      else if (n == 1.0)
      {
        return MaxValue(data);
      }
      DoubleVector sdata = Sort(data);
      // Linear interpolation between order statistics at position n*(count-1). Example: 5 values
      // and n = 0.3 give index 1.2, so the result is s[1] + 0.2*(s[2]-s[1]).
      double index = n*(sdata.Length-1);
      int lower = (int) Math.Floor( index );
      int upper = (int) Math.Ceiling( index );
      // When index is a whole number, Floor and Ceiling agree, and the element is returned without
      // interpolation.
      if (lower == upper)
      {
        return sdata[lower];
      }
      else
        return sdata[lower] + ( index - lower )*( sdata[upper] - sdata[lower] );
    }


    /// <summary>
    /// Finds the n-th percentile in a data vector.
    /// </summary>
    /// <remarks>
    /// n is a value between zero and one.
    /// </remarks>
    /// <param name="data">
    /// The data vector where n resides.
    /// </param>
    /// <param name="n">
    /// A value between zero and one corresponding to the percentile value
    /// at which to evaluate the data vector.
    /// </param>
    /// <returns>
    /// The n-th percentile in <paramref name="data"/>.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    ///  When <paramref name="n"/> is not between zero and one.
    /// </exception>
    public static double Percentile( double[] data, double n )
    {
      if ( n < 0.0 || n > 1.0 )
      {
        throw new InvalidArgumentException( "Percentile must be between zero and one." );
      }
      if (n == 0.0)
      {
        return MinValue(data);
      }
      else if (n == 1.0)
      {
        return MaxValue(data);
      }
      double[] sdata = Sort(data);
      double index = n*(sdata.Length-1);
      int lower = (int) Math.Floor( index );
      int upper = (int) Math.Ceiling( index );
      if (lower == upper)
      {
        return sdata[lower];
      }
      else
        return sdata[lower] + ( index - lower )*( sdata[upper] - sdata[lower] );
    }


    /// <summary>
    /// Finds the n-th percentile in a data vector.
    /// </summary>
    /// <remarks>
    /// n is a value between zero and one.
    /// </remarks>
    /// <param name="data">
    /// The data vector where n resides.
    /// </param>
    /// <param name="n">
    /// A value between zero and one corresponding to the percentile value
    /// at which to evaluate the data vector.
    /// </param>
    /// <returns>
    /// The n-th percentile in <paramref name="data"/>.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    ///  When <paramref name="n"/> is not between zero and one.
    /// </exception>
    public static double Percentile( int[] data, double n )
    {
      if ( n < 0.0 || n > 1.0 )
      {
        throw new InvalidArgumentException( "Percentile must be between zero and one." );
      }
      if (n == 0.0)
      {
        return MinValue(data);
      }
      else if (n == 1.0)
      {
        return MaxValue(data);
      }
      // The sort runs on a clone so the caller's array keeps its order.
      int[] sdata = (int[]) data.Clone();
      System.Array.Sort( sdata );
      double index = n*(sdata.Length-1);
      int lower = (int) Math.Floor( index );
      int upper = (int) Math.Ceiling( index );
      if (lower == upper)
      {
        return sdata[lower];
      }
      else
        return sdata[lower] + ( index - lower )*( sdata[upper] - sdata[lower] );
    }


    /// <summary>
    /// Finds the n-th percentile in a data column.
    /// </summary>
    /// <remarks>
    /// n is a value between zero and one.
    /// </remarks>
    /// <param name="data">
    /// The data column where n resides.
    /// </param>
    /// <param name="n">
    /// A value between zero and one corresponding to the percentile value
    /// at which to evaluate the data vector.
    /// </param>
    /// <returns>
    /// The n-th percentile in <paramref name="data"/>.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    ///  When <paramref name="n"/> is not between zero and one.
    /// </exception>
    public static double Percentile( IDFColumn data, double n )
    {
      if ( n < 0.0 || n > 1.0 )
      {
        throw new InvalidArgumentException( "Percentile must be between zero and one." );
      }
      if (n == 0.0)
      {
        return MinValue(data);
      }
      else if (n == 1.0)
      {
        return MaxValue(data);
      }
      if ( data is DFNumericColumn )
      {
        DFNumericColumn dfSdata = (DFNumericColumn) Sort( data );
        double index = n*(dfSdata.Count-1);
        int lower = (int) Math.Floor( index );
        int upper = (int) Math.Ceiling( index );
        if (lower == upper)
        {
          return dfSdata[lower];
        }
        return dfSdata[lower] + ( index - lower )*( dfSdata[upper] - dfSdata[lower] );
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn dfSdata = (DFIntColumn) Sort( data );
        double index = n*(dfSdata.Count-1);
        int lower = (int) Math.Floor( index );
        int upper = (int) Math.Ceiling( index );
        if (lower == upper)
        {
          return dfSdata[lower];
        }
        else
          return dfSdata[lower] + ( index - lower )*( dfSdata[upper] - dfSdata[lower] );
      }
      else
      {
        // Columns that are neither numeric nor int are converted element by element. Missing
        // entries are not skipped here.
        double[] tempData = new double[data.Count];
        try
        {
          for ( int i = 0; i < tempData.Length; i++ )
          {
            tempData[i] = ConvertToDouble( data[i] );
          }
        }
        catch ( FormatException e )
        {
          throw new NMathFormatConvertException( "Percentile", DOUBLE, e );
        }
        return Percentile( tempData, n );
      }
    }


    /// <summary>
    /// Finds the Percentile Rank of a particular value.
    /// </summary>
    /// <remarks>
    /// <paramref name="val"/> has a real value in the data
    /// vector <paramref name="data"/> between zero and one.
    /// </remarks>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the percentile rank for.
    /// </param>
    /// <returns>
    /// The percentile rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    /// <example>
    /// An example to illustrate how to interpret percentile ranks.
    /// <code>
    /// using System;
    /// using CenterSpace.NMath.Stats;
    /// using CenterSpace.NMath.Core;
    ///
    /// // The value 3.52 is the 20.83th percentile in a random data vector.
    /// DoubleVector v = new DoubleVector(100);
    /// v.Randomize();
    /// Console.WriteLine(StatsFunctions.PercentileRank( v, 3.52) );
    ///
    /// // The values 4.1, 5.1, 6.1, 7.1, 8.1 are the 0, 25, 50, 75, 100
    /// // percentile ranks, respectively in the vector [1.1, 2.1, 3.1, ..., 10.1].
    /// DoubleVector w = new DoubleVector( 10 );
    /// for (int i = 1; i <= 10; i++)
    /// {
    ///    w[i-1] = i + 0.1;
    /// }
    /// Console.WriteLine(StatsFunctions.PercentileRank( w, 4.1 ));
    /// Console.WriteLine(StatsFunctions.PercentileRank( w, 5.1 ));
    /// Console.WriteLine(StatsFunctions.PercentileRank( w, 6.1 ));
    /// Console.WriteLine(StatsFunctions.PercentileRank( w, 7.1 ));
    /// Console.WriteLine(StatsFunctions.PercentileRank( w, 8.1 ));
    ///
    /// // Notice that the values 1.1 and 10.1 are the 0th and 100th percentile
    /// // ranks, respectively, in vector w.  This is because they are considerd
    /// // outside the range of the data provided by the data vector.
    /// Console.WriteLine(StatsFunctions.PercentileRank( w, 1.1 ));
    /// Console.WriteLine(StatsFunctions.PercentileRank( w, 10.1 ));
    /// Console.WriteLine(StatsFunctions.PercentileRank( w, 11.1 ));
    /// </code>
    /// Output:
    /// <code>
    /// 0.2
    /// 0
    /// 0.25
    /// 0.5
    /// 0.75
    /// 1
    /// 0
    /// 1
    /// 1
    /// </code>
    /// </example>
    public static double PercentileRank( DoubleVector data, double val )
    {
      DoubleVector sdata = Sort( data );
      // Values outside the data range are clamped to 0 or 1 instead of extrapolated. Because of
      // the strict comparisons, val equal to the minimum or maximum still falls through to the
      // search below.
      if ( val < sdata[0] ) // Extrapolation on the left side
      {
        return 0.0;
      }
      if ( val > sdata[sdata.Length-1]) // Extrapolation on the right side
      {
        return 1.0;
      }

      // Bounds brackets val between adjacent elements. With a single element, Bounds(0, 0)
      // returns the degenerate bracket [0, 0].
      int[] bounds = Bounds( sdata, 0, sdata.Length-1, val );
      int lower = bounds[0];
      int upper = bounds[1];

      /// If val equals one of the endpoints, just return.
      if (val == sdata[lower])
      {
        // With duplicates, Bounds settles on the leftmost bracket whose upper end is >= val. The
        // rank of a repeated value can therefore come from its first occurrence or from the one
        // just after the bracket's lower end.
        return lower/(double)(sdata.Length-1);
      }
      else if (val == sdata[upper])
      {
        // val equals sdata[upper], and upper is always lower+1 here, so this is the rank of
        // position upper.
        return (lower+1)/(double)(sdata.Length-1);
      }

      /// Linear interpolation.
      return ((double)lower+(val-sdata[lower])/(sdata[upper]-sdata[lower]))/(sdata.Length-1);
    }


    /// <summary>
    /// Binary search for adjacent indices lower, lower+1 with data[lower] &lt;= val &lt;=
    /// data[upper]. Preconditions are that data is sorted ascending, upper &gt; lower, and
    /// data[lower] &lt;= val &lt;= data[upper]. The midpoint stays in the interval, so the
    /// invariant holds at each step.
    /// </summary>
    private static int[] Bounds( DoubleVector data, int lower, int upper, double val )
    {
      if (upper <= lower+1)
      {
        int[] b = new int[2];
        b[0] = lower;
        b[1] = upper;
        return b;
      }
      else
      {
        int mid = (lower+upper)/2;
        // Using <= sends a val equal to data[mid] into the left half. The bracket then ends at
        // mid, not starting there.
        if ( val <= data[mid] )
        {
          return Bounds( data, lower, mid, val );
        }
        else
        {
          return Bounds( data, mid, upper, val );
        }
      }
    }


    /// <summary>
    /// Finds the Percentile Rank of a particular value.
    /// </summary>
    /// <remarks>
    /// <paramref name="val"/> has a real value in the data
    /// vector <paramref name="data"/> between zero and one.
    /// </remarks>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the percentile rank for.
    /// </param>
    /// <returns>
    /// The percentile rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static double PercentileRank( double[] data, double val )
    {
      double[] sdata = Sort( data );
      if ( val < sdata[0] ) // Extrapolation on the left side
      {
        return 0.0;
      }
      if ( val > sdata[sdata.Length-1]) // Extrapolation on the right side
      {
        return 1.0;
      }

      int[] bounds = Bounds( sdata, 0, sdata.Length-1, val );
      int lower = bounds[0];
      int upper = bounds[1];

      /// If val equals one of the endpoints, just return.
      if (val == sdata[lower])
      {
        return lower/(double)(sdata.Length-1);
      }
      else if (val == sdata[upper])
      {
        return (lower+1)/(double)(sdata.Length-1);
      }

      /// Linear interpolation.
      return ((double)lower+(val-sdata[lower])/(sdata[upper]-sdata[lower]))/(sdata.Length-1);
    }


    /// <summary>
    /// Same bracketing search as the DoubleVector overload, for a sorted double array.
    /// </summary>
    private static int[] Bounds( double[] data, int lower, int upper, double val )
    {
      if (upper <= lower+1)
      {
        int[] b = new int[2];
        b[0] = lower;
        b[1] = upper;
        return b;
      }
      else
      {
        int mid = (lower+upper)/2;
        if ( val <= data[mid] )
        {
          return Bounds( data, lower, mid, val );
        }
        else
        {
          return Bounds( data, mid, upper, val );
        }
      }
    }


    /// <summary>
    /// Finds the Percentile Rank of a particular value.
    /// </summary>
    /// <remarks>
    /// <paramref name="val"/> has a real value in the data
    /// vector <paramref name="data"/> between zero and one.
    /// </remarks>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the percentile rank for.
    /// </param>
    /// <returns>
    /// The percentile rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static double PercentileRank( int[] data, double val )
    {
      int[] sdata = Sort( data );
      if ( val < sdata[0] ) // Extrapolation on the left side
      {
        return 0.0;
      }
      if ( val > sdata[sdata.Length-1]) // Extrapolation on the right side
      {
        return 1.0;
      }

      int[] bounds = Bounds( sdata, 0, sdata.Length-1, val );
      int lower = bounds[0];
      int upper = bounds[1];

      /// If val equals one of the endpoints, just return.
      if (val == sdata[lower])
      {
        return lower/(double)(sdata.Length-1);
      }
      else if (val == sdata[upper])
      {
        return (lower+1)/(double)(sdata.Length-1);
      }

      /// Linear interpolation.
      return ((double)lower+(val-sdata[lower])/(sdata[upper]-sdata[lower]))/(sdata.Length-1);
    }


    /// <summary>
    /// Same bracketing search for a sorted int array. val is compared as a double.
    /// </summary>
    private static int[] Bounds( int[] data, int lower, int upper, double val )
    {
      if (upper <= lower+1)
      {
        int[] b = new int[2];
        b[0] = lower;
        b[1] = upper;
        return b;
      }
      else
      {
        int mid = (lower+upper)/2;
        if ( val <= data[mid] )
        {
          return Bounds( data, lower, mid, val );
        }
        else
        {
          return Bounds( data, mid, upper, val );
        }
      }
    }


    /// <summary>
    /// Finds the percentile rank if a particular value.
    /// </summary>
    /// <remarks>
    /// <paramref name="val"/> has a real value in the data
    /// vector <paramref name="data"/> between zero and one.
    /// </remarks>
    /// <param name="data">
    /// The data column where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the percentile rank for.
    /// </param>
    /// <returns>
    /// The percentile rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static double PercentileRank( IDFColumn data, double val )
    {
      // Typed columns are sorted and searched directly. Other columns are converted to double and
      // handled by the array overload.
      if ( data is DFNumericColumn )
      {
        DFNumericColumn sdata = (DFNumericColumn) Sort( data );
        if ( val < sdata[0] ) // Extrapolation on the left side
        {
          return 0.0;
        }
        if ( val > sdata[sdata.Count-1]) // Extrapolation on the right side
        {
          return 1.0;
        }

        int[] bounds = Bounds( sdata, 0, sdata.Count-1, val );
        int lower = bounds[0];
        int upper = bounds[1];

        /// If val equals one of the endpoints, just return.
        if (val == sdata[lower])
        {
          return lower/(double)(sdata.Count-1);
        }
        else if (val == sdata[upper])
        {
          return (lower+1)/(double)(sdata.Count-1);
        }

        /// Linear interpolation.
        return ((double)lower+(val-sdata[lower])/(sdata[upper]-sdata[lower]))/(sdata.Count-1);
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn sdata = (DFIntColumn) Sort( data );
        if ( val < sdata[0] ) // Extrapolation on the left side
        {
          return 0.0;
        }
        if ( val > sdata[sdata.Count-1]) // Extrapolation on the right side
        {
          return 1.0;
        }

        int[] bounds = Bounds( sdata, 0, sdata.Count-1, val );
        int lower = bounds[0];
        int upper = bounds[1];

        /// If val equals one of the endpoints, just return.
        if (val == sdata[lower])
        {
          return lower/(double)(sdata.Count-1);
        }
        else if (val == sdata[upper])
        {
          return (lower+1)/(double)(sdata.Count-1);
        }

        /// Linear interpolation.
        return ((double)lower+(val-sdata[lower])/(sdata[upper]-sdata[lower]))/(sdata.Count-1);      
      }
      else
      {
        // The delegated call sits inside the try, so a FormatException from the array overload is
        // also rethrown under this method's name.
        try
        {
          double[] tempData = new double[data.Count];
          for ( int i = 0; i < tempData.Length; i++ )
          {
            tempData[i] = ConvertToDouble( data[i] );
          }
          return PercentileRank( tempData, val );
        }
        catch ( FormatException e )
        {
          throw new NMathFormatConvertException( "PercentileRank", DOUBLE, e );
        }
      }
    }


    /// <summary>
    /// Same bracketing search over a sorted numeric column.
    /// </summary>
    private static int[] Bounds( DFNumericColumn data, int lower, int upper, double val )
    {
      if (upper <= lower+1)
      {
        int[] b = new int[2];
        b[0] = lower;
        b[1] = upper;
        return b;
      }
      else
      {
        int mid = (lower+upper)/2;
        if ( val <= data[mid] )
        {
          return Bounds( data, lower, mid, val );
        }
        else
        {
          return Bounds( data, mid, upper, val );
        }
      }
    }


    /// <summary>
    /// Same bracketing search over a sorted int column.
    /// </summary>
    private static int[] Bounds( DFIntColumn data, int lower, int upper, double val )
    {
      if (upper <= lower+1)
      {
        int[] b = new int[2];
        b[0] = lower;
        b[1] = upper;
        return b;
      }
      else
      {
        int mid = (lower+upper)/2;
        if ( val <= data[mid] )
        {
          return Bounds( data, lower, mid, val );
        }
        else
        {
          return Bounds( data, mid, upper, val );
        }
      }
    }


    /// <summary>
    /// To find various quartiles in a data vector.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <paramref name="quartile"/> is an integer between zero and four.
    /// </para>
    /// </remarks>
    /// <param name="data">
    /// The data vector where <paramref name="quartile"/> resides.
    /// </param>
    /// <param name="quartile">
    /// An integer between zero and four corresponding to the quartile
    /// value to find.
    /// </param>
    /// <returns>
    /// The <paramref name="quartile"/> value in <paramref name="data"/>
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    ///  When <paramref name="quartile"/> is not between zero and four.
    /// </exception>
    public static double Quartile( DoubleVector data, int quartile )
    {
      if ( quartile < 0 || quartile > 4 )
      {
        throw new InvalidArgumentException( "Quartile must be between zero and four." );
      }
      // Quartiles 0 and 4 are the min and max and need no sort.
      if (quartile == 0)
      {
        return MinValue(data);
      }
      else if (quartile == 4)
      {
        return MaxValue(data);
      }
      DoubleVector sdata = Sort( data );
      // Quartile q maps to percentile q/4 on the same interpolation. Example: 8 values, q = 1 give
      // index 1.75, so the result is s[1] + 0.75*(s[2]-s[1]).
      double index = ((double) quartile)/4*(sdata.Length-1);
      int lower = (int) Math.Floor( index );
      int upper = (int) Math.Ceiling( index );
      if (lower == upper)
      {
        return sdata[lower];
      }
      else 
        return sdata[lower] + ( index - lower )*( sdata[upper] - sdata[lower] );
    }


    /// <summary>
    /// To find various quartiles in a data vector.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <paramref name="quartile"/> is an integer between zero and four.
    /// </para>
    /// </remarks>
    /// <param name="data">
    /// The data vector where <paramref name="quartile"/> resides.
    /// </param>
    /// <param name="quartile">
    /// An integer between zero and four corresponding to the quartile
    /// value to find.
    /// </param>
    /// <returns>
    /// The <paramref name="quartile"/> value in <paramref name="data"/>
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    ///  When <paramref name="quartile"/> is not between zero and four.
    /// </exception>
    public static double Quartile( double[] data, int quartile )
    {
      if ( quartile < 0 || quartile > 4 )
      {
        throw new InvalidArgumentException( "Quartile must be between zero and four." );
      }
      if (quartile == 0)
      {
        return MinValue(data);
      }
      else if (quartile == 4)
      {
        return MaxValue(data);
      }
      double[] sdata = Sort( data );
      double index = ((double) quartile)/4*(sdata.Length-1);
      int lower = (int) Math.Floor( index );
      int upper = (int) Math.Ceiling( index );
      if (lower == upper)
      {
        return sdata[lower];
      }
      else 
        return sdata[lower] + ( index - lower )*( sdata[upper] - sdata[lower] );
    }


    /// <summary>
    /// To find various quartiles in a data vector.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <paramref name="quartile"/> is an integer between zero and four.
    /// </para>
    /// </remarks>
    /// <param name="data">
    /// The data vector where <paramref name="quartile"/> resides.
    /// </param>
    /// <param name="quartile">
    /// An integer between zero and four corresponding to the quartile
    /// value to find.
    /// </param>
    /// <returns>
    /// The <paramref name="quartile"/> value in <paramref name="data"/>
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    ///  When <paramref name="quartile"/> is not between zero and four.
    /// </exception>
    public static double Quartile( int[] data, int quartile )
    {
      if ( quartile < 0 || quartile > 4 )
      {
        throw new InvalidArgumentException( "Quartile must be between zero and four." );
      }
      if (quartile == 0)
      {
        return MinValue(data);
      }
      else if (quartile == 4)
      {
        return MaxValue(data);
      }
      int[] sdata = Sort( data );
      double index = ((double) quartile)/4*(sdata.Length-1);
      int lower = (int) Math.Floor( index );
      int upper = (int) Math.Ceiling( index );
      if (lower == upper)
      {
        return sdata[lower];
      }
      else 
        return sdata[lower] + ( index - lower )*( sdata[upper] - sdata[lower] );
    }


    /// <summary>
    /// To find various quartiles in a data vector.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <paramref name="quartile"/> is an integer between zero and four.
    /// </para>
    /// </remarks>
    /// <param name="data">
    /// The data column where <paramref name="quartile"/> resides.
    /// </param>
    /// <param name="quartile">
    /// An integer between zero and four corresponding to the quartile
    /// value to find.
    /// </param>
    /// <returns>
    /// The <paramref name="quartile"/> value in <paramref name="data"/>
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    ///  When <paramref name="quartile"/> is not between zero and four.
    /// </exception>
    public static double Quartile( IDFColumn data, int quartile )
    {
      if ( quartile < 0 || quartile > 4 )
      {
        throw new InvalidArgumentException( "Quartile must be between zero and four." );
      }
      if (quartile == 0)
      {
        return MinValue(data);
      }
      else if (quartile == 4)
      {
        return MaxValue(data);
      }
      // Each branch sorts a copy through Sort. The interpolation matches the array overloads, so
      // all column types give the same quartile.
      if ( data is DFNumericColumn )
      {
        DFNumericColumn sdata = (DFNumericColumn) Sort( data );
        double index = ((double) quartile)/4*(sdata.Count-1);
        int lower = (int) Math.Floor( index );
        int upper = (int) Math.Ceiling( index );
        if (lower == upper)
        {
          return (double) sdata[lower];
        }
        else 
          return sdata[lower] + ( index - lower )*( sdata[upper] - sdata[lower] );
      }
      else if ( data is DFIntColumn )
      {
        DFIntColumn sdata = (DFIntColumn) Sort( data );
        double index = ((double) quartile)/4*(sdata.Count-1);
        int lower = (int) Math.Floor( index );
        int upper = (int) Math.Ceiling( index );
        if (lower == upper)
        {
          return sdata[lower];
        }
        else 
          return sdata[lower] + ( index - lower )*( sdata[upper] - sdata[lower] );      
      }
      else
      {
        double[] tempData = new double[data.Count];
        try
        {
          for ( int i = 0; i < tempData.Length; i++ )
          {
            tempData[i] = ConvertToDouble( data[i] );
          }
        }
        catch ( FormatException e )
        {
          throw new NMathFormatConvertException( "Quartile", DOUBLE, e );
        }
        return Quartile( tempData, quartile );
      }
    }
    
    
    /// <summary>
    /// To find the rank of a value in a decending sorted data vector.
    /// </summary>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the rank for.
    /// </param>
    /// <returns>
    /// The rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static int Rank( DoubleVector data, double val )
    {
      // The direction comes from the global StatsSettings.Sorting, so changing that setting
      // changes what this overload returns.
      return Rank( data, val, StatsSettings.Sorting );
    }


    /// <summary>
    /// To find the rank of a value in a data vector sorted ascending or
    /// descending.
    /// </summary>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the rank for.
    /// </param>
    /// <param name="order">
    /// Specifies whether the vector should be sorted ascending or descending.
    /// </param>
    /// <returns>
    /// The rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static int Rank( DoubleVector data, double val,
                            SortingType order )
    {      
      // Any order other than Descending is treated as ascending.
      if( order == SortingType.Descending )
      {
        // The search range covers the whole sorted copy, from 0 to Length-1. An empty vector
        // passes upper = -1.
        return DescendingRankSearch( Sort( data, SortingType.Descending ),
                                    0, data.Length-1, val );
      }
      else
      {
        return AscendingRankSearch( Sort( data, SortingType.Ascending ),
                                   0, data.Length-1, val );
      }
    }


    /// <summary>
    /// To find the rank of a value in a decending sorted data vector.
    /// </summary>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the rank for.
    /// </param>
    /// <returns>
    /// The rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static int Rank( double[] data, double val )
    {
      return Rank( data, val, StatsSettings.Sorting );
    }


    /// <summary>
    /// To find the rank of a value in a data vector sorted ascending or
    /// descending.
    /// </summary>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the rank for.
    /// </param>
    /// <param name="order">
    /// Specifies whether the vector should be sorted ascending or descending.
    /// </param>
    /// <returns>
    /// The rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static int Rank( double[] data, double val,
                            SortingType order )
    {      
      if( order == SortingType.Descending )
      {
        return DescendingRankSearch( Sort( data, SortingType.Descending ),
                                    0, data.Length-1, val );
      }
      else
      {
        return AscendingRankSearch( Sort( data, SortingType.Ascending ),
                                   0, data.Length-1, val );
      }
    }


    /// <summary>
    /// To find the rank of a value in a decending sorted data vector.
    /// </summary>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The valueto find the rank for.
    /// </param>
    /// <returns>
    /// The rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static int Rank( int[] data, double val )
    {
      return Rank( data, val, StatsSettings.Sorting );
    }


    /// <summary>
    /// To find the rank of a value in a data vector sorted ascending or
    /// descending.
    /// </summary>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the rank for.
    /// </param>
    /// <param name="order">
    /// Specifies whether the vector should be sorted ascending or descending.
    /// </param>
    /// <returns>
    /// The rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static int Rank( int[] data, double val,
                                    SortingType order )
    {      
      if( order == SortingType.Descending )
      {
        return DescendingRankSearch( Sort( data, SortingType.Descending ),
                                    0, data.Length-1, val );
      }
      else
      {
        return AscendingRankSearch( Sort( data, SortingType.Ascending ),
                                   0, data.Length-1, val );
      }
    }


    /// <summary>
    /// To find the rank of a value in a decending sorted data vector.
    /// </summary>
    /// <param name="data">
    /// The data vector where <paramref name="val"/> resides.
    /// </param>
    /// <param name="val">
    /// The value to find the rank for.
    /// </param>
    /// <returns>
    /// The rank of <paramref name="val"/> in <paramref name="data"/>.
    /// </returns>
    public static int Rank( IDFColumn data, double val )
    {
      return Rank( data, val, StatsSettings.Sorting );
    }
  }
}
