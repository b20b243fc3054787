using System;
using System.Collections;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
/// <summary>
/// DoubleArray is a collection of static helper methods
/// that simplify working with arrays of double type.
/// </summary>

internal class DoubleArray : IComparable
{
  /// <summary>
  /// Array held by an instance; only the constructors, the implicit conversion, ToString and
  /// CompareTo use it.
  /// </summary>
  private double[] dArray;

  #region Sorting Functions

  /// <summary>
  /// Returns true if the array is in ascending order.
  /// </summary>
  /// <param name="dArray">A double array.</param>
  /// <returns>Whether or not the array is sorted</returns>
  internal static bool IsSorted( double[] dArray )
  {
    // An empty or one-element array counts as sorted. Equal neighbours are allowed, so the check
    // is for non-descending order.
    for ( int i = 1; i < dArray.Length; i++ )
      {
        // Any comparison with NaN is false, so NaN values never make this return false.
        if ( dArray[ i ] < dArray[ i-1 ] )
          return false;
      }
    return true;
  }

  /// <summary>
  /// Sorts the array in ascending order and returns the indices necessary to
  /// accomplish this sort.
  /// </summary>
  /// <param name="dArray">A double array.</param>
  /// <returns>An array of indices.</returns>
  /// <remarks>
  /// When the double array consists of members x<sub>1</sub>, x<sub>2</sub>, ... , x<sub>N</sub> will be rearranged to
  /// x<sub>I1</sub>, x<sub>I2</sub>, ... , x<sub>In</sub>, where x<sub>I1</sub> &lt;= x<sub>I2</sub> &lt;= ... &lt;= x<sub>In</sub>, and
  /// the indices I<sub>1</sub>, I<sub>2</sub>, ... , I<sub>n</sub> are returned.
  /// </remarks>
  internal static int[] Sort( double[] dArray )
  {
    // The input array is sorted in place; indices[i] is the original position of the value now at
    // i.
    int[] indices = new int[ dArray.Length ];

    // Each value is paired with its original index so that the index travels with the value
    // through the sort.
    DI[] pairs = new DI[ indices.Length ];
    for ( int i = 0; i < pairs.Length; i++ )
      {
        pairs[ i ] = new DI( i, dArray[ i ] );
      }

    // Array.Sort is not stable, so the relative order of tied values in the result is not fixed.
    Array.Sort( pairs );

    for ( int i = 0; i < pairs.Length; i++ )
      {
        // The input array is overwritten with the sorted values.
        dArray[ i ] = pairs[ i ].d2;
        indices[ i ] = pairs[ i ].i1;
      }

    return indices;
  }

  /// <summary>
  /// Returns the rank of the elements of an array in ascending order.
  /// </summary>
  /// <param name="dArray">A double array.</param>
  /// <returns>An array of indices.</returns>
  /// <remarks>
  /// The rank of the array x<sub>1</sub>,x<sub>2</sub>, ... , x<sub>N</sub>) are the indices <i>r<sub>1</sub>,
  /// r<sub>2</sub>,...,r<sub>n</sub></i> such that x<sub>r1</sub> is the smallest element, x<sub>r2</sub> is the next smallest
  /// element, ..., and x<sub>rN</sub> is the largest element in the array x.
  /// </remarks>
  internal static int[] Rank( double[] dArray )
  {
    int[] indices = new int[ dArray.Length ];

    // The input array is left unchanged here; only the pairs are sorted.
    DI[] pairs = new DI[ indices.Length ];
    for ( int i = 0; i < pairs.Length; i++ )
      {
        pairs[ i ] = new DI( i, dArray[ i ] );
      }

    Array.Sort( pairs );

    for ( int i = 0; i < indices.Length; i++ )
      {
        // This inverts the permutation: each original position receives its zero-based place in
        // ascending order. For {30, 10, 20} the result is {2, 0, 1}.
        indices[ pairs[ i ].i1 ] = i;
      }

    return indices;
  }

  /// <summary>
  /// Returns the sorted order of the array.
  /// </summary>
  /// <param name="dArray">A double array.</param>
  /// <returns>An array of indices.</returns>
  /// <remarks>
  /// The sort order of the array x<sub>1</sub>,x<sub>2</sub>, ... , x<sub>N</sub>) are the indices <i>o<sub>1</sub>,
  /// o<sub>2</sub>,...,o<sub>n</sub></i> such that x<sub>o1</sub> is the smallest element, x<sub>o2</sub> is the next smallest
  /// element, ..., and x<sub>oN</sub> is the largest element in the array x.
  /// </remarks>
  internal static int[] Order( double[] dArray )
  {
    // The input array is left unchanged.
    int[] indices = new int[ dArray.Length ];

    DI[] pairs = new DI[ indices.Length ];
    for ( int i = 0; i < pairs.Length; i++ )
      {
        pairs[ i ] = new DI( i, dArray[ i ] );
      }

    Array.Sort( pairs );

    for ( int i = 0; i < indices.Length; i++ )
      {
        // Unlike Rank, this keeps the sorted-to-original mapping. For {30, 10, 20} the result is
        // {1, 2, 0}.
        indices[ i ] = pairs[ i ].i1;
      }

    return indices;
  }

  /// <summary>
  /// Returns the rank of the elements of an array in ascending order.  This routine computes the
  /// Kendall S parameter simultaneously, which is used to compute the Spearman correlation coefficient
  /// of a pair of arrays.
  /// </summary>
  /// <param name="dArray">A double array.</param>
  /// <param name="s">Kendall S parameter</param>
  /// <returns>An array of doubles.</returns>
  /// <remarks>
  /// The rank of the array x<sub>1</sub>,x<sub>2</sub>, ... , x<sub>N</sub>) are the indices <i>r<sub>1</sub>,
  /// r<sub>2</sub>,...,r<sub>n</sub></i> such that x<sub>r1</sub> is the smallest element, x<sub>r2</sub> is the next smallest
  /// element, ..., and x<sub>rN</sub> is the largest element in the array x.  Tied elements receive the average of their ranks.
  /// </remarks>
  internal static double[] Rank( double[] dArray, out double s )
  {
    // The ranks are doubles so that tied values can share a fractional mid-rank.
    double[] indices = new double[ dArray.Length ];

    DI[] pairs = new DI[ indices.Length ];
    for ( int i = 0; i < pairs.Length; i++ )
      {
        pairs[ i ] = new DI( i, dArray[ i ] );
      }

    Array.Sort( pairs );

    // Scan the array sorted in ascending order looking for ties.  Break the
    // ties by assigning them all the average of their ranks, which is also
    // their mid-rank.
    s = 0.0;
    // j marks the start of the current run of equal values in sorted order.
    int j = 0;
    while ( j < indices.Length )
      {
    // k advances past every value equal to val; the do-while guarantees at least one step.
    int k = j;
    double val = pairs[ k ].d2;
    do
      {
      k++;
        }
    while ( ( k < indices.Length ) && ( pairs[ k ].d2 == val ) );

    int numTied = k - j;
    // Each tie group adds t^3 - t, so untied values add nothing.
    s += numTied * numTied * numTied - numTied;
    // Ranks here are one-based. A run of t values starting at sorted position j gets j + (t + 1) /
    // 2. For {3, 1, 3} the value 1 gets rank 1 and both 3s get 1 + 1.5 = 2.5.
    double rank = j + ( numTied + 1.0 ) / 2.0;
    for ( int i = 0; i < numTied; i++ )
      {
        indices[ pairs[ j + i ].i1 ] = rank;
      }
    j = k;
      }
    // s is normalised by n^3 - n. For {3, 1, 3} this gives s = 6 / (27 - 3) = 0.25. With n of 0 or
    // 1 the divisor is zero.
    s /= ( Numerics.Cubic( indices.Length ) - indices.Length );

    return indices;
  }

  #endregion

  #region Data Cleaning

  /// <summary>
  /// Returns true if the data has missing value markers.
  /// </summary>
  /// <param name="dArray">A double array.</param>
  /// <returns>Whether or not the array contains missing values</returns>
  internal static bool HasMissingData( double[] dArray )
  {
    for ( int i = 0; i < dArray.Length; i++ )
      {
            // Missing values are detected by Numerics.IsMissing, not by a NaN test.
            if ( Numerics.IsMissing( dArray[ i ] ) )
              return true;
      }
    return false;
  }

  /// <summary>
  /// Removes missing value markers from the data.
  /// </summary>
  /// <param name="dArray">A double array.</param>
  /// <returns>A double array that does not contain missing values.</returns>
  internal static double[] RemoveMissingData( double[] dArray )
  {
    DoubleList dList = new DoubleList();
    // The capacity is preset to the input length, the most elements that can be kept.
    dList.Capacity = dArray.Length;
    for ( int i = 0; i < dArray.Length; i++ )
      {
            if ( Numerics.IsMissing( dArray[ i ] ) )
          continue;
            // The surviving values keep their original order.
            dList.Add( dArray[i] );
      }

    return dList.ToArray();
  }

  /// <summary>
  /// Returns an array of uniformly distributed pseudo-random variates.
  /// </summary>
  /// <param name="size">Number of variates to generate.</param>
  /// <returns>An array of doubles.</returns>
  /// <remarks>The underlying random number generator is RandGenMTwist.</remarks>
  internal static double[] Random( int size )
  {
    double[] retArr = new double[ size ];
    // A new generator is created on every call.
    RandomNumberGenerator rng = new RandGenMTwist();
    for ( int i = 0; i < retArr.Length; i++ )
      {
        retArr[ i ] = rng.NextDouble();
      }

    return retArr;
  }

  #endregion

  /// <summary>
  /// Filters an array given a filter string. Returns array of doubles that satisfies the filter
  /// <seealso cref="FOdTob">FOdTob</seealso>.
  /// </summary>
  /// <param name="dArray">Double array to be filtered.</param>
  /// <param name="filter">Filter string.</param>
  /// <returns>double array that satisfies the filter string</returns>
  internal static double[] Filter( double[] dArray, string filter )
  {
    // A null, empty or "*" filter returns the same array instance, not a copy.
    if ( filter == "" || filter == null || filter == "*" )
      return dArray;

    // Any exception, whether from parsing the filter or from a predicate, yields an empty array
    // instead of propagating.
    try
      {
        DoubleList dList = new DoubleList();

        FOdTob f = FOdTob.GetInstance( filter);

        // The values that pass keep their original order.
        for ( int i=0; i < dArray.Length; i++ )
          if ( f.Predicate( dArray[ i ] ) )
            dList.Add( dArray[ i ] );

        return dList.ToArray();
      }
    catch ( Exception )
      {
        return new double[ 0 ];
      }

  }

  #region Statistics Functions

  /// <summary>
  /// Returns the K-th largest (smallest) element in the array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="K">Kth largest element to search for.</param>
  /// <returns>Kth largest element in the array.</returns>
  /// <remarks>Return dArray[K-1] if sorted in ascending order.</remarks>
  internal static double KthLargest( double[] dArray, int K )
  {
    // sort the elements < given value to the left of array
    // and elements > given value to the right of the array

    int pos = K - 1;
    // This is a quickselect. It rearranges dArray in place and returns the value that would sit at
    // index K-1 in ascending order, so K = 1 gives the smallest. K must be in 1..Length.
    int leftBound = 0;
    int rightBound = dArray.Length - 1;

    while ( true )
      {
        // One or two elements remain in the window, so at most a single swap finishes the
        // ordering.
        if ( rightBound <= leftBound+1 )
          {
        if ( rightBound == leftBound+1 && dArray[ rightBound ] < dArray[ leftBound ] )
          Numerics.Swap( ref dArray[ leftBound ], ref dArray[ rightBound ] );
        return dArray[ pos ];
          }

    // The middle element is used as the pivot candidate, which avoids worst-case behaviour on
    // already sorted input.
    int middle = ( leftBound + rightBound ) >> 1;

    // A median of three is taken from the left, middle and right elements. After the three swaps,
    // dArray[leftBound] <= pivot <= dArray[rightBound], and these act as sentinels for the scans
    // below.
    Numerics.Swap(ref dArray[ middle ], ref dArray[ leftBound+1 ] );

    if ( dArray[ leftBound ] > dArray[ rightBound ] )
      Numerics.Swap(ref dArray[ leftBound ], ref dArray[ rightBound ] );

    if ( dArray[ leftBound+1 ] > dArray[ rightBound ] )
      Numerics.Swap(ref dArray[ leftBound+1 ], ref dArray[ rightBound ] );

    if ( dArray[ leftBound ] > dArray[ leftBound+1 ] )
      Numerics.Swap(ref dArray[ leftBound ], ref dArray[ leftBound+1 ] );

    int i = leftBound+1;
    int j = rightBound;
    // The pivot value is held at leftBound+1 while partitioning.
    double small = dArray[ leftBound+1 ];

    while ( true )
      {
        // The scans stop at the sentinels set above, so neither index can leave the window.
        do i++; while ( dArray[ i ] < small );
        do j--; while ( dArray[ j ] > small );

        if ( j < i )
          break;

        Numerics.Swap(ref dArray[ i ], ref dArray[ j ] );
      }

    // The pivot is moved into its final sorted position, j.
    dArray[ leftBound+1 ] = dArray[ j ];
    dArray[ j ] = small;

    // Only the side that holds pos is kept. When j equals pos, both bounds move and the window
    // empties, so the next pass returns dArray[pos].
    if ( j >= pos ) rightBound = j-1;
    if ( j <= pos ) leftBound = i;
      }
  }

  /// <summary>
  /// Returns the median of an array of doubles.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>The Median of the array.</returns>
  internal static double Median( double[] dArray )
  {
    int size = dArray.Length;
    // The data is copied because KthLargest reorders its argument.
    double[] newArray = Copy( dArray );

    if ( size % 2 == 0 )
      {
    // For an even size, the two middle values are averaged. For {4, 1, 3, 2} that is (2 + 3) / 2 =
    // 2.5. The second call still works on the partially reordered copy, because partitioning keeps
    // all values.
    double l = KthLargest( newArray, size/2 );
    double r = KthLargest( newArray, size/2 + 1 );

    return ( l + r ) / 2.0;
      }
    else
      {
    // For an odd size, the middle value in one-based order is (size + 1) / 2. For size 5 that is
    // the 3rd smallest.
    return KthLargest( newArray, ( size + 1) / 2 );
      }
  }
  #endregion

  #region Array Functions

  /// <summary>
  /// Reverses the elements in the array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  internal static void Reverse( double[] dArray )
  {
    // A copy is needed because the array is reversed in place and the source values would
    // otherwise be overwritten.
    double[] aux = Copy( dArray );
    for ( int i = 0; i < dArray.Length; i++ )
      {
        dArray[ i ] = aux[ dArray.Length - i - 1 ];
      }
  }

  /// <summary>
  /// Converts a one dimensional array into a triangle(jagged) matrix.
  /// </summary>
  /// <param name="dArray">Double array</param>
  /// <param name="dimension">Triangular matrix dimension</param>
  /// <returns>A double triangle(jagged) matrix</returns>
  /// <remarks>dArray must have dimension (dimension)(dimension+1)/2 elements.</remarks>
  internal static double[][] ToLowerTriangle( double[] dArray, int dimension )
  {
    // The element count of a lower triangle including the diagonal. Dimension 3 needs 3 * 4 / 2 =
    // 6 values.
    int size = dimension*( dimension+1 )/2;
    if ( dArray.Length != size )
      throw new ArgumentException( "Invalid array: " + size + " elements expected." );

    double[][] jm = new double[ dimension ][];
    int k = 0;
    for ( int i=0; i<dimension; i++)
      {
    // Row i holds i + 1 values, read row by row from dArray. For dimension 3: {a}, {b, c}, {d, e,
    // f}.
    jm[i] = new double[ i+1 ];
    for ( int j=0; j<=i; j++ )
      {
        jm[i][j] = dArray[k++];
      }
      }
    return jm;
  }

  /// <summary>
  /// Returns a string of array values, seperated by supplied linker.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="linker">Linking string separating each element of the array in ToString.</param>
  /// <returns>string representation of values in the array, seperated by linker.</returns>
  internal static string ToString( double[] dArray, string linker )
  {
    System.Text.StringBuilder buf = new System.Text.StringBuilder();
    // The last element is appended separately so that no trailing linker is written. An empty
    // array gives an empty string.
    for ( int i = 0; i < dArray.Length - 1 ; i++)
      {
        buf.Append( Numerics.ToString( dArray[i] ) );
        buf.Append( linker );
      }

    if ( dArray.Length > 0 )
      buf.Append( Numerics.ToString( dArray[dArray.Length -1] ) );

    return buf.ToString();
  }

  /// <summary>
  /// Returns a string representing the array seperated by commas.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>string representation of values in the array, seperated by commas</returns>
  internal static string ToString( double[] dArray )
  {
    return ToString( dArray, "," );
  }

  /// <summary>
  /// Compares two double arrays.
  /// </summary>
  /// <param name="array1">first double array</param>
  /// <param name="array2">second double array</param>
  /// <returns>comparison between the two arrays</returns>
  internal static int Compare( double[] array1, double[] array2 )
  {
    int len1 = array1.Length;
    int len2 = array2.Length;

    int n = Math.Min( len1, len2 );
    for ( int i = 0; i < n; i++)
      {
    // Elements are compared lexicographically. double.CompareTo orders NaN below every other value
    // and treats NaN as equal to NaN.
    int rel = array1[ i ].CompareTo( array2[ i ] );
    if ( rel != 0 )
      return rel;
      }

    // When one array is a prefix of the other, the longer array is the greater.
    if ( len1 > len2 )
      return 1;
    else if ( len1 < len2 )
      return -1;
    else
      return 0;
  }

  /// <summary>
  /// Returns a double array with all their values set to a value.
  /// </summary>
  /// <param name="count">Count of elements in the double array.</param>
  /// <param name="aDouble">The value to set the array elements to.</param>
  /// <returns>A double array.</returns>
  internal static double[] New( int count, double aDouble )
  {
    double[] array = new double[ count ];
    // A new double array is already all zeros, so filling is skipped for 0.0.
    if ( aDouble == 0.0 )
      return array;

    // speifically not filling with aDouble if zero.
    Fill( array, aDouble );
    return array;
  }

  /// <summary>
  /// Returns a double[][] with all elements set to a value.
  /// </summary>
  /// <param name="xCount">Size of the first dimension.</param>
  /// <param name="yCount">Size of the second dimension.</param>
  /// <param name="aDouble">The value to set the array elements to.</param>
  /// <returns></returns>
  internal static double[][] New( int xCount, int yCount, double aDouble )
  {
    double[][] array = new double[ xCount ][];
    for ( int i = 0; i < array.Length; i++ )
      array[ i ] = New( yCount, aDouble );
    return array;
  }

  /// <summary>
  /// Returns a double matrix with all elements set to a value.
  /// </summary>
  /// <param name="xCount">Size of the first dimension.</param>
  /// <param name="yCount">Size of the second dimension.</param>
  /// <param name="aDouble">The value to set the array elements to.</param>
  /// <returns></returns>
  internal static double[,] NewMatrix( int xCount, int yCount, double aDouble )
  {
    double[,] array = new double[ xCount, yCount ];
    // Every element is set to aDouble, including when it is zero.
    for ( int i = 0; i < xCount; i++ )
      for ( int j = 0; j < yCount; j++ )
        array[ i, j ] = aDouble;
    return array;
  }

  /// <summary>
  /// Converts an integer array to an double array.
  /// </summary>
  /// <param name="iArray">Integer array.</param>
  /// <returns>Double array containing values from the integer array.</returns>
  internal static double[] ToArray( int[] iArray )
  {
    double[] dArray = new double[ iArray.Length ];

    for ( int i = 0; i < iArray.Length; i++ )
      dArray[ i ] = ( double ) iArray[ i ];

    return dArray;
  }

  /// <summary>
  /// Convert an arbitary collection to double array.
  /// </summary>
  /// <param name="c">Collection</param>
  /// <returns>Double array</returns>
  /// <remarks>
  /// If any element in the collection is string, they would be converted to
  /// corresponding double value.  An exception will be thrown if the strings
  /// can not be converted to double.  Users need to check the result to deal
  /// other types or valus.
  /// </remarks>
  internal static double[] Convert( ICollection c )
  {
    double[] dArray = new double[ c.Count ];

    // The enumerator is advanced exactly Count times, so the collection must not change during the
    // call.
    IEnumerator e = c.GetEnumerator();
    for ( int i = 0; i < dArray.Length; i++ )
      {
        e.MoveNext();
        // Each element goes through its string form and Numerics.Convert. A null element throws,
        // and so does a string that cannot be parsed.
        dArray[ i ] =  Numerics.Convert( e.Current.ToString() );
      }

    return dArray;
  }

  /// <summary>
  /// Convert an arbitary collection to double array with safty conversion.
  /// </summary>
  /// <param name="c">Collection</param>
  /// <returns>Double array</returns>
  /// <remarks>
  /// Will not throw exceptions.  None double values will be returned as
  /// double.NaN.
  /// </remarks>
  internal static double[] SafeConvert( ICollection c )
  {
    double[] dArray = new double[ c.Count ];

    IEnumerator e = c.GetEnumerator();
    for ( int i = 0; i < dArray.Length; i++ )
      {
    e.MoveNext();
    try
      {
        dArray[ i ] = System.Convert.ToDouble( e.Current );
      }
    catch ( Exception )
      {
        dArray[ i ] =  double.NaN;
      }
      }

    return dArray;
  }

  /// <summary>
  /// Creates a copy of a <c>double</c> array.
  /// </summary>
  /// <param name="dArray">The array to copy</param>
  /// <returns>The copy of the array</returns>
  internal static double[] Copy( double[] dArray )
  {
    // A null input gives null back, not an empty array.
    if ( dArray == null)
      return null;

    double[] copy = new double[ dArray.Length ];
    Array.Copy( dArray, 0, copy, 0, dArray.Length );

    return copy;
  }

  /// <summary>
  /// Makes a new array with d2 appended to d1.
  /// </summary>
  /// <param name="d1">An array of doubles.</param>
  /// <param name="d2">An array of doubles.</param>
  /// <returns>A new array that is the concatenation of d1 and d2.</returns>
  internal static double[] Append( double[] d1, double[] d2 )
  {
    double[] array = new double[ d1.Length + d2.Length ];
    Array.Copy( d1, 0, array, 0, d1.Length );
    Array.Copy( d2, 0, array, d1.Length, d2.Length );
    return array;
  }

  /// <summary>
  /// Returns a new array with value appened.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="d">Value to append.</param>
  /// <returns>New array with the value appended.</returns>
  internal static double[] Append( double[] dArray, double d )
  {
    int size = dArray.Length;
    double[] retArray = new double[ size + 1 ];
    Array.Copy( dArray, 0, retArray, 0, size );
    retArray[ size ] = d;
    return retArray;
  }

  /// <summary>
  /// Returns a new array with the element indexed removed.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="index">Index of the element to remove.</param>
  /// <returns>New array with element at index removed.</returns>
  internal static double[] Drop( double[] dArray, int index )
  {
    int size = dArray.Length;
    // An out-of-range index returns the input array itself, not a copy.
    if ( ( index < 0 ) || ( index >= size ) )
      return dArray;

    double[] retArray = new double[ size - 1 ];
    Array.Copy( dArray, 0, retArray, 0, index );
    // The elements after index shift left by one place.
    Array.Copy( dArray, index + 1, retArray, index, size - 1 - index );

    return retArray;
  }

  /// <summary>
  /// Sets a specified index of an array to the value supplied.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="from">Index to start setting the array value.</param>
  /// <param name="length">Number of values to set.</param>
  /// <param name="aDouble">Value to set.</param>
  internal static void Fill( double[] dArray, int from, int length, double aDouble )
  {
    // The range is from..from+length-1 and is not checked against the array length.
    for ( int i = from; i < from + length; i++ )
      dArray[ i ] = aDouble;
  }

  /// <summary>
  /// Sets all values of an array to the value suppplied.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="aDouble">Value to set all values of the array to.</param>
  internal static void Fill( double[] dArray, double aDouble )
  {
    for ( int i = 0; i < dArray.Length; i++ )
      dArray[ i ] = aDouble;
  }
  /// <summary>
  /// Copy the collection items to a double[] array
  /// </summary>
  /// <param name="c">Collection</param>
  /// <returns>Double[] containing the
  /// collection items in order</returns>
  internal static double[] ToArray( ICollection c )
  {
    double[] arr = new double[ c.Count ];
    // CopyTo needs every element to be a double; other element types make it throw.
    c.CopyTo( arr, 0 );
    return ( double[] )arr;
  }
  /// <summary>
  /// Create a sub-array by using the given subset
  /// </summary>
  /// <param name="dArray">Double array</param>
  /// <param name="subset">Double subset</param>
  /// <returns></returns>
  internal static double[] SubArray( double[] dArray, Subset subset )
  {
    double[] arr = new double[ subset.Length ];

    // Length is taken from subset.Length, while the copy loop runs over subset.Indices.
    int[] indices = subset.Indices;
    for ( int i = 0; i < indices.Length; i++ )
      arr[ i ] = dArray[ indices[ i ] ];

    return arr;
  }

  /// <summary>
  /// To frequency based evenly divided given value one(1).
  /// </summary>
  /// <param name="dArray">Double array</param>
  internal static void ToFrequency( double[] dArray )
  {
    double sum = 0.0;
    for (int i = 0; i < dArray.Length; i++ )
      sum += dArray[ i ];

    // The values are divided by their total so that they sum to 1; {1, 3} becomes {0.25, 0.75}. A
    // zero total gives NaN or infinity.
    for (int i = 0; i < dArray.Length; i++ )
      dArray[ i ] /= sum;
  }

  /// <summary>
  /// Removes NaN values from the array.
  /// </summary>
  /// <param name="dArray">Double array</param>
  internal static void RemoveMissing( ref double[] dArray )
  {
    // Only NaN is removed here, unlike RemoveMissingData, which tests Numerics.IsMissing.
    IntList il = new IntList();

    for ( int i=0; i < dArray.Length; i++ )
      {
    if ( double.IsNaN( dArray[ i ] ) )
      continue;

    il.Add( i );
      }

    // The reference is replaced with a new array; other references to the old array are
    // unaffected.
    dArray = SubArray( dArray, new Subset( il.ToArray() ) );
  }

  /// <summary>
  /// To frequency based evenly divided given value one(1)
  /// </summary>
  /// <param name="dMatrix">Double matrix</param>
  internal static void ToFrequency( double[,] dMatrix )
  {
    // Every cell is divided by the total of the whole matrix, not by its row or column sum.
    double sum = Sum( dMatrix );

    for ( int i = 0; i < dMatrix.GetLength(0); i++ )
      for ( int j = 0; j < dMatrix.GetLength(1); j++ )
        dMatrix[ i, j ] /= sum;
  }

  /// <summary>
  /// In the place standarization of the value in the array( the array would be
  /// changed, both Z-Score and T-Score can be transformed back using the data
  /// retrieved from this transformataion).
  /// </summary>
  /// <param name="dArray">Double array.</param>
  internal static void ToZScore( double[] dArray )
  {
    double mean = Mean( dArray );
    double sd = SD( dArray );

    // A constant array has zero standard deviation and is mapped to all zeros rather than being
    // divided by zero.
    if ( sd == 0.0 )
      for (int i = 0; i < dArray.Length; i++ )
        dArray[ i ] = 0.0;
    else
      for (int i = 0; i < dArray.Length; i++ )
        dArray[ i ] = ( dArray[ i ] - mean ) / sd;
  }


  /// <summary>
  /// Applies a One-To-One transform in place.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="fo">Function object to perform the transform</param>
  internal static void Apply( double[] dArray, FO1To1 fo )
  {
    for ( int i = 0; i < dArray.Length; i++ )
      dArray[ i ] = fo.Transform( dArray[ i ] );
  }

  /// <summary>
  /// Applies a One-To-One transform.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="fo">Function object to perform the transform</param>
  /// <returns>A new array whose doubles are the result of
  /// fo applied to the doubles in dArray.</returns>
  internal static double[] Transform( double[] dArray, FO1To1 fo )
  {
    double[] doubles = new double[ dArray.Length ];

    for ( int i = 0; i < dArray.Length; i++ )
      doubles[ i ] = fo.Transform( dArray[ i ] );

    return doubles;
  }

  /// <summary>
  /// Counts the number of elements in the array that satisfy the predicate.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="predicate">
  /// The unary boolean function object to use as the predicate (<see cref="FOdTob" />).
  /// </param>
  /// <returns>
  /// The number of elements in the array that returned true when passed to
  /// the predicate.
  /// </returns>
  internal static int CountIf( double[] dArray, FOdTob predicate )
  {
    int count = 0;

    for ( int i = 0; i < dArray.Length; i++ )
      {
    if ( predicate.Predicate( dArray[ i ] ) )
      count++;
      }
    return count;
  }

  /// <summary>
  /// Counts the number of elements in the array that satisfy the predicate.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="fo">Function object.</param>
  /// <param name="indices">Indices of elements satisfied the predicate object.</param>
  /// <returns>number of elements in the array that satisfy the predicate</returns>
  internal static int CountIf( double[] dArray, FOdTob fo, out int[] indices )
  {
    IndexSet iSet = new IndexSet( dArray.Length );

    for ( int i = 0; i < dArray.Length; i++ )
      {
    if ( fo.Predicate( dArray[ i ] ) )
      iSet.Add( i );
      }
    indices = iSet.ToArray();
    return indices.Length;
  }

  /// <summary>
  /// Count occurances over supplied range.
  /// </summary>
  /// <param name="dArray">A double array.</param>
  /// <param name="range">A double array containing range.</param>
  /// <returns>Number of elements falling into each interval of the range.</returns>
  internal static int[] CountRange( double[] dArray, double[] range )
  {
    int[] counts = new int[ range.Length - 1];
    for ( int i = 0; i < range.Length-1; i++ )
      {
        // Each interval is closed at the left and open at the right, except the last, which is
        // closed at both ends so that the top edge value is counted. For range {0, 1, 2}, the
        // intervals are [0, 1) and [1, 2].
        FOdTob fo = new If.Between( range[ i ], range[ i+1 ],
              i == range.Length - 2 ? If.SetOpenType.CloseClose :
              If.SetOpenType.CloseOpen );
        counts[ i ] = CountIf( dArray, fo );
      }
    return counts;
  }
  /// <summary>
  /// Return the min value in the given double array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns></returns>
  internal static double MinValue( double[] dArray )
  {
    // An empty array gives index 0 and therefore throws IndexOutOfRangeException.
    return dArray[ MinIndex( dArray ) ];
  }
  /// <summary>
  /// Return min index of the min value in the given double array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns></returns>
  internal static int MinIndex( double[] dArray )
  {
    // Starting from double.MaxValue, NaN values never win. An array of all NaN returns index 0.
    // The first occurrence of the minimum is kept.
    double tmp = Double.MaxValue;
    int minIndex = 0;

    for (int i = 0; i < dArray.Length; i++ )
      if ( dArray[ i ] < tmp )
    {
      tmp = dArray[ i ];
      minIndex = i;
    }

    return minIndex;
  }

  /// <summary>
  /// Return the max value in the give double array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns></returns>
  internal static double MaxValue( double[] dArray )
  {
    return dArray[ MaxIndex( dArray ) ];
  }

  /// <summary>
  /// Return max index of the max value in the given double array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns></returns>
  internal static int MaxIndex( double[] dArray )
  {
    // Starting from double.MinValue, NaN values never win. The first occurrence of the maximum is
    // kept.
    double tmp = Double.MinValue;
    int maxIndex = 0;

    for (int i = 0; i < dArray.Length; i++ )
      if ( dArray[ i ] > tmp )
    {
      tmp = dArray[ i ];
      maxIndex = i;
    }

    return maxIndex;
  }
  /// <summary>
  /// Adds up all the elements in the array that satisfy the predicate.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="predicate">
  /// The unary boolean function object to use as the predicate (<see cref="FOdTob" />).
  /// </param>
  /// <returns>
  /// The the value of all elements in the array that satisfy the predicate,
  /// or 0 if none of them satisfy the predicate.
  /// </returns>
  internal static double SumIf( double[] dArray, FOdTob predicate )
  {
    double sum = 0.0;

    for ( int i = 0; i < dArray.Length; i++ )
      {
    if ( predicate.Predicate( dArray[ i ] ) )
      sum += dArray[ i ];
      }
    return sum;
  }

  /// <summary>
  /// Returns the sum of all values in an double array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>Sum of elements in the double array.</returns>
  internal static double Sum( double[] dArray )
  {
    double sum = 0.0;

    for ( int i = 0; i < dArray.Length; i++ )
      {
    sum += dArray[ i ];
      }

    return sum;
  }

  /// <summary>
  /// Returns the abs-sum of all values in an double array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>Sum of the absolute values of the elements in the double array.</returns>
  internal static double AbsSum( double[] dArray )
  {
    double sum = 0.0;

    for ( int i = 0; i < dArray.Length; i++ )
      {
    sum += Math.Abs( dArray[ i ] );
      }

    return sum;
  }
  /// <summary>
  /// Returns the sum of all values in an double[,]
  /// </summary>
  /// <param name="dMatrix">Double[,]</param>
  /// <returns></returns>
  internal static double Sum( double[,] dMatrix )
  {
    double sum = 0.0;

    for ( int i = 0; i < dMatrix.GetLength(0); i++ )
      for ( int j = 0; j < dMatrix.GetLength( 1 ); j++ )
    sum += dMatrix[ i, j ];

    return sum;
  }

  /// <summary>
  /// Applies a Two-To-One transform.
  /// </summary>
  /// <param name="array1">The first double array.</param>
  /// <param name="array2">The second double array.</param>
  /// <param name="fo">Function object to perform the combination.</param>
  /// <returns>The combined array.</returns>
  internal static double[] Combine(double[] array1, double[] array2, FO2To1 fo)
  {
    double[] doubles = new double[ array1.Length ];

    for ( int i = 0; i < array1.Length; i++ )
      doubles[ i ] = fo.Transform( array1[ i ], array2[ i ] );

    return doubles;
  }

  /// <summary>
  /// Returns the inner product of two arrays.
  /// </summary>
  /// <param name="array1">The first double array.</param>
  /// <param name="array2">The second double array.</param>
  /// <param name="fo">Function object to perform the combination.</param>
  /// <returns>Inner product of two arrays.</returns>
  internal static double InnerProduct( double[] array1, double[] array2, FO2To1 fo )
  {
    double sum = 0.0;

    for (int i = 0; i < array1.Length; i++ )
      sum += fo.Transform( array1[ i ], array2[ i ] );

    return sum;
  }

  /// <summary>
  /// Computes statistics for an entire array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="nto1">Function object.</param>
  /// <returns>The Nto1, which often is the statistics of interested, was applied to the given array.</returns>
  internal static double Statistics( double[] dArray, FOnTo1 nto1 )
  {
    return nto1.Statistics( dArray );
  }

  /// <summary>
  /// Returns the mean of the values in an double array
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>Mean of the values in the double array.</returns>
  internal static double Mean( double[] dArray )
  {
    // An empty array gives 0/0, which is NaN.
    return Sum( dArray ) / dArray.Length;
  }

  /// <summary>
  /// Returns the entropy of the values in a double array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>Entropy of the values in the double array.</returns>
  internal static double Entropy( double[] dArray )
  {
    double sum = 0.0;

    for (int i = 0; i < dArray.Length; i++ )
      {
    // Values at or below Numerics.VirtualZero are skipped, because p*log(p) tends to 0 and log of
    // zero or a negative value is undefined. Inputs are expected to be proportions, as produced by
    // ToFrequency.
    if ( dArray[ i ] <= Numerics.VirtualZero )
      continue;

    // Natural logarithm, so the result is in nats. For {0.5, 0.5} the result is ln 2, about 0.693.
    sum += dArray[ i ] * Math.Log( dArray[ i ] );
      }

    return -1.0 * sum;
  }

  /// <summary>
  /// Returns the entropy value(base 2) of the values in a double array.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>Entropy in bits of the values in the given double.</returns>
  internal static double EntropyBase2( double[] dArray )
  {
    double sum = 0.0;

    for (int i = 0; i < dArray.Length; i++ )
      {
        // Only exact zeros are skipped here, unlike Entropy, which skips values up to VirtualZero.
        if ( dArray[ i ] == 0.0 )
      continue;

    sum += dArray[ i ] * Math.Log( dArray[ i ] );
      }

    // Dividing by Numerics.Log2 converts the sum to bits. {0.5, 0.5} gives 1.
    return -1.0 * (sum / Numerics.Log2);
  }

  /// <summary>
  /// Returns the diversity of values in a double array, which is defined as
  /// 1 minus the sum of the squared values.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>Diversity of the values in the double array.</returns>
  internal static double Diversity( double[] dArray )
  {
    double sum = 0.0;

    for ( int i = 0; i < dArray.Length; i++ )
      sum += dArray[ i ] * dArray[ i ];

    // For proportions {0.5, 0.5}, the diversity is 1 - 0.5 = 0.5.
    return 1.0 - sum;
  }

  /// <summary>
  /// Returns the variance of the values in an double array
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>Variance of the values in the double array.</returns>
  internal static double Variance( double[] dArray )
  {
    double mean = Mean( dArray );
    double v = 0.0;
    int size = 0;

    for (int i = 0; i < dArray.Length; i++ )
      {
    v += ( mean - dArray[ i ] ) * ( mean - dArray[ i ] );
    size ++;
      }

    // The sample variance divides by n - 1. For {1, 2, 3}, the squared deviations sum to 2 and the
    // variance is 2 / 2 = 1.
    return v/( size - 1 );
  }

  /// <summary>
  /// Returns the standard deviation of the values in an double[]
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <returns>Standard deviation of the values in the array.</returns>
  internal static double SD( double[] dArray )
  {
    return Math.Sqrt( Variance( dArray ) );
  }
  /// <summary>
  /// Covariances for given two double arrays.
  /// </summary>
  /// <param name="array1">First double array</param>
  /// <param name="array2">Second double array</param>
  /// <returns></returns>
  internal static double Covariance( double[] array1, double[] array2 )
  {
    double mean1 = Mean( array1 );
    double mean2 = Mean( array2 );
    double sum = 0;

    for(int i=0; i<array1.Length;i++)
      {
    // array2 must be at least as long as array1; only the first array1.Length pairs are used.
    sum += ( array1[ i ] - mean1 ) * ( array2[ i ] - mean2 );
      }
    return  sum/( array1.Length-1 );
  }

  /// <summary>
  /// Correleations of two arrays.
  /// </summary>
  /// <param name="array1">First double array</param>
  /// <param name="array2">Second double array</param>
  /// <returns></returns>
  internal static double Correlation( double[] array1, double[] array2 )
  {
    // Pearson correlation, using n - 1 in both the covariance and the variances so that the two
    // cancel.
    return Covariance( array1, array2 ) /
      Math.Sqrt( Variance( array1 ) * Variance( array2) );
  }
  /// <summary>
  /// Computes the one-sided left-tail p-value estimate from the given sets and value.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="dValue">Double value.</param>
  /// <param name="sort">To sort the double array or not.</param>
  /// <returns></returns>
  internal static double LeftPValue( double[] dArray, double dValue, bool sort )
  {
    // The estimate counts values regardless of order, so sorting only matters to the caller's
    // later use of dArray.
    if ( sort )
      Array.Sort( dArray );
    // The left-tail estimate is the fraction of samples <= dValue.
    return  ( double ) CountIf( dArray, new If.LTOrEq( dValue ) ) /
      ( double ) dArray.Length;
  }

  /// <summary>
  /// Computes the one-sided right-tail p-value estimate from the given sets and value.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="dValue">Double value.</param>
  /// <param name="sort">To sort the double array or not.</param>
  internal static double RightPValue( double[] dArray, double dValue, bool sort )
  {
    if ( sort )
      Array.Sort( dArray );

    // The right-tail estimate is the fraction of samples >= dValue.
    return ( double ) CountIf( dArray, new If.GTOrEq( dValue ) ) /
      ( double ) dArray.Length;
  }

  /// <summary>
  /// Computes the two-sided p-value estimate from the given sets and value given.
  /// </summary>
  /// <param name="dArray">Double array.</param>
  /// <param name="dValue">Double value.</param>
  /// <param name="sort">To sort the double array or not.</param>
  internal static double TwoSidedPValue( double[] dArray, double dValue, bool sort )
  {
    if ( sort )
      Array.Sort( dArray );

    // The two-sided value doubles the smaller tail. When many samples equal dValue, the result can
    // exceed 1.
    double dist = Math.Min( LeftPValue( dArray, dValue, false ),
                RightPValue( dArray, dValue, false ) );

    return dist * 2;
  }
  /// <summary>
  /// Computes a range of p-value estimates from the given sets.
  /// </summary>
  /// <param name="dArray">Double array (Samples).</param>
  /// <param name="range">Confidence level (0..1)</param>
  /// <param name="sort">To sort the double array or not.</param>
  /// <returns>DoublePair containing confidence interval (lower bound, upper bound)</returns>
  internal static DoublePair CI( double[] dArray, double range, bool sort )
  {
    if ( sort )
      Array.Sort( dArray );
    // The indices assume sorted data. For 100 samples at 0.95, leftIndex = (int)2.5 = 2 and
    // rightIndex = (int)96.5 = 96.
    int leftIndex = ( int ) ( ( dArray.Length ) * ( 1 - range ) / 2 );
    int rightIndex = ( int ) ( ( dArray.Length ) * ( 1 + range) / 2 - 1 );

    // For small samples or a small range the indices can cross, so they are swapped to keep lower
    // <= upper.
    if ( leftIndex < rightIndex )
      return new DoublePair( dArray[ leftIndex ], dArray[ rightIndex ] );
    else
      return new DoublePair( dArray[ rightIndex ], dArray[ leftIndex ] );
  }
  #endregion

  #region IComparable Members

  /// <summary>
  /// Initializes a new instance of the DoubleArray class.
  /// </summary>
  /// <param name="dArray">The double array to store.</param>
  internal DoubleArray( double[] dArray )
  {
    this.dArray = dArray;
  }

  /// <summary>
  /// Initializes a new instance of the DoubleArray class.
  /// </summary>
  /// <param name="dArray">The double array to store.</param>
  /// <param name="sort">True if the data passed in should be sorted.</param>
  internal DoubleArray( double[] dArray, bool sort )
  {
    // The array is stored by reference and not copied, so sorting here reorders the caller's
    // array.
    this.dArray = dArray;

    if ( sort )
      Array.Sort( this.dArray );
  }

  /// <summary>
  /// Provides implicit conversion from <c>DoubleArray</c> to <c>Double []</c>.
  /// </summary>
  /// <param name="doubleArray">The <c>DoubleArray</c> to convert.</param>
  /// <returns></returns>
  static public implicit operator double[]( DoubleArray doubleArray ) 
  {
        // This returns the stored array itself, not a copy.
        return doubleArray.dArray;
  }

  /// <summary>
  /// Returns a string representation of the array.
  /// </summary>
  /// <returns>A string representation of the array.</returns>
  public override string ToString()
  {
    return ToString( dArray );
  }

  /// <summary>
  /// Returns a string of array values, seperated by supplied linker.
  /// </summary>
  /// <param name="linker">Linking string separating each element of the array in ToString.</param>
  /// <returns>string representation of values in the array, seperated by linker.</returns>
  internal string ToString( string linker )
  {
    return ToString( dArray, linker );
  }

  /// <summary>
  /// The values are joined with tabs, each formatted with the given format string. No trailing tab
  /// is written.
  /// </summary>
  internal static string ToFormattedString( double[] dArray, string format )
  {
    System.Text.StringBuilder buf = new System.Text.StringBuilder();
    for ( int i = 0; i < dArray.Length - 1 ; i++)
      {
        buf.Append( Numerics.ToString( dArray[ i ], format ) );
        buf.Append( "\t" );
      }

    if ( dArray.Length > 0 )
      buf.Append( Numerics.ToString( dArray[ dArray.Length -1 ], format ) );

    return buf.ToString();
  }

  /// <summary>
  /// Compares this instance with a specified object.
  /// </summary>
  /// <param name="obj">An object to compare.</param>
  /// <remarks>
  /// Elements are compared in order; the first unequal pair decides. When one
  /// array is a prefix of the other, the shorter array is the lesser.
  /// </remarks>
  /// <returns>An integer indicating whether this instance is less than, equal to, or greater than obj.</returns>
  public int CompareTo(object obj)
  {
    // The argument must be a DoubleArray; anything else, including null, gives a null x and then
    // throws.
    DoubleArray x = obj as DoubleArray;
    return Compare( this.dArray, x.dArray );
  }


  /// <summary>
  /// A value paired with its original index, so that sorting by value keeps track of where each
  /// value came from.
  /// </summary>
  struct DI : IComparable
  {
    internal int i1;
    internal double d2;

    internal DI( int i1, double d2 )
    {
    this.i1 = i1;
    this.d2 = d2;
    }

    #region ICompareable Members

    public int CompareTo(object obj)
    {
      DI n = (DI)obj;
      // Only the value is compared; the index plays no part in the ordering.
      return d2.CompareTo( n.d2 );
    }

    #endregion
  }
  #endregion
}

}
