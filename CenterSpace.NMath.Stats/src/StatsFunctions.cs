using System;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// StatsFunctions is a class library containing static members, primarily functional
  /// programming constructs designed to extend the NMathFunctions library.
  /// </summary>
  /// <remarks> 
  /// <p>The NMathStatsFunctions library contains constructs for implementing simple functions and
  /// procedures that are particularly useful in statistics.</p>
  /// <para>An instance of the LogicalFunction takes one argument and returns a boolean; it is
  /// used to construct functions for testing data, and these functions are called with
  /// <see cref="If(CenterSpace.NMath.Core.DoubleVector, StatsFunctions.LogicalDoubleFunction)"/> 
  /// and <see cref="NaNIf(CenterSpace.NMath.Core.DoubleVector, StatsFunctions.LogicalDoubleFunction)" />.</para></remarks>
  public partial class StatsFunctions : NMathFunctions
  {
    #region CountIf Methods

    /// <summary> 
    /// Counts number of specified elements of a double vector, <c>data</c>, that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criterion are counted. 
    /// </summary>
    /// <remarks> Similar to the NMath C library functions dvecct and dvecctne.</remarks>
    /// <param name="data">input double vector</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>count of elements</returns>
    /// <seealso cref="NaNCountIf(DoubleVector, StatsFunctions.LogicalDoubleFunction)">
    /// NaNCountIf</seealso> 
    /// <!-- Mat Lib name: dvecct -->
    public static int CountIf( DoubleVector data,
                        LogicalDoubleFunction function )
    {
      // NaN elements reach the function here. Any comparison with NaN is false, so a test like d >
      // 0 rejects them, but a negated test like !(d > 0) counts them. Empty data returns 0.
      int count = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) ) count++;
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of an array of doubles, <c>data</c>, that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criterion are counted. 
    /// </summary>
    /// <remarks> Similar to the NMath C library functions dvecct and dvecctne.</remarks>
    /// <param name="data">input array of doubles</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>count of elements</returns>
    /// <seealso cref="NaNCountIf(DoubleVector, StatsFunctions.LogicalDoubleFunction)">
    /// NaNCountIf</seealso> 
    /// <!-- Mat Lib name: dvecct -->
    public static int CountIf( double[] data,
                        LogicalDoubleFunction function )
    {
      int count = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) ) count++;
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of an array, <c>data</c>, of integers that satisfy 
    /// a specified test function, <c>function</c>. In this case, the input function takes arguments of type integer. 
    /// In any other respent, this method is identical to CountIf(double[]).
    /// </summary>
    /// <param name="data">input array of integers</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>count of elements</returns>
    /// <seealso cref="NaNCountIf(double[], LogicalDoubleFunction)">
    /// NaNCountIf</seealso> 
    /// <!-- Mat Lib name: dvecct -->
    public static int CountIf( int[] data,
                        LogicalIntFunction function )
    {
      int count = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) ) count++;
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of an array, <c>data</c>, of ints that satisfy 
    /// a specified test function, <c>function</c>. In this case, the input function takes arguments of type double. 
    /// In any other respent, this method is identical to CountIf(double[]).
    /// </summary>
    /// <param name="data">input array of integers</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>count of elements</returns>
    /// <seealso cref="NaNCountIf(double[], LogicalDoubleFunction)">
    /// NaNCountIf</seealso> 
    /// <!-- Mat Lib name: dvecct -->
    public static int CountIf( int[] data,
                        LogicalDoubleFunction function )
    {
      int count = 0;
      for (int i = 0; i < data.Length; i++)
      {
        // Each int is widened to double for the test; every int value converts exactly.
        if( function( data[i] ) ) count++;
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of a DFColumn <c>data</c> of doubles that satisfy 
    /// a specified test function, <c>function</c>. If the 
    /// column is of type DFNumericColumn or DFIntColumn, the respective optimized typed 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type double.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFNumericColumn or DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>Count of elements satisfying the criterion</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    /// <!-- Mat Lib name: dvecct -->
    public static int CountIf( IDFColumn data,
                         LogicalDoubleFunction function )
    {
      int count = 0;
      // DFNumericColumn is checked first and read as double. DFIntColumn values are cast. Only
      // other column types go through ConvertToDouble, so only they can raise the format error.
      if( data is DFNumericColumn )
      {
        DFNumericColumn column = (DFNumericColumn)data;
        for (int i = 0; i < column.Count; i++ )
        {
          if( function( column[i] ) ) count++;
        }
      }
      else if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( function( (double)column[i] ) ) count++;
        }
      }
      else 
      {
        // The try spans the whole loop, so any FormatException, whether from ConvertToDouble or
        // from the caller's function, is rethrown as NMathFormatConvertException naming CountIf
        // and DOUBLE with the original passed along. Other exception types pass through unchanged.
        try
        {
          for( int i = 0; i < data.Count; i++ )
          {
            if( function( ConvertToDouble( data[i] ) ) ) count++;
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "CountIf", DOUBLE, e );
        }
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of a DFColumn <c>data</c> of integers that satisfy 
    /// a specified test function, <c>function</c>. If the 
    /// column is of type DFIntColumn, the optimized 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type int.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>Count of elements satisfying the criterion</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    /// <!-- Mat Lib name: dvecct -->
    public static int CountIf( IDFColumn data,
                         LogicalIntFunction function )
    {
      int count = 0;
      // Only a DFIntColumn is read directly; a DFNumericColumn takes the conversion path like any
      // other type.
      if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for( int i = 0; i < column.Count; i++)
        {
          if( function( column[i] ) ) count++;
        }
      }
      else 
      {
        try
        {
          for( int i = 0; i < data.Count; i++ )
          {
            if( function( ConvertToInteger( data[i] ) ) ) count++;
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "CountIf", INTEGER, e );
        }
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of a DFColumn <c>data</c> of strings that satisfy 
    /// a specified test function, <c>function</c>. 
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual function <c>ToString</c> 
    /// is called on each element.</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>Count of elements satisfying the criterion</returns>
    /// <!-- Mat Lib name: dvecct -->
    public static int CountIf( IDFColumn data,
                         LogicalStringFunction function )
    {
      // Every item is tested on its string form, missing ones included; NaNCountIf skips missing
      // items.
      int count = 0;
      for( int i = 0; i < data.Count; i++ )
      {
        if( function( data.ToString( i ) ) ) count++;
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of a DoubleVector <c>data</c> that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criterion (excluding NaNs) are counted. 
    /// </summary>
    /// <param name="data">input double vector</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>count of elements</returns>
    /// <seealso cref="CountIf(DoubleVector, StatsFunctions.LogicalDoubleFunction)">
    /// CountIf</seealso> 
    /// <!-- Mat Lib name: dvecctne -->
    public static int NaNCountIf( DoubleVector data,
                           LogicalDoubleFunction function )
    {
      // NaNs are dropped before the test, so the function never sees one. With the test !(d > 2)
      // on [1, NaN, 3], CountIf gives 2 because the NaN passes, while this gives 1.
      int count = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if( !Double.IsNaN(data[i] ) )
        {
          if( function( data[i] ) ) count++;
        }
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of a double array <c>data</c> that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criterion (excluding NaNs) are counted. 
    /// </summary>
    /// <param name="data">input double array</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>count of elements</returns>
    /// <seealso cref="CountIf(DoubleVector, StatsFunctions.LogicalDoubleFunction)">
    /// CountIf</seealso> 
    /// <!-- Mat Lib name: dvecctne -->
    public static int NaNCountIf( double[] data,
                           LogicalDoubleFunction function )
    {
      int count = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if( !Double.IsNaN(data[i] ) )
        {
          if( function( data[i] ) ) count++;
        }
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of a DFColumn <c>data</c> of doubles that satisfy 
    /// a specified test function, <c>function</c> and that are not missing or NaN. 
    /// If the column is of type DFNumericColumn or DFIntColumn, the respective 
    /// optimized typed access is used. If it is a column of another type, the contents are 
    /// converted to type double.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFNumericColumn or DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>Count of data elements (excluding NaNs) and column items that are 
    ///  not missing data that satisfy the test function.</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static int NaNCountIf( IDFColumn data,
                           LogicalDoubleFunction function )
    {
      int count = 0;
      if( data is DFNumericColumn )
      {
        DFNumericColumn column = (DFNumericColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          // Missing items are skipped through the column's IsMissing check, not through a NaN
          // check on the value.
          if( !column.IsMissing( i ) )
          {
            if( function( column[i] ) ) count++;
          }
        }
      }
      else if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( !column.IsMissing( i ) )
          {
            if( function( (double)column[i] ) ) count++;
          }
        }
      }
      else 
      {
        try
        {
          for (int i = 0; i < data.Count; i++)
          {
            // IsMissing is checked before conversion, so missing items never reach ConvertToDouble
            // and cannot raise a format error.
            if( !data.IsMissing( i ) )
            {
              if( function( ConvertToDouble( data[i] ) ) ) count++;
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNCountIf", DOUBLE, e );
        }
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of a DFColumn <c>data</c> of integers that 
    /// satisfy a specified test function, <c>function</c> and that are not 
    /// missing. If the 
    /// column is of type DFIntColumn, the optimized 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type int.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>Count of column items that are not missing data that satisfy the test 
    ///  function.</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static int NaNCountIf( IDFColumn data,
                           LogicalIntFunction function )
    {
      int count = 0;
      if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( !column.IsMissing( i ) )
          {
            if( function( column[i] ) ) count++;
          }
        }
      }
      else 
      {
        try
        {
          for (int i = 0; i < data.Count; i++)
          {
            // IsMissing runs before ConvertToInteger, so a missing item is neither converted nor
            // counted.
            if( !data.IsMissing( i ) )
            {
              if( function( ConvertToInteger( data[i] ) ) ) count++;
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNCountIf", INTEGER, e );
        }
      }
      return count;
    }

    /// <summary> 
    /// Counts number of specified elements of a DFColumn <c>data</c> of strings that satisfy 
    /// a specified test function, <c>function</c> and that are not missing. 
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions 
    /// <c>ToString</c> and <c>IsMissing</c> are called on each element.</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>Count of elements satisfying the criterion that are not missing data</returns>
    public static int NaNCountIf( IDFColumn data,
                           LogicalStringFunction function )
    {
      int count = 0;
      for (int i = 0; i < data.Count; i++)
      {
        // Missing items are skipped before ToString, so the function sees only present strings.
        if( !data.IsMissing( i ) )
        {
          if( function( data.ToString( i ) ) ) count++;
        }
      }
      return count;
    }
    #endregion CountIf Methods

    #region If Methods

    /// <summary> 
    /// Tests for each element of a double vector <c>data</c> that satisfy 
    /// a specified test function, <c>function</c>. The result is a boolean vector 
    /// whose elements are false if the corresponding element in data does not 
    /// satisfy the criterion.
    /// </summary>
    /// <param name="data">input double vector</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>boolean vector with true elements corresponding to the tested 
    /// elements of the input</returns>
    /// <seealso cref="NaNIf(DoubleVector, StatsFunctions.LogicalDoubleFunction)">
    /// NaNIf</seealso> 
    public static bool[] If( DoubleVector data,
                    LogicalDoubleFunction function )
    {
      // The result has the same length as data, and results[i] always answers data[i], NaNs
      // included.
      bool[] results = new bool[data.Length];
      for (int i = 0; i < data.Length; i++)
      {
        results[i] = function( data[i] );
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of an array of integers, <c>data</c>, that satisfy 
    /// a specified test function, <c>function</c>. In this function, the input function takes arguments of type integer. 
    /// The result is a boolean array 
    /// whose elements are false if the corresponding element in data does not 
    /// satisfy the criterion.
    /// </summary>
    /// <param name="data">input array of integers</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>boolean vector with true elements corresponding to the tested 
    /// elements of the input</returns>
    public static bool[] If( int[] data,
                    LogicalIntFunction function )
    {
      bool[] results = new bool[data.Length];
      for (int i = 0; i < data.Length; i++)
      {
        results[i] = function( data[i] );
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of an array of doubles, <c>data</c>, that satisfy 
    /// a specified test function, <c>function</c>. The result is a boolean array 
    /// whose elements are false if the corresponding element in data does not 
    /// satisfy the criterion.
    /// </summary>
    /// <param name="data">input array of doubles</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>boolean vector with true elements corresponding to the tested 
    /// elements of the input</returns>
    public static bool[] If( double[] data,
                    LogicalDoubleFunction function )
    {
      bool[] results = new bool[data.Length];
      for (int i = 0; i < data.Length; i++)
      {
        results[i] = function( data[i] );
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of an array of ints, <c>data</c>, that satisfy 
    /// a specified test function, <c>function</c>. In this case, the test function takes an argument of type double. 
    /// In all other respects this
    /// method is identical to If(double[]).
    /// </summary>
    /// <param name="data">input array of int</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>boolean array with elements corresponding to the tested 
    /// elements of the input</returns>
    public static bool[] If( int[] data,
                    LogicalDoubleFunction function )
    {
      bool[] results = new bool[data.Length];
      for( int i = 0; i < data.Length; i++ )
      {
        results[i] = function( data[i] );
      }
      return results;
    }

    /// <summary>
    /// Tests for each element of a DFColumn <c>data</c> of doubles that satisfy 
    /// a specified test function, <c>function</c>. If the 
    /// column is of type DFNumericColumn or DFIntColumn, the respective optimized typed 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type double.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFNumericColumn or DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>boolean vector with true elements corresponding to the tested 
    /// elements of the input</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static bool[] If( IDFColumn data,
                    LogicalDoubleFunction function )
    {
      // The array is sized from data.Count, so each branch fills one slot per index and no item is
      // skipped.
      bool[] results = new bool[data.Count];
      if( data is DFNumericColumn )
      {
        DFNumericColumn column = (DFNumericColumn)data;
        for (int i = 0; i < column.Count; i++ )
        {
          results[i] = function( column[i] );
        }
      }
      else if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for( int i = 0; i < column.Count; i++ )
        {
          // Each int is widened to double for the test; the values convert exactly.
          results[i] = function( column[i] );
        }
      }
      else 
      {
        try
        {
          for( int i = 0; i < data.Count; i++ )
          {
            results[i] = function( ConvertToDouble( data[i] ) );
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "If", DOUBLE, e );
        }
      }
      return results;
    }

    /// <summary>
    /// Tests for each element of a DFColumn <c>data</c> of integers that satisfy 
    /// a specified test function, <c>function</c>. If the 
    /// column is of type DFIntColumn, the optimized 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type int.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>boolean vector with true elements corresponding to the tested 
    /// elements of the input</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static bool[] If( IDFColumn data,
                    LogicalIntFunction function )
    {
      bool[] results = new bool[data.Count];
      if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          results[i] = function( column[i] );
        }
      }
      else 
      {
        try
        {
          for( int i = 0; i < data.Count; i++ )
          {
            results[i] = function( ConvertToInteger( data[i] ) );
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "If", INTEGER, e );
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of strings that satisfy 
    /// a specified test function, <c>function</c>. 
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual function <c>ToString</c> 
    /// is called for data elements.</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>boolean vector with true elements corresponding to the tested 
    /// elements of the input</returns>
    public static bool[] If( IDFColumn data,
                    LogicalStringFunction function )
    {
      bool[] results = new bool[data.Count];
      for (int i = 0; i < data.Count; i++)
      {
        results[i] = function( data.ToString( i ) );
      }
      return results;
    }

    /// <summary> 
    /// Tests for elements of a DoubleVector <c>data</c> that satisfy 
    /// a specified test function, <c>function</c>. The result is a boolean 
    /// array whose length corresponds to the input data without its NaNs. Elements
    /// are false if the corresponding element in data does not 
    /// satisfy the criterion.
    /// </summary>
    /// <remarks> For example: 
    /// <code>
    /// DoubleVector data = new DoubleVector( 1,2,3,4,5,6,7,8 );
    /// data.AsOutput(); //[1,2,3,4,5,6,7,8]
    /// 
    /// data.SetElements( 1, 3, 9 );
    /// data.AsOutput(); //[9,2,9,4,5,6,7,8]
    /// 
    /// data.SetElements( 5, 8, Double.NaN );
    /// data.AsOutput(); //[9,2,9,4,5,NaN,NaN,NaN]
    /// 
    /// bool[] results = StatsFunctions.NaNIf( data, 
    ///                             delegate( double d ) { return d % 2 == 0; } );
    /// 
    /// StatsFunctions.PrintArray( results, new Formatter(11, 2) );
    /// //Output: 
    /// //0.00       1.00       0.00       1.00       0.00      
    /// 
    /// </code>
    /// </remarks>
    /// <param name="data">input double vector</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>boolean array with elements corresponding to the tested 
    /// elements of the input</returns>
    /// <seealso cref="If(DoubleVector, StatsFunctions.LogicalDoubleFunction)">If</seealso> 
    public static bool[] NaNIf( DoubleVector data,
                       LogicalDoubleFunction function )
    {
      // results is sized by NaNCount and filled packed: test is the next free slot and advances
      // only when an element is kept, so result positions stop matching data indices after the
      // first NaN. For data [NaN, 2, 3], results[0] answers data[1] and results[1] answers
      // data[2].
      bool[] results = new bool[NaNCount( data )];
      int test = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if( !Double.IsNaN( data[i] ) )
        {
          results[test] = function( data[i] );
          test++;
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each non-NaN element of a double array <c>data</c> that satisfy 
    /// a specified test function, <c>function</c>. The result is a boolean array 
    /// whose elements are false if the corresponding element in data does not 
    /// satisfy the criterion.
    /// </summary>
    /// <remarks> For example: 
    /// <code>
    /// double[] data = new double[] { 1, 2, 3, 4, 5, 6, 7, 8 };
    /// StatsFunctions.PrintArray( data, new Formatter(11, 0 ) );
    ///     //Output: 
    ///     //1           2           3           4           5           6           7           8
    /// 
    /// data[0] = Double.NaN;
    /// data[3] = Double.NaN;
    /// StatsFunctions.PrintArray( data, new Formatter(11, 0 ) );
    ///     //Output: 
    ///     //NaN         2           3         NaN           5           6           7           8
    /// 
    /// bool[] results = StatsFunctions.NaNIf( data, 
    ///                                 delegate( double d ) { return d % 2 == 0; } );
    /// StatsFunctions.PrintArray( results, new Formatter(11, 2) );
    /// //Output: 
    /// //1.00       0.00       0.00       1.00       0.00       1.00   
    /// </code>
    /// </remarks>
    /// <param name="data">input array of doubles</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>boolean array with elements corresponding to the tested 
    /// elements of the input</returns>
    /// <seealso cref="If(double[], StatsFunctions.LogicalDoubleFunction)">If</seealso> 
    public static bool[] NaNIf( double[] data,
                       LogicalDoubleFunction function )
    {
      // Packed the same way as the DoubleVector overload: a skipped NaN leaves no gap, so
      // results[k] belongs to the k-th non-NaN element, not to data[k].
      bool[] results = new bool[NaNCount( data )];
      int test = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if( !Double.IsNaN( data[i] ) )
        {
          results[test] = function( data[i] );
          test++;
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of doubles that satisfy 
    /// a specified test function, <c>function</c> and that are not missing or NaNs. 
    /// The result is a boolean array 
    /// whose elements are false if the corresponding element in data does not 
    /// satisfy the criterion.
    /// If the 
    /// column is of type DFNumericColumn or DFIntColumn, the respective 
    /// optimized typed access is used. If it is a column of another type, the contents are 
    /// converted to type double.
    /// In this case, the test function takes an argument of type double so that 
    /// the results remain centered on the NMathFunctions library.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFNumericColumn or DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>boolean vector with true elements corresponding to the tested 
    /// elements of the input</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static bool[] NaNIf( IDFColumn data,
                       LogicalDoubleFunction function )
    {
      // The length comes from NaNCount while the loops skip by IsMissing; test moves only for kept
      // items, so the results are packed in column order with the skipped items dropped.
      bool[] results = new bool[NaNCount( data )];
      int test = 0;
      if( data is DFNumericColumn )
      {
        DFNumericColumn column = (DFNumericColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( !column.IsMissing( i ) )
          {
            results[test] = function( column[i] );
            test++;
          }
        }
      }
      else if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( !column.IsMissing( i ) )
          {
            results[test] = function( column[i] );
            test++;
          }
        }
      }
      else 
      {
        try
        {
          for( int i = 0; i < data.Count; i++ )
          {
            if( !data.IsMissing( i ) )
            {
              results[test] = function( ConvertToDouble( data[i] ) );
              test++;
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNIf", DOUBLE, e );
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of integers that satisfy 
    /// a specified test function, <c>function</c> and that are not missing. The 
    /// result is a boolean array 
    /// whose elements are false if the corresponding element in data does not 
    /// satisfy the criterion.
    /// If the 
    /// column is of type DFIntColumn, the optimized 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type int.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>boolean vector with true elements corresponding to the tested 
    /// elements of the input</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static bool[] NaNIf( IDFColumn data,
                       LogicalIntFunction function )
    {
      // Packed like the double overload: one slot per non-missing item, in column order, with test
      // as the next free slot.
      bool[] results = new bool[NaNCount( data )];
      int test = 0;
      if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( !column.IsMissing( i ) )
          {
            results[test] = function( column[i] );
            test++;
          }
        }
      }
      else 
      {
        try
        {
          for (int i = 0; i < data.Count; i++)
          {
            if( !data.IsMissing( i ) )
            {
              results[test] = function( ConvertToInteger( data[i] ) );
              test++;
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNIf", INTEGER, e );
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of strings that satisfy 
    /// a specified test function, <c>function</c>. The result is a boolean array 
    /// whose elements are false if the corresponding element in data does not 
    /// satisfy the criterion.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions 
    /// <c>IsMissing</c> and <c>ToString</c> are called for each data element.</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <returns>boolean vector with elements corresponding to the tested 
    /// non-missing elements of the input</returns>
    public static bool[] NaNIf( IDFColumn data,
                       LogicalStringFunction function )
    {
      // A missing string gets no slot, so results[k] matches the k-th non-missing item, not item
      // k.
      bool[] results = new bool[NaNCount( data )];
      int test = 0;
      for( int i = 0; i < data.Count; i++ )
      {
        if( !data.IsMissing( i ) )
        {
          results[test] = function( data.ToString( i ) );
          test++;
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a double vector <c>data</c> that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// </summary>
    /// <remarks> For example, given the vector A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, -1 ) 
    /// will produce [-3 -2 -1 0 -1 -1 -1] as a result.</remarks>
    /// <param name="data">input double vector</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <returns>vector corresponding to input with set value replacing tested 
    /// elements</returns>
    public static DoubleVector If( DoubleVector data,
                          LogicalDoubleFunction function, double ifTrue )
    {
      // Each slot is written in one branch or the other, so the result holds either ifTrue or the
      // input value, whatever the clone started with. Nothing is written to data.
      DoubleVector results = (DoubleVector)data.Clone();
      for (int i = 0; i < data.Length; i++)
      {
        if( function( data[i] ) )
        {
          results[i] = ifTrue;
        }
        else
        {
          results[i] = data[i];
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a double array <c>data</c> that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// </summary>
    /// <remarks> For example, given the array A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, -1 ) 
    /// will produce [-3 -2 -1 0 -1 -1 -1] as a result.</remarks>
    /// <param name="data">input array of doubles</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <returns>result array corresponding to input with set value replacing tested 
    /// elements</returns>
    public static double[] If( double[] data,
                      LogicalDoubleFunction function, double ifTrue )
    {
      // A new array of the same length receives every slot. For [-1, 4] with Positive and ifTrue
      // 0, the result is [-1, 0], and data is left unwritten.
      double[] results = new double[data.Length];
      for (int i = 0; i < data.Length; i++)
      {
        if( function( data[i] ) )
        {
          results[i] = ifTrue;
        }
        else
        {
          results[i] = data[i];
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of an array of ints, <c>data</c>, that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// The test function takes an argument of integers. 
    /// In all other respects, this function is identical to If( double[], LogicalDoubleFunction, double ).
    /// </summary>
    /// <remarks> For example, given the array A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, -1 ) 
    /// will produce [-3 -2 -1 0 -1 -1 -1] as a result.</remarks>
    /// <param name="data">input array of ints</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <returns>result array corresponding to input with set value replacing tested 
    /// elements</returns>
    public static int[] If( int[] data,
                      LogicalIntFunction function, int ifTrue )
    {
      // The int result keeps non-matching values unchanged. For [5, -5] with Positive and ifTrue
      // 0, it is [0, -5].
      int[] results = new int[data.Length];
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          results[i] = ifTrue;
        }
        else
        {
          results[i] = data[i];
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of an array of ints, <c>data</c>, that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// The test function takes an argument of type double, and results are type double.
    /// In all other respects, this function is identical to If( double[], LogicalDoubleFunction, double ).
    /// </summary>
    /// <remarks> For example, given the array A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, -1 ) 
    /// will produce [-3 -2 -1 0 -1 -1 -1] as a result.</remarks>
    /// <param name="data">input array of ints</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <returns>result array as double corresponding to input with set value replacing tested 
    /// elements</returns>
    public static double[] If( int[] data,
                      LogicalDoubleFunction function, double ifTrue )
    {
      // Each int is widened to double for both the test and the kept value, so the result is a
      // double array of the same length.
      double[] results = new double[data.Length];
      for (int i = 0; i < data.Length; i++)
      {
        if( function( data[i] ) )
        {
          results[i] = ifTrue;
        }
        else
        {
          results[i] = data[i];
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of numbers that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// If the column is of type DFNumericColumn or DFIntColumn, the 
    /// respective optimized typed access is used. If it is a column of another type, the 
    /// contents are 
    /// converted to type double.
    /// </summary>
    /// <remarks> For example, given the numeric column A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, -1 ) 
    /// will produce [-3 -2 -1 0 -1 -1 -1] as a result.</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <returns>result column corresponding to input with set value replacing tested 
    /// elements</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static IDFColumn If( IDFColumn data,
                       LogicalDoubleFunction function, double ifTrue )
    {
      // There are three paths. A DFNumericColumn is cloned and only matching items are
      // overwritten. A DFIntColumn is widened into a new DFNumericColumn with the same name. Any
      // other column is converted item by item. The result is always a DFNumericColumn.
      DFNumericColumn results;
      if( data is DFNumericColumn )
      {
        results = (DFNumericColumn)data.Clone( );
        for( int i = 0; i < results.Count; i++ )
        {
          // results[i] is read before it is written, so the test sees the cloned value, and a
          // replacement at i never affects another index.
          if( function( results[i] ) )
          {
            results[i] = ifTrue;
          }
        }
      }
      else if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        // For the ints [-3, 2] with Positive and ifTrue -1, this builds the double column [-3,
        // -1]. Every int converts to double exactly.
        results = new DFNumericColumn( column.Name );
        for( int i = 0; i < column.Count; i++ )
        {
          if( function( column[i] ) )
          {
            results.Add( ifTrue );
          }
          else 
          {
            results.Add( column[i] );
          }
        }
      }
      else
      {
        // If a FormatException stops the loop partway, this partly built column is dropped and
        // only the wrapped exception reaches the caller.
        results = new DFNumericColumn( data.Name );
        try
        {
          for (int i = 0; i < data.Count; i++)
          {
            // Converted once and reused, so the value stored for a non-match is exactly the value
            // the function tested.
            double convert = ConvertToDouble( data[i] );
            if( function( convert ) )
            {
              results.Add( ifTrue );
            }
            else
            {
              results.Add( convert );
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "If", DOUBLE, e );
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of integers that satisfy 
    /// a specified test function, <c>function</c>. 
    /// The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// If the 
    /// column is of type DFIntColumn, the optimized 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type int.
    /// </summary>
    /// <remarks> For example, given the integer column A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, -1 ) 
    /// will produce [-3 -2 -1 0 -1 -1 -1] as a result.</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <returns>result column corresponding to input with set value replacing tested 
    /// elements</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static IDFColumn If( IDFColumn data,
                       LogicalIntFunction function, int ifTrue )
    {
      // The result is always a DFIntColumn: cloned and patched for a DFIntColumn input, otherwise
      // rebuilt through ConvertToInteger under the source column's name.
      DFIntColumn results;
      if( data is DFIntColumn )
      {
        results = (DFIntColumn)data.Clone( );
        for (int i = 0; i < results.Count; i++)
        {
          if( function( results[i] ) )
          {
            results[i] = ifTrue;
          }
        }
      }
      else
      {
        results = new DFIntColumn( data.Name );
        try
        {
          for( int i = 0; i < data.Count; i++ )
          {
            // One conversion feeds both the test and the kept value.
            int convert = ConvertToInteger( data[i] );
            if( function( convert ) )
            {
              results.Add( ifTrue );
            }
            else
            {
              results.Add( convert );
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "If", INTEGER, e );
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of strings that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual function 
    /// <c>ToString</c> is called for each
    /// data element.<p> For example, given a column of strings with contents 
    /// <c>A -- A+</c>, the following code will return a column with contents 
    /// <c>- -- A+</c>.</p>
    /// <code>
    /// DFStringColumn stringData = new DFStringColumn( "Sample String Data", 
    ///                      new String[] { "A", "--", "A+" } );
    /// IDFColumn result = StatsFunctions.If( stringData, 
    ///                                      delegate( string data ) {
    ///                                            return data == "A"; }, 
    ///                                      "-" );
    /// </code>
    /// </remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for each element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <returns>result column corresponding to input with set value replacing tested 
    /// elements</returns>
    public static IDFColumn If( IDFColumn data,
                       LogicalStringFunction function, string ifTrue )
    {
      // The result is built from data and tested on its own ToString values. Each slot is tested
      // before it is overwritten, so a replacement such as "-" is never retested.
      DFStringColumn results = new DFStringColumn( data.Name, data );
      for (int i = 0; i < results.Count; i++)
      {
        if( function( results.ToString( i ) ) )
        {
          results[i] = ifTrue;
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a double vector <c>data</c> that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// Otherwise result 
    /// elements are set to <c>ifFalse</c>.
    /// </summary>
    /// <remarks> For example, given the vector A containing elements 
    /// [-3 -2 -1 0 1 2 3], function 
    /// </remarks>
    /// If( A, Positive, 1, -1 ) 
    /// will produce [-1 -1 -1 -1 1 1 1] as a result.
    /// <param name="data">input double vector</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <param name="ifFalse">value to replace in the result where data does not satisfy
    /// the function criterion</param>
    /// <returns>vector corresponding to input with set values replacing tested 
    /// elements</returns>
    public static DoubleVector If( DoubleVector data,
                          LogicalDoubleFunction function, double ifTrue, double ifFalse )
    {
      // No input value survives, so the result depends only on which elements pass the test. It
      // has the same length as data.
      DoubleVector results = (DoubleVector)data.Clone();
      for (int i = 0; i < data.Length; i++)
      {
        if( function( data[i] ) )
        {
          results[i] = ifTrue;
        }
        else
        {
          results[i] = ifFalse;
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a double array <c>data</c> that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// Otherwise result 
    /// elements are set to <c>ifFalse</c>. 
    /// </summary>
    /// <remarks> For example, given the array A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, 1, -1 ) 
    /// will produce [-1 -1 -1 -1 1 1 1] as a result.</remarks>
    /// <param name="data">input array of doubles</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <param name="ifFalse">value to replace in the result where data does not satisfy
    /// the function criterion</param>
    /// <returns>array corresponding to input with set values replacing tested 
    /// elements</returns>
    public static double[] If( double[] data,
                      LogicalDoubleFunction function, double ifTrue, double ifFalse )
    {
      // Each slot becomes ifTrue or ifFalse; an empty input gives an empty array.
      double[] results = new double[data.Length];
      for (int i = 0; i < data.Length; i++)
      {
        if( function( data[i] ) )
        {
          results[i] = ifTrue;
        }
        else
        {
          results[i] = ifFalse;
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of an array of ints, <c>data</c>, that satisfy 
    /// a specified test function, <c>function</c>. In this case, function takes arguments of type double, 
    /// and results are type double.
    /// </summary>
    /// <remarks> For example, given the array A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, 1, -1 ) 
    /// will produce [-1 -1 -1 -1 1 1 1] as a result.
    /// </remarks>
    /// <param name="data">input array of integers</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <param name="ifFalse">value to replace in the result where data does not satisfy
    /// the function criterion</param>
    /// <returns>result array as double corresponding to input with set values replacing tested 
    /// elements</returns>
    public static double[] If(int[] data,
                    LogicalDoubleFunction function, double ifTrue, double ifFalse )
    {
      // The ints are widened to double only for the test, and the outputs are the two supplied
      // doubles.
      double[] results = new double[data.Length];
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          results[i] = ifTrue;
        }
        else
        {
          results[i] = ifFalse;
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of an array of ints, <c>data</c>, that satisfy 
    /// a specified test function, <c>function</c>. In this case, the test function takes arguments of 
    /// type integer, and results are type integer.
    /// </summary>
    /// <remarks> For example, given the array A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, 1, -1 ) 
    /// will produce [-1 -1 -1 -1 1 1 1] as a result.
    /// </remarks>
    /// <param name="data">input array of integers</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <param name="ifFalse">value to replace in the result where data does not satisfy
    /// the function criterion</param>
    /// <returns>result array corresponding to input with set values replacing tested 
    /// elements</returns>
    public static int[] If( int[] data,
                    LogicalIntFunction function, int ifTrue, int ifFalse )
    {
      // The int result holds only ifTrue or ifFalse, one per input element.
      int[] results = new int[data.Length];
      for (int i = 0; i < data.Length; i++)
      {
        if( function( data[i] ) )
        {
          results[i] = ifTrue;
        }
        else
        {
          results[i] = ifFalse;
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of numbers that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument 
    /// <c>ifTrue</c>. Otherwise result 
    /// elements are set to <c>ifFalse</c>. 
    /// If the 
    /// column is of type DFNumericColumn or DFIntColumn, the respective 
    /// optimized typed access is used. If it is a column of another type, the contents are 
    /// converted to type double.
    /// </summary>
    /// <remarks> For example, given the numeric column A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, 1, -1 ) 
    /// will produce [-1 -1 -1 -1 1 1 1] as a result.</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <param name="ifFalse">value to replace in the result where data does not satisfy
    /// the function criterion</param>
    /// <returns>vector derived from input in which elements are set according to 
    /// the provided test function</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static IDFColumn If( IDFColumn data,
                       LogicalDoubleFunction function, double ifTrue, double ifFalse )
    {
      // Every output is ifTrue or ifFalse, and the input values only drive the test. For [-3, 0,
      // 2] with Positive, 1 and -1, the column holds [-1, -1, 1].
      DFNumericColumn results;
      if( data is DFNumericColumn )
      {
        results = (DFNumericColumn)data.Clone( );
        for (int i = 0; i < data.Count; i++)
        {
          if( function( results[i] ) )
          {
            results[i] = ifTrue;
          }
          else
          {
            results[i] = ifFalse;
          }
        }
      }
      else if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        results = new DFNumericColumn( data.Name );
        for( int i = 0; i < column.Count; i++ )
        {
          if( function( column[i] ) )
          {
            results.Add( ifTrue );
          }
          else 
          {
            results.Add( ifFalse );
          }
        }
      }
      else
      {
        // Conversion happens only to run the test; the converted value itself is never stored.
        results = new DFNumericColumn( data.Name );
        try
        {
          for (int i = 0; i < data.Count; i++)
          {
            if( function( ConvertToDouble( data[i] ) ) )
            {
              results.Add( ifTrue );
            }
            else
            {
              results.Add( ifFalse );
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "If", DOUBLE, e );
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of integers that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// Otherwise result 
    /// elements are set to <c>ifFalse</c>. 
    /// If the 
    /// column is of type DFIntColumn, the optimized 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type int.
    /// </summary>
    /// <remarks> For example, given the integer column A containing elements 
    /// [-3 -2 -1 0 1 2 3], function If( A, Positive, 1, -1 ) 
    /// will produce [-1 -1 -1 -1 1 1 1] as a result.</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <param name="ifFalse">value to replace in the result where data does not satisfy
    /// the function criterion</param>
    /// <returns>vector derived from input in which elements are set according to 
    /// the provided test function</returns>
    public static IDFColumn If( IDFColumn data,
                       LogicalIntFunction function, int ifTrue, int ifFalse )
    {
      // As in the double overload, the input values only choose between ifTrue and ifFalse. The
      // result is a DFIntColumn in both paths.
      DFIntColumn results;
      if( data is DFIntColumn )
      {
        results = (DFIntColumn)data.Clone( );
        for (int i = 0; i < data.Count; i++)
        {
          if( function( results[i] ) )
          {
            results[i] = ifTrue;
          }
          else
          {
            results[i] = ifFalse;
          }
        }
      }
      else
      {
        results = new DFIntColumn( data.Name );
        try
        {
          for (int i = 0; i < data.Count; i++)
          {
            if( function( ConvertToInteger( data[i] ) ) )
            {
              results.Add( ifTrue );
            }
            else
            {
              results.Add( ifFalse );
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "If", INTEGER, e );
        }
      }
      return results;
    }

    /// <summary> 
    /// Tests for each element of a DFColumn <c>data</c> of strings that satisfy 
    /// a specified test function, <c>function</c>. The number of elements in data 
    /// that satisfy the criteron are replaced by the value of the argument <c>ifTrue</c>. 
    /// Otherwise result 
    /// elements are set to <c>ifFalse</c>.
    /// </summary>
    /// <remarks> Indexed access is used. Virtual function 
    /// <c>ToString</c> is called for each data element.</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="ifTrue">value to replace in the result where data does satisfy
    /// the function criterion</param>
    /// <param name="ifFalse">value to replace in the result where data does not satisfy
    /// the function criterion</param>
    /// <returns>vector derived from input in which elements are set according to 
    /// the provided test function</returns>
    public static IDFColumn If( IDFColumn data,
                       LogicalStringFunction function, string ifTrue, string ifFalse )
    {
      // Every slot is overwritten with ifTrue or ifFalse, so only the name and the length carry
      // over from data. Each slot's string is still tested before it is replaced.
      DFStringColumn results = new DFStringColumn( data.Name, data );
      for (int i = 0; i < data.Count; i++)
      {
        if( function( results.ToString( i ) ) )
        {
          results[i] = ifTrue;
        }
        else
        {
          results[i] = ifFalse;
        }
      }
      return results;
    }
    #endregion If Methods

    #region SumIf

    /// <summary> 
    /// Given a double vector <c>data</c> that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those elements of data that satisfy the criterion.
    /// </summary>
    /// <param name="data">input double vector</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>sum of specified elements</returns>
    public static double SumIf( DoubleVector data,
                       LogicalDoubleFunction function )
    {
      // If the function accepts a NaN, the sum stays NaN from then on; NaNSumIf drops NaNs before
      // the test. Empty data or no matches give 0.
      double sum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if( function( data[i] ) )
        {
          sum = sum + data[i];
        }
      }
      return sum;
    }

    /// <summary> 
    /// Given a double array <c>data</c> that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those elements of data that satisfy the criterion.
    /// </summary>
    /// <param name="data">input double array</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>sum of specified elements</returns>
    public static double SumIf( double[] data,
                       LogicalDoubleFunction function )
    {
      // Same NaN rule as the DoubleVector overload: an accepted NaN turns the whole sum into NaN.
      double sum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if( function( data[i] ) )
        {
          sum = sum + data[i];
        }
      }
      return sum;
    }

    /// <summary> 
    /// Given an array of ints, <c>data</c>, that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those elements of data that satisfy the criterion.
    /// The results are ints as well.
    /// </summary>
    /// <param name="data">input array of ints</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>sum of specified elements</returns>
    public static int SumIf( int[] data,
                       LogicalDoubleFunction function )
    {
      // The test sees each int widened to double, but the total stays an int. In C#'s default
      // unchecked context, a total that passes Int32.MaxValue wraps around instead of throwing.
      int sum = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          sum = sum + data[i];
        }
      }
      return sum;
    }

    /// <summary> 
    /// Given an array of ints, <c>data</c>, that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those elements of data that satisfy the criterion.
    /// The results are ints as well.
    /// </summary>
    /// <param name="data">input array of ints</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>sum of specified elements</returns>
    public static int SumIf( int[] data,
                       LogicalIntFunction function )
    {
      // The int total follows the same unchecked wrap rule as the other int overloads. Empty data
      // or no matches give 0.
      int sum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if( function( data[i] ) )
        {
          sum = sum + data[i];
        }
      }
      return sum;
    }

    /// <summary>
    /// Given a DFColumn <c>data</c> of numbers that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those elements of data that satisfy the criterion.
    /// If the column is of type DFNumericColumn or DFIntColumn, the respective optimized typed 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type double.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFNumericColumn or DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>The sum of the specified elements</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static double SumIf( IDFColumn data,
                       LogicalDoubleFunction function )
    {
      double sum = 0;
      // Unlike NaNSumIf, this makes no IsMissing check, so every item is read, tested and, if it
      // matches, added.
      if( data is DFNumericColumn )
      {
        DFNumericColumn column = (DFNumericColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( function( column[i] ) )
          {
            sum = sum + column[i];
          }
        }
      }
      else if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( function( column[i] ) )
          {
            sum = sum + column[i];
          }
        }
      }
      else 
      {
        try
        {
          for (int i = 0; i < data.Count; i++)
          {
            // The value is converted once, and that same value is tested and added.
            double convert = ConvertToDouble( data[i] );
            if( function( convert ) )
            {
              sum = sum + convert;
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "SumIf", DOUBLE, e );
        }
      }
      return sum;
    }

    /// <summary>
    /// Given a DFColumn <c>data</c> of integers that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those elements of data that satisfy the criterion. 
    // In this case, the tests are on an int and the result is in ints as well.
    /// If the column is of type DFIntColumn, the optimized 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type int.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>sum of specified elements</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static int SumIf( IDFColumn data,
                       LogicalIntFunction function )
    {
      // The total is an int, whether it is read directly from a DFIntColumn or converted. It wraps
      // past Int32.MaxValue in the default unchecked context.
      int sum = 0;
      if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for( int i = 0; i < column.Count; i++ )
        {
          if( function( column[i] ) )
          {
            sum = sum + column[i];
          }
        }
      }
      else 
      {
        try
        {
          for( int i = 0; i < data.Count; i++ )
          {
            int convert = ConvertToInteger( data[i] );
            if( function( convert ) )
            {
              sum = sum + convert;
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "SumIf", INTEGER, e );
        }
      }
      return sum;
    }

    /// <summary> 
    /// Given a DoubleVector <c>data</c> that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those non-NaN elements of data that satisfy the criterion.
    /// </summary>
    /// <param name="data">input double vector</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>sum of specified elements</returns>
    /// <seealso cref="SumIf(DoubleVector, StatsFunctions.LogicalDoubleFunction)">
    /// SumIf</seealso> 
    public static double NaNSumIf( DoubleVector data,
                           LogicalDoubleFunction function )
    {
      // NaNs are removed before the test, so a NaN can never enter the total through the function.
      double sum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if( !Double.IsNaN(data[i] ) )
        {
          if( function( data[i] ) )
          {
            sum = sum + data[i];
          }
        }
      }
      return sum;
    }

    /// <summary> 
    /// Given a double array <c>data</c> that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those non-NaN elements of data that satisfy the criterion.
    /// </summary>
    /// <param name="data">input double array</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>sum of specified elements</returns>
    /// <seealso cref="SumIf(double[], StatsFunctions.LogicalDoubleFunction)">
    /// SumIf</seealso> 
    public static double NaNSumIf( double[] data,
                           LogicalDoubleFunction function )
    {
      // NaNs are skipped before the test, as in the DoubleVector overload.
      double sum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if( !Double.IsNaN(data[i] ) )
        {
          if( function( data[i] ) )
          {
            sum = sum + data[i];
          }
        }
      }
      return sum;
    }

    /// <summary>
    /// Given a DFColumn <c>data</c> of doubles that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those non-missing elements of data that satisfy the criterion.
    // In this case, the test function takes an argument of type double so that 
    // the data remains centered on the NMathFunctions library.
    /// If the column is of type DFNumericColumn or DFIntColumn, the respective 
    /// optimized typed access is used. If it is a column of another type, the contents are 
    /// converted to type double.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFNumericColumn or DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>sum of specified elements</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static double NaNSumIf( IDFColumn data,
                           LogicalDoubleFunction function )
    {
      double sum = 0;
      if( data is DFNumericColumn )
      {
        DFNumericColumn column = (DFNumericColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( !column.IsMissing( i ) )
          {
            if( function( column[i] ) )
            {
              sum = sum + column[i];
            }
          }
        }
      }
      else if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( !column.IsMissing( i ) )
          {
            if( function( column[i] ) )
            {
              sum = sum + column[i];
            }
          }
        }
      }
      else 
      {
        try
        {
          for( int i = 0; i < data.Count; i++ )
          {
            // Missing items are skipped before conversion, so they can neither fail to convert nor
            // add to the total.
            if( !data.IsMissing( i ) )
            {
              double convert = ConvertToDouble( data[i] );
              if( function( convert ) )
              {
                sum = sum + convert;
              }
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNSumIf", DOUBLE, e );
        }
      }
      return sum;
    }

    /// <summary>
    /// Given a DFColumn <c>data</c> of integers that satisfies 
    /// a specified test function, <c>function</c>, the function 
    /// computes the sum of those non-missing elements of data that satisfy the criterion.
    /// If the column is of type DFIntColumn, the optimized 
    /// access is used. If it is a column of another type, the contents are 
    /// converted to type int.
    /// </summary>
    /// <remarks> Data element access is via indexing. Virtual functions <c>IsMissing</c> 
    /// and <c>ToString</c> are called for data elements that are not subclasses of 
    /// DFIntColumn</remarks>
    /// <param name="data">input DFColumn</param>
    /// <param name="function">function used to test for specified element</param>
    /// <returns>sum of specified elements</returns>
    /// <exception cref="NMathFormatConvertException">Thrown when a column item 
    /// cannot be converted to the type expected by the specified function.</exception>
    public static int NaNSumIf( IDFColumn data,
                           LogicalIntFunction function )
    {
      // This is an int total over non-missing items only, with the same unchecked wrap rule.
      int sum = 0;
      if( data is DFIntColumn )
      {
        DFIntColumn column = (DFIntColumn)data;
        for (int i = 0; i < column.Count; i++)
        {
          if( !column.IsMissing( i ) )
          {
            if( function( column[i] ) )
            {
              sum = sum + column[i];
            }
          }
        }
      }
      else 
      {
        try
        {
          for (int i = 0; i < data.Count; i++)
          {
            // Same order as the double overload: the missing check comes first, then one
            // conversion whose value is both tested and added.
            if( !data.IsMissing( i ) )
            {
              int convert = ConvertToInteger( data[i] );
              if( function( convert ) )
              {
                sum = sum + convert;
              }
            }
          }
        }
        catch( FormatException e )
        {
          throw new NMathFormatConvertException( "NaNSumIf", INTEGER, e );
        }
      }
      return sum;
    }

    /// <summary> 
    /// Given double vectors <c>data</c> and <c>sum</c>, and a 
    /// test function, <c>function</c>, returns the total of the elements in <c>sum</c> 
    /// corresponding to elements in data that satisfy the test function. The vectors
    /// must have the same size.
    /// </summary>
    /// <param name="data">primary input double vector</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="sum">secondary double input vector -- elements correspond to
    /// data vector</param>
    /// <returns>sum of specified elements</returns>
    public static double SumIf( DoubleVector data,
                       LogicalDoubleFunction function, DoubleVector sum )
    {
      // The length check runs before any addition, so a mismatch throws with no partial total. For
      // data [1, -2, 3], sum [10, 20, 30] and Positive, the result is 40.
      if( data.Length != sum.Length )
      {
        throw new MismatchedSizeException( "Vectors must have the same size "
          + "to apply SumIf function." );
      }
      double total = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          total = total + sum[i];
        }
      }
      return total;
    }

    /// <summary> 
    /// Given double arrays <c>data</c> and <c>sum</c>, and a 
    /// test function, <c>function</c>, returns the total of the elements in <c>sum</c> 
    /// corresponding to elements in data that satisfy the test function. The array
    /// lengths must be the same.
    /// </summary>
    /// <param name="data">primary input double array</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="sum">secondary double input array -- elements correspond to
    /// data array</param>
    /// <returns>sum of specified elements</returns>
    public static double SumIf( double[] data,
                       LogicalDoubleFunction function, double[] sum )
    {
      // The lengths must match before indexing sum[i]. Only the elements of sum are added; data
      // only selects them.
      if( data.Length != sum.Length )
      {
        throw new MismatchedSizeException( "Arrays must have the same length "
          + "to apply SumIf function." );
      }
      double total = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          total = total + sum[i];
        }
      }
      return total;
    }

    /// <summary> 
    /// Given an array of ints <c>data</c>, a 
    /// test function, <c>function</c>, and an array of double <c>sum</c> 
    /// this method returns the total of the elements in <c>sum</c> 
    /// corresponding to elements in data that satisfy the test function. 
    /// Both arrays
    /// must have the same number of elements.
    /// </summary>
    /// <param name="data">primary input array of ints</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="sum">secondary double input array -- elements correspond to
    /// data array</param>
    /// <returns>sum of specified elements</returns>
    public static double SumIf( int[] data,
                       LogicalDoubleFunction function, double[] sum )
    {
      // The ints in data are widened to double for the test, and the doubles in sum are totalled.
      if( data.Length != sum.Length )
      {
        throw new MismatchedSizeException( "Arrays must have the same length "
          + "to apply SumIf function." );
      }
      double total = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          total = total + sum[i];
        }
      }
      return total;
    }

    /// <summary> 
    /// Given an array of doubles <c>data</c>, a 
    /// test function, <c>function</c>, and an arrays of ints <c>sum</c> 
    /// this method returns the total of the elements in <c>sum</c> 
    /// corresponding to elements in data that satisfy the test function.
    /// Both arrays
    /// must have the same number of elements. The result is an int.
    /// </summary>
    /// <param name="data">primary input array of doubles</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="sum">secondary ints input array -- elements correspond to
    /// data array</param>
    /// <returns>sum of specified elements</returns>
    public static int SumIf( double[] data,
                       LogicalDoubleFunction function, int[] sum )
    {
      // The doubles in data select which ints in sum are added, and the result is an int.
      if( data.Length != sum.Length )
      {
        throw new MismatchedSizeException( "Arrays must have the same length "
          + "to apply SumIf function." );
      }
      // The int total follows unchecked wrap rules. Each sum[i] is added only when data[i] passes
      // the test.
      int total = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          total = total + sum[i];
        }
      }
      return total;
    }

    /// <summary> 
    /// Given an array of ints <c>data</c>, a 
    /// test function, <c>function</c>, and an array of ints <c>sum</c> 
    /// this method returns the total of the elements in <c>sum</c> 
    /// corresponding to elements in data that satisfy the test function. 
    /// Both arrays
    /// must have the same number of elements.
    /// </summary>
    /// <param name="data">primary input array of ints</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="sum">secondary array of ints -- elements correspond to
    /// data array</param>
    /// <returns>sum of specified elements</returns>
    public static int SumIf( int[] data,
                       LogicalDoubleFunction function, int[] sum )
    {
      // The check guarantees that sum[i] exists for every i in data.
      if( data.Length != sum.Length )
      {
        throw new MismatchedSizeException( "Arrays must have the same length "
          + "to apply SumIf function." );
      }
      // The ints in data are widened to double for the test, while the total stays an int.
      int total = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          total = total + sum[i];
        }
      }
      return total;
    }

    /// <summary> 
    /// Given an array of ints <c>data</c>, a 
    /// test function, <c>function</c>, and an array of ints <c>sum</c> 
    /// this method returns the total of the elements in <c>sum</c> 
    /// corresponding to elements in data that satisfy the test function. 
    /// Both arrays
    /// must have the same number of elements.
    /// In this case, the test function takes an argument of type int.
    /// </summary>
    /// <param name="data">primary input array of ints</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="sum">secondary array of ints -- elements correspond to
    /// data array</param>
    /// <returns>sum of specified elements</returns>
    public static int SumIf( int[] data,
                       LogicalIntFunction function, int[] sum )
    {
      // A length mismatch throws before anything is read from sum.
      if( data.Length != sum.Length )
      {
        throw new MismatchedSizeException( "Arrays must have the same length "
          + "to apply SumIf function." );
      }
      // The int test and int total need no conversion anywhere. Lengths are checked before the
      // loop.
      int total = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          total = total + sum[i];
        }
      }
      return total;
    }

    /// <summary> 
    /// Given an array of ints <c>data</c>, a 
    /// test function, <c>function</c>, and an array of doubles <c>sum</c> 
    /// this method returns the total of the elements in <c>sum</c> 
    /// corresponding to elements in data that satisfy the test function. 
    /// Both arrays
    /// must have the same number of elements.
    /// In this case, the test function takes an argument of type int.
    /// </summary>
    /// <param name="data">primary input array of ints</param>
    /// <param name="function">function used to test for specified element</param>
    /// <param name="sum">secondary array of doubles -- elements correspond to
    /// data array</param>
    /// <returns>sum of specified elements</returns>
    public static double SumIf( int[] data,
                       LogicalIntFunction function, double[] sum )
    {
      // The int test selects entries of the double sum array, and the total is a double.
      if( data.Length != sum.Length )
      {
        throw new MismatchedSizeException( "Arrays must have the same length "
          + "to apply SumIf function." );
      }
      double total = 0;
      for( int i = 0; i < data.Length; i++ )
      {
        if( function( data[i] ) )
        {
          total = total + sum[i];
        }
      }
      return total;
    }
    #endregion SumIf Methods
  }
}
