using System;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {

    /// <summary>Useful Univariate Statistical Functions.</summary>
    /// <remarks>
    /// <para>
    /// This class provides useful statistical functions. Some of the
    /// functions are designed to be used in matrix oriented data
    /// analysis. For instance <see cref="StatsFunctions.SumIf(IDFColumn,LogicalDoubleFunction,IDFColumn)"/> computes the 
    /// sum of one column if a logical function applied to another
    /// column returns true. For example, the result of applying
    /// <see cref="StatsFunctions.SumIf(IDFColumn,LogicalDoubleFunction,IDFColumn)"/> to a table containing a State column
    /// and a POP2002 column, and the delegate <c>IsCalifornia</c>
    /// defined as,
    /// <example>
    /// <code lang="VB">
    /// Private Function IsCalifornia(ByVal s As String) As Boolean
    ///   Return (s = "CA")
    /// End Function
    /// </code>
    /// </example>
    /// would be the total population of California for the year 2002.
    /// </para>
    /// </remarks>
    public partial class StatsFunctions : NMathFunctions {

        #region StaticMethods

        /// <summary>Adds together elements in column based on a logical function applied to another column.</summary>
        /// <remarks>
        /// For example,
        /// <para>
        /// Suppose we define the following delegate, which indicates when
        /// an observation in a string column is <c>NJ</c>,
        /// </para>
        /// <example>
        /// <code lang="VB">
        ///   Private Function isNewJersey(ByVal state As String) As Boolean
        ///     Return (state = "NJ")
        ///   End Function
        /// </code>
        /// </example>
        /// <para>
        /// Then calling
        /// </para>
        /// <code>StatsFunctions.SumIf(table.Column("State"), isNewJersey, table.Column("POP2002"))</code>
        /// <para>
        /// would return the total population of New Jersey in 2002.
        /// </para>
        /// </remarks>
        /// <param name="data">Data column whose elements are used to compute logical sums.</param>
        /// <param name="function">Logical function, defined by user, to apply to each element of <paramref name="data"/>.</param>
        /// <param name="sum">Data column whose elements will be used in sums.</param>
        /// <returns><c>double</c> sum of elements of <paramref name="sum"/> where logical function applied to <paramref name="data"/> is true.</returns>
        public static double SumIf(IDFColumn data, LogicalDoubleFunction function, IDFColumn sum) {

            // Rows are paired by index, so the two columns must have equal length; the check comes
            // before any delegate call.
            if ( data.Count != sum.Count )
                throw new MismatchedSizeException( "Columns must have the same length to apply SumIf function." );    

            double returnValue = 0;

            // Branches on the concrete column types so the common numeric and integer cases read
            // values directly, and only other column kinds go through ConvertToDouble.
            if ( data is DFNumericColumn ) {
                DFNumericColumn dfcData = (DFNumericColumn)data;

                if ( sum is DFNumericColumn ) {
                    DFNumericColumn dfcSum = (DFNumericColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( function( dfcData[i] ) )
                            returnValue = returnValue + dfcSum[i];
                }
                else if ( sum is DFIntColumn ) {
                    DFIntColumn dfcSum = (DFIntColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( function( dfcData[i] ) )
                            returnValue = returnValue + dfcSum[i];
                }
                else {
                    // A cell of sum that cannot be read as a double surfaces as
                    // NMathFormatConvertException rather than a bare FormatException; rows already
                    // added are discarded.
                    try {
                        for ( int i = 0; i < dfcData.Count; i++ )
                            if ( function( dfcData[i] ) )
                                returnValue = returnValue + ConvertToDouble( sum[i] );
                    }
                    catch ( FormatException exception ) {
                        throw new NMathFormatConvertException( "SumIf", DOUBLE, exception );
                    }
                }
            }
            else if ( data is DFIntColumn ) {
                DFIntColumn dfcData = (DFIntColumn)data;

                if ( sum is DFNumericColumn ) {
                    DFNumericColumn dfcSum = (DFNumericColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( function( (double)dfcData[i] ) )
                            returnValue = returnValue + dfcSum[i];
                }
                else if ( sum is DFIntColumn ) {
                    DFIntColumn dfcSum = (DFIntColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( function( (double)dfcData[i] ) )
                            returnValue = returnValue + dfcSum[i];
                }
                else {
                    try {
                        for ( int i = 0; i < dfcData.Count; i++ )
                            if ( function( (double)dfcData[i] ) )
                                returnValue = returnValue + ConvertToDouble( sum[i] );
                    }
                    catch ( FormatException exception ) {
                        throw new NMathFormatConvertException( "SumIf", DOUBLE, exception );
                    }
                }
            }
            else {
                // Here every data cell is converted before the test, so a bad data cell fails the
                // call even when its row would not be summed.
                try {
                    if ( sum is DFNumericColumn ) {
                        DFNumericColumn dfcSum = (DFNumericColumn)sum;

                        for ( int i = 0; i < dfcSum.Count; i++ )
                            if ( function( ConvertToDouble( data[i] ) ) )
                                returnValue = returnValue + dfcSum[i];
                    }
                    else if ( sum is DFIntColumn ) {
                        DFIntColumn dfcSum = (DFIntColumn)sum;

                        for ( int i = 0; i < dfcSum.Count; i++ )
                            if ( function( ConvertToDouble( data[i] ) ) )
                                returnValue = returnValue + dfcSum[i];
                    }
                    else {
                        for ( int i = 0; i < data.Count; i++ )
                            if ( function( ConvertToDouble( data[i] ) ) )
                                returnValue = returnValue + ConvertToDouble( sum[i] );
                    }
                }
                catch ( FormatException exception ) {
                    throw new NMathFormatConvertException( "SumIf", DOUBLE, exception );
                }
            }

            // Returns 0 when no row passes the test or both columns are empty.
            return returnValue;
        }

        /// <summary>Adds together elements in column based on a logical function applied to another column.</summary>
        /// <remarks>
        /// For example,
        /// <para>
        /// Suppose we define the following delegate, which indicates when
        /// an observation in a numeric column is missing,
        /// </para>
        /// <example>
        /// <code lang="VB">
        ///   Private Function NeedsCounts(ByVal Nd As Integer) As Boolean
        ///     Return ( Double.IsNaN( Nd ) )
        ///   End Function
        /// </code>
        /// </example>
        /// <para>
        /// Then calling
        /// </para>
        /// <code>StatsFunctions.NaNSumIf(table.Column("Nd"), NeedsCounts, table.Column("POP2002"))</code>
        /// <para>
        /// would return the total population for all observations for
        /// which we do not know the number of counts, Nd, for 2002.
        /// </para>
        /// </remarks>
        /// <param name="data">Data column whose elements are used to compute logical sums.</param>
        /// <param name="function">Logical function, defined by user, to apply to each element of <paramref name="data"/>.</param>
        /// <param name="sum">Data column whose elements will be used in sums.</param>
        /// <returns><c>double</c> sum of elements of <paramref name="sum"/> where logical function applied to <paramref name="data"/> is true.</returns>
        public static double SumIf(IDFColumn data, LogicalIntFunction function, IDFColumn sum) {

            if ( data.Count != sum.Count )
                throw new MismatchedSizeException( "Columns must have the same length to apply SumIf function." );    

            double returnValue = 0;

            // In this overload the test takes an int, so integer columns are used directly and
            // every other kind is converted with ConvertToInteger.
            if ( data is DFIntColumn ) {
                DFIntColumn dfcData = (DFIntColumn)data;

                if ( sum is DFNumericColumn ) {
                    DFNumericColumn dfcSum = (DFNumericColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( function( dfcData[i] ) )
                            returnValue = returnValue + dfcSum[i];
                }
                else if ( sum is DFIntColumn ) {
                    DFIntColumn dfcSum = (DFIntColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( function( dfcData[i] ) )
                            returnValue = returnValue + dfcSum[i];
                }
                else {
                    try {
                        for ( int i = 0; i < dfcData.Count; i++ )
                            if ( function( dfcData[i] ) )
                                returnValue = returnValue + ConvertToDouble( sum[i] );
                    }
                    catch ( FormatException exception ) {
                        throw new NMathFormatConvertException( "SumIf", DOUBLE, exception );
                    }
                }
            }
            else {
                try {
                    if ( sum is DFNumericColumn ) {
                        DFNumericColumn dfcSum = (DFNumericColumn)sum;

                        for ( int i = 0; i < dfcSum.Count; i++ ) {
                            int data_entry;

                            // The inner catch reports a data cell that cannot be an integer as an
                            // INTEGER conversion failure; the outer catch then covers only the sum
                            // column, reported as DOUBLE.
                            try {
                                data_entry = ConvertToInteger( data[i] );
                            }
                            catch ( FormatException exception ) {
                                throw new NMathFormatConvertException( "SumIf", INTEGER, exception );
                            }

                            if ( function( data_entry ) )
                                returnValue = returnValue + dfcSum[i];
                        }
                    }
                    else if ( sum is DFIntColumn ) {
                        DFIntColumn dfcSum = (DFIntColumn)sum;

                        for ( int i = 0; i < dfcSum.Count; i++ ) {
                            int data_entry;

                            try {
                                data_entry = ConvertToInteger( data[i] );
                            }
                            catch ( FormatException exception ) {
                                throw new NMathFormatConvertException( "SumIf", INTEGER, exception );
                            }

                            if ( function( data_entry ) )
                                returnValue = returnValue + dfcSum[i];
                        }
                    }
                    else {
                        for ( int i = 0; i < data.Count; i++ ) {
                            int data_entry;

                            try {
                                data_entry = ConvertToInteger( data[i] );
                            }
                            catch ( FormatException exception ) {
                                throw new NMathFormatConvertException( "SumIf", INTEGER, exception );
                            }

                            if ( function( data_entry ) )
                                returnValue = returnValue + ConvertToDouble( sum[i] );
                        }
                    }
                }
                catch ( FormatException exception ) {
                    throw new NMathFormatConvertException( "SumIf", DOUBLE, exception );
                }
            }

            return returnValue;
        }

        /// <summary>Adds together elements in column based on a logical function applied to another column, ignoring missing data.</summary>
        /// <remarks>
        /// For example,
        /// <para>
        /// Suppose we define the following delegate, which indicates when
        /// an observation in a string column is <c>NJ</c>,
        /// </para>
        /// <example>
        /// <code lang="VB">
        ///   Private Function isNewJersey(ByVal state As String) As Boolean
        ///     Return (state = "NJ")
        ///   End Function
        /// </code>
        /// </example>
        /// <para>
        /// Then calling
        /// </para>
        /// <code>StatsFunctions.NaNSumIf(table.Column("State"), isNewJersey, table.Column("POP2002"))</code>
        /// <para>
        /// would return the total population of New Jersey in 2002.
        /// </para>
        /// </remarks>
        /// <param name="data">Data vector whose elements are used to compute logical sums.</param>
        /// <param name="function">Logical function, defined by user, to apply to each element of <paramref name="data"/>.</param>
        /// <param name="sum">Data vector whose elements will be used in sums.</param>
        /// <returns><c>double</c> sum of elements of <paramref name="sum"/> where logical function applied to <paramref name="data"/> is true.</returns>
        public static double NaNSumIf( DoubleVector data, LogicalDoubleFunction function, DoubleVector sum ) {

            if ( data.Length != sum.Length )
                throw new MismatchedSizeException( "Vectors must have the same size to apply NaNSumIf function." );    

            double returnValue = 0;

            // A NaN in data skips the row before the delegate runs, so the test never sees NaN; a
            // NaN in sum still enters the total when its row passes.
            for ( int i = 0; i < data.Length; i++ )
                if ( ! double.IsNaN( data[i] ) )
                    if ( function( data[i] ) )
                        returnValue = returnValue + sum[i];

            return returnValue;
        }

        /// <summary>Adds together elements in column based on a logical function applied to another column, ignoring missing data.</summary>
        /// <remarks>
        /// For example,
        /// <para>
        /// Suppose we define the following delegate, which indicates when
        /// an observation in a string column is <c>NJ</c>,
        /// </para>
        /// <example>
        /// <code lang="VB">
        ///   Private Function isNewJersey(ByVal state As String) As Boolean
        ///     Return (state = "NJ")
        ///   End Function
        /// </code>
        /// </example>
        /// <para>
        /// Then calling
        /// </para>
        /// <code>StatsFunctions.NaNSumIf(table.Column("State"), isNewJersey, table.Column("POP2002"))</code>
        /// <para>
        /// would return the total population of New Jersey in 2002.
        /// </para>
        /// </remarks>
        /// <param name="data">Data vector whose elements are used to compute logical sums.</param>
        /// <param name="function">Logical function, defined by user, to apply to each element of <paramref name="data"/>.</param>
        /// <param name="sum">Data vector whose elements will be used in sums.</param>
        /// <returns><c>double</c> sum of elements of <paramref name="sum"/> where logical function applied to <paramref name="data"/> is true.</returns>
        public static double NaNSumIf( double[] data, LogicalDoubleFunction function, double[] sum ) {

            if ( data.Length != sum.Length )
                throw new MismatchedSizeException( "Arrays must have the same length to apply NaNSumIf function." );    

            double returnValue = 0;

            for ( int i = 0; i < data.Length; i++ )
                if ( ! double.IsNaN( data[i] ) )
                    if ( function( data[i] ) )
                        returnValue = returnValue + sum[i];

            return returnValue;
        }

        /// <summary>Adds together elements in column based on a logical function applied to another column, ignoring missing data.</summary>
        /// <remarks>
        /// For example,
        /// <para>
        /// Suppose we define the following delegate, which indicates when
        /// an observation in a numeric column is missing,
        /// </para>
        /// <example>
        /// <code lang="VB">
        ///   Private Function NeedsCounts(ByVal Nd As Integer) As Boolean
        ///     Return ( Double.IsNaN( Nd ) )
        ///   End Function
        /// </code>
        /// </example>
        /// <para>
        /// Then calling
        /// </para>
        /// <code>StatsFunctions.NaNSumIf(table.Column("Nd"), NeedsCounts, table.Column("POP2002"))</code>
        /// <para>
        /// would return the total population for all observations for
        /// which we do not know the number of counts, Nd, for 2002.
        /// </para>
        /// </remarks>
        /// <param name="data">Data column whose elements are used to compute logical sums.</param>
        /// <param name="function">Logical function, defined by user, to apply to each element of <paramref name="data"/>.</param>
        /// <param name="sum">Data column whose elements will be used in sums.</param>
        /// <returns><c>double</c> sum of elements of <paramref name="sum"/> where logical function applied to <paramref name="data"/> is true.</returns>
        public static double NaNSumIf( IDFColumn data, LogicalDoubleFunction function, IDFColumn sum ) {

            if ( data.Count != sum.Count )
                throw new MismatchedSizeException( "Columns must have the same length to apply NaNSumIf function." );    

            double returnValue = 0;

            // Rows flagged missing are skipped before the delegate is called; the same three-way
            // type dispatch as SumIf follows.
            if ( data is DFNumericColumn ) {
                DFNumericColumn dfcData = (DFNumericColumn)data;

                if ( sum is DFNumericColumn ) {
                    DFNumericColumn dfcSum = (DFNumericColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( ! dfcData.IsMissing( i ) )
                            if ( function( dfcData[i] ) )
                                returnValue = returnValue + dfcSum[i];
                }
                else if ( sum is DFIntColumn ) {
                    DFIntColumn dfcSum = (DFIntColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( ! dfcData.IsMissing( i ) )
                            if ( function( dfcData[i] ) )
                                returnValue = returnValue + dfcSum[i];
                }
                else {
                    try {
                        for ( int i = 0; i < dfcData.Count; i++ )
                            if ( ! data.IsMissing( i ) )
                                if ( function( dfcData[i] ) )
                                    returnValue = returnValue + ConvertToDouble( sum[i] );
                    }
                    catch ( FormatException exception ) {
                        throw new NMathFormatConvertException( "NaNSumIf", DOUBLE, exception );
                    }
                }
            }
            else if ( data is DFIntColumn ) {
                DFIntColumn dfcData = (DFIntColumn)data;

                if ( sum is DFNumericColumn ) {
                    DFNumericColumn dfcSum = (DFNumericColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( ! dfcData.IsMissing( i ) )
                            if ( function( dfcData[i] ) )
                                returnValue = returnValue + dfcSum[i];
                }
                else if ( sum is DFIntColumn ) {
                    DFIntColumn dfcSum = (DFIntColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( ! dfcData.IsMissing( i ) )
                            if ( function( dfcData[i] ) )
                                returnValue = returnValue + dfcSum[i];
                }
                else {
                    try {
                        for ( int i = 0; i < dfcData.Count; i++ )
                            if ( ! data.IsMissing( i ) )
                                if ( function( dfcData[i] ) )
                                    returnValue = returnValue + ConvertToDouble( sum[i] );
                    }
                    catch ( FormatException exception ) {
                        throw new NMathFormatConvertException( "NaNSumIf", DOUBLE, exception );
                    }
                }
            }
            else {
                // The missing check comes before conversion, so a missing cell in a general column
                // is never passed to ConvertToDouble.
                try {
                    if ( sum is DFNumericColumn ) {
                        DFNumericColumn dfcSum = (DFNumericColumn)sum;

                        for ( int i = 0; i < dfcSum.Count; i++ )
                            if ( ! data.IsMissing( i ) )
                                if ( function( ConvertToDouble( data[i] ) ) )
                                    returnValue = returnValue + dfcSum[i];
                    }
                    else if ( sum is DFIntColumn ) {
                        DFIntColumn dfcSum = (DFIntColumn)sum;

                        for ( int i = 0; i < dfcSum.Count; i++ )
                            if ( ! data.IsMissing( i ) )
                                if ( function( ConvertToDouble( data[i] ) ) )
                                    returnValue = returnValue + dfcSum[i];
                    }
                    else {
                        for ( int i = 0; i < data.Count; i++ )
                            if ( ! data.IsMissing( i ) )
                                if ( function( ConvertToDouble( data[i] ) ) )
                                    returnValue = returnValue + ConvertToDouble( sum[i] );
                    }
                }
                catch ( FormatException exception ) {
                    throw new NMathFormatConvertException( "NaNSumIf", DOUBLE, exception );
                }
            }

            return returnValue;
        }

        /// <summary>Adds together elements in column based on a logical function applied to another column, ignoring missing data.</summary>
        /// <remarks>
        /// For example,
        /// <para>
        /// Suppose we define the following delegate, which indicates when
        /// an observation in a numeric column is missing,
        /// </para>
        /// <example>
        /// <code lang="VB">
        ///   Private Function NeedsCounts(ByVal Nd As Integer) As Boolean
        ///     Return ( Double.IsNaN( Nd ) )
        ///   End Function
        /// </code>
        /// </example>
        /// <para>
        /// Then calling
        /// </para>
        /// <code>StatsFunctions.NaNSumIf(table.Column("Nd"), NeedsCounts, table.Column("POP2002"))</code>
        /// <para>
        /// would return the total population for all observations for
        /// which we do not know the number of counts, Nd, for 2002.
        /// </para>
        /// </remarks>
        /// <param name="data">Data column whose elements are used to compute logical sums.</param>
        /// <param name="function">Logical function, defined by user, to apply to each element of <paramref name="data"/>.</param>
        /// <param name="sum">Data column whose elements will be used in sums.</param>
        /// <returns><c>double</c> sum of elements of <paramref name="sum"/> where logical function applied to <paramref name="data"/> is true.</returns>
        public static double NaNSumIf( IDFColumn data, LogicalIntFunction function, IDFColumn sum ) {

            if ( data.Count != sum.Count )
                throw new MismatchedSizeException( "Columns must have the same length to apply SumIf function." );    

            double returnValue = 0;

            if ( data is DFIntColumn ) {
                DFIntColumn dfcData = (DFIntColumn)data;

                if ( sum is DFNumericColumn ) {
                    DFNumericColumn dfcSum = (DFNumericColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( ! dfcData.IsMissing( i ) )
                            if ( function( dfcData[i] ) )
                                returnValue = returnValue + dfcSum[i];
                }
                else if ( sum is DFIntColumn ) {
                    DFIntColumn dfcSum = (DFIntColumn)sum;

                    for ( int i = 0; i < dfcData.Count; i++ )
                        if ( ! dfcData.IsMissing( i ) )
                            if ( function( dfcData[i] ) )
                                returnValue = returnValue + dfcSum[i];
                }
                else {
                    try {
                        for ( int i = 0; i < dfcData.Count; i++ )
                            if ( ! dfcData.IsMissing( i ) )
                                if ( function( dfcData[i] ) )
                                    returnValue = returnValue + ConvertToDouble( sum[i] );
                    }
                    catch ( FormatException exception ) {
                        throw new NMathFormatConvertException( "NaNSumIf", DOUBLE, exception );
                    }
                }
            }
            else {
                // Missing rows are skipped before ConvertToInteger, so only present cells can
                // raise a conversion error.
                try {
                    if ( sum is DFNumericColumn ) {
                        DFNumericColumn dfcSum = (DFNumericColumn)sum;

                        for ( int i = 0; i < dfcSum.Count; i++ )
                            if ( ! data.IsMissing( i ) ) {
                                int data_entry;

                                try {
                                    data_entry = ConvertToInteger( data[i] );
                                }
                                catch ( FormatException exception ) {
                                    throw new NMathFormatConvertException( "NaNSumIf", INTEGER, exception );
                                }

                                if ( function( data_entry ) )
                                    returnValue = returnValue + dfcSum[i];
                            }
                    }
                    else if ( sum is DFIntColumn ) {
                        DFIntColumn dfcSum = (DFIntColumn)sum;

                        for ( int i = 0; i < dfcSum.Count; i++ )
                            if ( ! data.IsMissing( i ) ) {
                                int data_entry;

                                try {
                                    data_entry = ConvertToInteger( data[i] );
                                }
                                catch ( FormatException exception ) {
                                    throw new NMathFormatConvertException( "NaNSumIf", INTEGER, exception );
                                }

                                if ( function( data_entry ) )
                                    returnValue = returnValue + dfcSum[i];
                            }
                    }
                    else {
                        for ( int i = 0; i < data.Count; i++ )
                            if ( ! data.IsMissing( i ) ) {
                                int data_entry;

                                try {
                                    data_entry = ConvertToInteger( data[i] );
                                }
                                catch ( FormatException exception ) {
                                    throw new NMathFormatConvertException( "NaNSumIf", INTEGER, exception );
                                }

                                if ( function( data_entry ) )
                                    returnValue = returnValue + ConvertToDouble( sum[i] );
                            }
                    }
                }
                catch ( FormatException exception ) {
                    throw new NMathFormatConvertException( "NaNSumIf", DOUBLE, exception );
                }
            }

            return returnValue;
        }

        #region CommonFunctions

        private static double betacf(
            double a,
            double b,
            double x
        ) {
            int m, m2;
            double aa, c, d, del, h, qab, qam, qap;
            double functionResult;

            qab = a + b;
            qap = a + 1.0;
            qam = a - 1.0;
            c = 1.0;
            d = 1.0 - qab * x / qap;

            // A denominator that reaches zero would make the next reciprocal infinite; clamping
            // its magnitude to 1e-200 keeps the recurrence finite, so the value that comes out is
            // approximate rather than an infinity or NaN.
            if ( Math.Abs( d ) < 1.0e-200 ) d = 1.0e-200;

            d = 1.0 / d;
            functionResult = d;

            // Continued-fraction evaluation by the modified Lentz method: each pass applies one
            // even and one odd step, multiplying the running result by a factor that tends to 1,
            // and stops once that factor is within 1e-15 of 1.
            for ( m = 1; m <= 1000; m++ ) {
                m2 = 2 * m;
                aa = m * ( b - m ) * x / ( ( qam + m2 )*( a + m2 ) );
                d = 1.0 + aa * d;

                if ( Math.Abs( d ) < 1.0e-200 ) d = 1.0e-200;

                c = 1.0 + aa / c;

                if ( Math.Abs( c ) < 1.0e-200 ) c = 1.0e-200;

                d = 1.0 / d;
                h = d * c;
                functionResult *= h;

                aa = -( a + m )*( qab + m ) * x / ( ( a + m2 )*( qap + m2 ) );
                d = 1.0 + aa * d;

                if ( Math.Abs( d ) < 1.0e-200 ) d = 1.0e-200;

                c = 1.0 + aa / c;

                if ( Math.Abs( c ) < 1.0e-200 ) c = 1.0e-200;

                d = 1.0 / d;
                del = d * c;
                functionResult *= del;

                if ( Math.Abs( del - 1.0 ) < 1.0e-15 )
                    break;
            }

            // The loop leaves with m at 1001 only when it never breaks; a break on the last pass
            // leaves m at 1000, and this check throws in that case too.
            if ( m >= 1000 )
                throw new NMathException( "Failure to converge after " + 1000 +
                                          " iterations in betacf." );

            return functionResult;
        }

        /// <summary>Computes the incomplete beta function, B<sub>x</sub>(a, b).</summary>
        /// <param name="a">Shape parameter, must be positive.</param>
        /// <param name="b">Shape parameter, must be positive.</param>
        /// <param name="x">Integration limit.</param>
        /// <returns>The incomplete beta function.</returns>
        public static double IncompleteBeta(
            double a,
            double b,
            double x
        ) {

            double bt, functionResult;

            // Out-of-range x throws instead of being clamped.
            if ( x < 0.0 || x > 1.0 )
                throw new InvalidArgumentException
                ( "Bad x in IncompleteBeta function. x must be >= 0 and <= 1." );

            // At the ends of the range the prefactor is set to zero rather than evaluated, because
            // Log(0) is negative infinity; the result is then 0 at x = 0 and 1 at x = 1.
            if ( x == 0.0 || x == 1.0 ) bt = 0.0;
            else bt = Math.Exp( GammaLn( a + b ) - GammaLn( a ) - GammaLn( b ) +
                                a * Math.Log( x ) + b * Math.Log( 1.0 - x ) );

            // Below the point (a+1)/(a+b+2) the fraction converges quickly for x directly; above
            // it the symmetry I_x(a,b) = 1 - I_(1-x)(b,a) is used, so betacf is always called
            // where it converges fast.
            if ( x < ( a + 1.0 ) / ( a + b + 2.0 ) )
                functionResult = bt * betacf( a, b, x ) / a;
            else functionResult = 1.0 - bt * betacf( b, a, 1.0 - x ) / b;

            return functionResult;
        }

        /// <summary>Computes the beta function, B(z, w).</summary>
        /// <param name="z">Argument.</param>
        /// <param name="w">Argument.</param>
        /// <returns>The beta function.</returns>
        public static double Beta( double z, double w ) {
            // Worked in logs so that large arguments do not overflow; for example Beta(2,3) =
            // exp(ln 1 + ln 2 - ln 24) = 1/12.
            return Math.Exp( GammaLn( z ) + GammaLn( w ) - GammaLn( z + w ) );
        }

        /// <summary>Returns natural log of the Gamma Function.</summary>
        /// <param name="x">Nonnegative value</param>
        /// <remarks>
        /// Algorithm from Numerical Recipes in C, Second Edition.
        /// </remarks>
        /// <returns>Natural log of Gamma Function of <paramref name="x">x</paramref>.</returns>
        public static double GammaLn( double x ) {
            // Series approximation of log Gamma; it uses Log(x), so x must be positive, and a
            // non-positive x yields NaN or an infinity instead of an exception.
            double y = x;
            double u1 = y;
            double tx = u1 + 5.5;
            tx = tx - ( x + 0.5 ) * Math.Log( tx );
            double ser = 1.000000000190015;

            // Six correction terms with the arguments x+1 through x+6; the increment of u1 happens
            // before each division.
            for ( int j = 0; j <= 5; j++ )
                ser += gammaLogCof[j] / ++u1;

            return ( -tx + Math.Log( 2.5066282746310007 * ser / x ) );
        }

        /// <summary>Returns the incomplete Gamma function.</summary>
        /// <param name="a">Position in Gamma distribution.</param>
        /// <param name="x">Integration limit.</param>
        /// <returns>Returns the incomplete Gamma function.</returns>
        public static double IncompleteGamma( double a, double x ) {
            return StatsFunctions.IncompleteGamma( a, x, false );
        }

        /// <summary>Returns the complement of the incomplete Gamma function.</summary>
        /// <param name="a">Position in Gamma distribution.</param>
        /// <param name="x">Integration limit.</param>
        /// <returns>Returns the complement of the incomplete Gamma function.</returns>
        public static double IncompleteGammaComplement( double a, double x ) {
            return StatsFunctions.IncompleteGamma( a, x, true );
        }

        /// <summary>Returns an incomplete Gamma function or its complement.</summary>
        /// <param name="a">Position in Gamma distribution.</param>
        /// <param name="x">Integration limit.</param>
        /// <param name="complement">
        /// Specifies whether to compute an incomplete Gamma function
        /// (<c>false</c>) or its complement (<c>true</c>).
        /// </param>
        /// <remarks>
        /// Algorithm from Numerical Recipes in C, Second Edition.
        /// </remarks>
        /// <returns>Returns the incomplete Gamma function.</returns>
        public static double IncompleteGamma( double a, double x, bool complement ) {
            // Rejects negative x and non-positive a before either branch runs, so gser and gcf are
            // never called with a <= 0 from here.
            if ( x < 0.0 || a <= 0.0 )
                throw new InvalidArgumentException( "Invalid arguments in routine gammp." );

            double incompleteGammaFunctionValue;
            double gln;

            // For x below a+1 the series in gser converges quickly; otherwise the continued
            // fraction in gcf does. gser yields the lower value P(a,x) and gcf the upper Q(a,x),
            // which is why the complement flag takes opposite branches below.
            if ( x < ( a + 1.0 ) ) {
                StatsFunctions.gser( out incompleteGammaFunctionValue, a, x, out gln );
                
                return ( ( complement ) ? ( 1.0 - incompleteGammaFunctionValue ) : incompleteGammaFunctionValue );
            }
            else {
                StatsFunctions.gcf( out incompleteGammaFunctionValue, a, x, out gln );

                return ( ( complement ) ? ( incompleteGammaFunctionValue ) : ( 1.0 - incompleteGammaFunctionValue ) );
            }
        }

        private static void gcf( out double gammcf, double a, double x, out double gln ) {
            gln = GammaLn( a );
            double b = x + 1.0 - a;
            // c starts near the top of the double range so that aa / c is close to zero on the
            // first pass, making the first c close to b.
            double c = 9.999999999999999e299;
            double d = 1.0 / b;
            double h = d;
            double aa, c1;
            int i;

            for ( i = 1; i <= 2000; i++ ) {
                aa = -i * ( i - a );
                b += 2.0;
                d = aa * d + b;

                // The 1e-300 clamps keep d and c from reaching zero, so the reciprocal and the
                // product stay finite.
                if ( Math.Abs( d ) < 1.0e-300 )
                    d = 1.0e-300;

                c = b + aa / c;
                if ( Math.Abs( c ) < 1.0e-300 )
                    c = 1.0e-300;

                d = 1.0 / d;
                c1 = d * c;
                h *= c1;

                if ( Math.Abs( c1 - 1.0 ) < MACHINE_EPSILON )
                    break;
            }

            // i exceeds 2000 only if the loop ran to the end without meeting the tolerance.
            if ( i > 2000 )
                throw new NMathException( "Failure to converge in gcf." );

            // Scales the fraction by exp(-x) x^a / Gamma(a), computed through logs so large a or x
            // does not overflow before the multiplication.
            gammcf = Math.Exp( -x + a * Math.Log( x ) - gln ) * h;
        }

        internal static void gser( out double gamser, double a, double x, out double gln ) {

            gln = GammaLn( a );

            // x equal to zero gives a lower value of exactly 0; negative x is rejected here as
            // well, since gser is internal and can be reached without the check in
            // IncompleteGamma.
            if ( x <= 0.0 ) {
                if ( x < 0.0 )
                    throw new InvalidArgumentException
                    ( "x is less than zero in routine gser" );

                gamser = 0;
            }
            else {
                double ap = a;
                double del = 1.0 / a;
                double sum = del;

                for ( int i = 1; i <= 2000; i++ ) {
                    ++ap;
                    del *= x / ap;
                    sum += del;

                    // Stops when the next term no longer changes the sum at machine precision, for
                    // example a term of 1e-20 against a sum of 1.
                    if ( Math.Abs( del ) < Math.Abs( sum )*MACHINE_EPSILON ) {
                        gamser = sum * Math.Exp( -x + a * Math.Log( x ) - gln );

                        return;
                    }
                }

                // Reached only when 2000 terms never met the tolerance.
                throw new NMathException( "Failure to converge in gser." );
            }
        }

        /// <summary>Returns factorial of N.</summary>
        /// <param name="n">N for N!, must be positive</param>
        /// <remarks>
        /// For N less than 24, a lookup table is used.
        /// </remarks>
        /// <returns>N!</returns>
        public static double Factorial( int n ) {
            // n of zero is accepted and reaches the table; only negative values throw.
            if ( n < 0 )
                throw new InvalidArgumentException( "Factorial N must be a positive integer." );

            // Small n come from a lookup table; larger n go through the log-gamma path, with
            // rounding to the nearest whole number to remove the error of the exponential.
            if ( n < 24 ) return factorialLookup[n];
            else return Math.Floor( Math.Exp( FactorialLn( n ) ) + 0.5 );
        }

        /// <summary>Returns log of the factorial.</summary>
        /// <param name="n">N for N!, must be positive</param>
        /// <returns>log(N!)</returns>
        public static double FactorialLn( int n ) {
            if ( n < 0 )
                throw new InvalidArgumentException( "LogFactorial N must be a positive integer." );

            // Uses n! = Gamma(n+1), so 5 gives GammaLn(6) = ln 120.
            return GammaLn( n + 1.0 );
        }

        /// <summary>Returns binomial coefficient of (n)choose(m).</summary>
        /// <param name="n">n &gt;= 1.</param>
        /// <param name="m">0 &lt;= m &lt;= n</param>
        /// <returns>
        /// n!/(m!(n-m)!), 0 if <paramref name="m">m</paramref> &gt; <paramref name="n">n</paramref> or <paramref name="n">n</paramref> &lt; 1 or <paramref name="m">m</paramref> &lt; 0.
        /// </returns>
        public static double Binomial( int n, int m ) {

            // Out-of-range arguments return 0 instead of throwing, so callers that sum terms over
            // a range can pass edge indices freely.
            if ( n < 1 || m < 0 || m > n )
                return 0;
            else if ( m == 0 || m == n )
                return 1;
            else if ( m == 1 || m == ( n - 1 ) )
                return n;
            else if ( n < 24 )
                return ( Factorial( n ) / ( Factorial( m ) * Factorial( n - m ) ) );
            else return Math.Floor( Math.Exp( BinomialLn( n, m ) ) + 0.5 );

        }

        /// <summary>Returns log of the binomial coefficient of (n)choose(m).</summary>
        /// <param name="n">N</param>
        /// <param name="m">M.</param>
        /// <returns>Log of binomial coefficient of (n)choose(m).</returns>
        public static double BinomialLn( int n, int m ) {
            // No range check is done here; a negative m or n-m reaches FactorialLn and throws
            // there.
            return ( FactorialLn( n ) - FactorialLn( m ) - FactorialLn( n - m ) );
        }

        #endregion CommonFunctions

        /// <summary>Returns the sum of the deviations from the mean raised to the order.</summary>
        /// <param name="data">Data for which central moment is computed.</param>
        /// <param name="order">Order of the central moment.</param>
        /// <returns>
        /// Sum((xi-mean)^order, i=0,data.Length-1) where
        /// mean = Sum(xi, i=0, data.Length-1)/data.Length.
        /// </returns>
        public static double CentralMoment( DoubleVector data, int order ) {
            double numerator = 0;

            // First pass finds the mean, second pass sums powers of deviations from it; the sum is
            // not divided by the length. For 1, 2, 3 with order 2 the mean is 2 and the result is
            // 1 + 0 + 1 = 2.
            for ( int i = 0; i < data.Length; i++ )
                numerator += data[i];

            // An empty input divides 0 by 0, giving a NaN mean, and the method then returns 0
            // because the second loop adds nothing.
            double mean = numerator/data.Length;
            numerator = 0;

            for ( int i = 0; i < data.Length; i++ )
                numerator += Math.Pow( data[i] - mean, order );

            return numerator;
        }

        /// <summary>Returns the sum of the deviations from the mean raised to the order.</summary>
        /// <param name="data">Data.</param>
        /// <param name="order">Order of the central moment.</param>
        /// <returns>
        /// Sum((xi-mean)^order, i=0,data.Length-1) where
        /// mean = Sum(xi, i=0, data.Length-1)/data.Length.
        /// </returns>
        public static double CentralMoment( double[] data, int order ) {
            double numerator = 0;

            for ( int i = 0; i < data.Length; i++ )
                numerator += data[i];

            double mean = numerator/data.Length;
            numerator = 0;

            for ( int i = 0; i < data.Length; i++ )
                numerator += Math.Pow( data[i] - mean, order );

            return numerator;
        }

        /// <summary>Returns the sum of the deviations from the mean raised to the order.</summary>
        /// <param name="data">Data.</param>
        /// <param name="order">Order of the central moment.</param>
        /// <returns>
        /// Sum((xi-mean)^order, i=0,data.Length-1) where
        /// mean = Sum(xi, i=0, data.Length-1)/data.Length.
        /// </returns>
        public static double CentralMoment( int[] data, int order ) {
            double numerator = 0;

            for ( int i = 0; i < data.Length; i++ )
                numerator += data[i];

            // Summing into a double before dividing avoids integer division, so the mean of 1 and
            // 2 is 1.5.
            double mean = numerator/data.Length;
            numerator = 0;

            for ( int i = 0; i < data.Length; i++ )
                numerator += Math.Pow( data[i] - mean, order );

            return numerator;
        }

        /// <summary>Returns the sum of the deviations from the mean raised to the order.</summary>
        /// <param name="data">Data.</param>
        /// <param name="order">Order of the central moment.</param>
        /// <returns>
        /// Sum((xi-mean)^order, i=0,data.Length-1) where
        /// mean = Sum(xi, i=0, data.Length-1)/data.Length.
        /// </returns>
        public static double CentralMoment( IDFColumn data, int order ) {
            double numerator = 0;
            int length = data.Count;

            // The numeric and integer column cases read values directly; other kinds go through
            // ConvertToDouble, wrapped so a bad cell reports NMathFormatConvertException.
            if ( data is DFNumericColumn ) {
                DFNumericColumn dfc = (DFNumericColumn)data;
                for ( int i = 0; i < length; i++ )
                    numerator += dfc[i];

                double mean = numerator/length;
                numerator = 0;

                for ( int i = 0; i < length; i++ )
                    numerator += Math.Pow( dfc[i] - mean, order );
            }
            else if ( data is DFIntColumn ) {
                DFIntColumn dfc = (DFIntColumn)data;
                for ( int i = 0; i < length; i++ )
                    numerator += dfc[i];

                double mean = numerator/length;
                numerator = 0;

                for ( int i = 0; i < length; i++ )
                    numerator += Math.Pow( dfc[i] - mean, order );
            }
            else {
                try {
                    for ( int i = 0; i < length; i++ )
                        numerator += ConvertToDouble( data[i] );

                    double mean = numerator/length;
                    numerator = 0;

                    for ( int i = 0; i < length; i++ )
                        numerator += Math.Pow( ConvertToDouble( data[i] ) - mean, order );
                }
                catch ( FormatException fe ) {
                    throw new NMathFormatConvertException( "CentralMoment", DOUBLE, fe );
                }
            }

            return numerator;
        }

        /// <summary>Returns the sum of the deviations from the mean raised to the order.</summary>
        /// <param name="data">Data, missing values are ignored.</param>
        /// <param name="order">Order of the central moment.</param>
        /// <returns>
        /// Sum((xi-mean)^order, i=0,data.Length-1) where
        /// mean = Sum(xi, i=0, data.Length-1)/data.Length and xi is all
        /// non-missing data.
        /// </returns>
        public static double NaNCentralMoment( DoubleVector data, int order ) {
            double numerator = 0;
            int counter = 0;

            // Only non-NaN values count toward both the mean and its divisor, so 1, NaN, 3 has
            // mean 2 over a count of 2.
            for ( int i = 0; i < data.Length; i++ )
                if ( !double.IsNaN( data[i] ) ) {
                    numerator += data[i];
                    counter++;
                }

            // If every value is NaN the count is 0 and the mean is NaN, but the second loop adds
            // nothing, so the result is 0.
            double mean = numerator/counter;
            numerator = 0;

            for ( int i = 0; i < data.Length; i++ )
                if ( !double.IsNaN( data[i] ) )
                    numerator += Math.Pow( data[i] - mean, order );

            return numerator;
        }

        /// <summary>Returns the sum of the deviations from the mean raised to the order.</summary>
        /// <param name="data">Data, missing values are ignored.</param>
        /// <param name="order">Order of the central moment.</param>
        /// <returns>
        /// Sum((xi-mean)^order, i=0,data.Length-1) where
        /// mean = Sum(xi, i=0, data.Length-1)/data.Length and xi is all
        /// non-missing data.
        /// </returns>
        public static double NaNCentralMoment( double[] data, int order ) {
            double numerator = 0;
            int counter = 0;

            for ( int i = 0; i < data.Length; i++ )
                if ( !double.IsNaN( data[i] ) ) {
                    numerator += data[i];
                    counter++;
                }

            double mean = numerator/counter;
            numerator = 0;

            for ( int i = 0; i < data.Length; i++ )
                if ( !double.IsNaN( data[i] ) )
                    numerator += Math.Pow( data[i] - mean, order );

            return numerator;
        }

        /// <summary>Returns the sum of the deviations from the mean raised to the order.</summary>
        /// <param name="data">Data, missing values are ignored.</param>
        /// <param name="order">Order of the central moment.</param>
        /// <returns>
        /// Sum((xi-mean)^order, i=0,data.Length-1) where
        /// mean = Sum(xi, i=0, data.Length-1)/data.Length and xi is all
        /// non-missing data.
        /// </returns>
        public static double NaNCentralMoment( IDFColumn data, int order ) {
            double numerator = 0;
            int length = data.Count;
            int counter = 0;

            // The missing flags of the column decide which cells count, in both passes, so the
            // mean and the deviations use the same rows.
            if ( data is DFNumericColumn ) {
                DFNumericColumn dfc = (DFNumericColumn)data;
                for ( int i = 0; i < length; i++ )
                    if ( !dfc.IsMissing( i ) ) {
                        numerator += dfc[i];
                        counter++;
                    }

                double mean = numerator/counter;
                numerator = 0;

                for ( int i = 0; i < length; i++ )
                    if ( !dfc.IsMissing( i ) )
                        numerator += Math.Pow( dfc[i] - mean, order );
            }
            else if ( data is DFIntColumn ) {
                DFIntColumn dfc = (DFIntColumn)data;
                for ( int i = 0; i < length; i++ )
                    if ( !dfc.IsMissing( i ) ) {
                        numerator += dfc[i];
                        counter++;
                    }

                double mean = numerator/counter;
                numerator = 0;

                for ( int i = 0; i < length; i++ )
                    if ( !dfc.IsMissing( i ) )
                        numerator += Math.Pow( dfc[i] - mean, order );
            }
            else {
                try {
                    for ( int i = 0; i < length; i++ )
                        if ( !data.IsMissing( i ) ) {
                            numerator += ConvertToDouble( data[i] );
                            counter++;
                        }

                    double mean = numerator/counter;
                    numerator = 0;

                    for ( int i = 0; i < length; i++ )
                        if ( !data.IsMissing( i ) )
                            numerator += Math.Pow( ConvertToDouble( data[i] ) - mean, order );
                }
                catch ( FormatException fe ) {
                    throw new NMathFormatConvertException( "NaNCentralMoment", DOUBLE, fe );
                }
            }

            return numerator;
        }

        /// <summary>Returns the correlation between two data sequences using the pairwise covariance.</summary>
        /// <param name="data1">Data sequence 1.</param>
        /// <param name="data2">Data sequence 2.</param>
        public static double Correlation( DoubleVector data1, DoubleVector data2 ) {
            if ( data1.Length != data2.Length )
                throw new MismatchedSizeException
                ( "Correlation", data1.Length, data2.Length );

            // Empty and single-point inputs are rejected up front, since with one point both
            // deviations are zero.
            if ( data1.Length == 0 )
                throw new InvalidArgumentException( "Data in correlation method has zero length." );

            if ( data1.Length == 1 )
                throw new InvalidArgumentException( "Single data point is insufficient for correlation." );

            double numerator = 0;
            double denominator = 0;

            // The two sums share this loop; numerator and denominator here hold the totals of
            // data1 and data2, and are reused later for other sums.
            for ( int i = 0; i < data1.Length; i++ ) {
                numerator += data1[i];
                denominator += data2[i];
            }

            double mean1 = numerator/data1.Length;
            double mean2 = denominator/data2.Length;
            numerator = 0;

            for ( int i = 0; i < data1.Length; i++ )
                numerator += ( data1[i] - mean1 )*( data2[i] - mean2 );

            // Covariance and both standard deviations divide by n, so the factor cancels and the
            // ratio is the usual Pearson coefficient. For 1, 2, 3 against 2, 4, 6 the covariance
            // is 4/3, the deviations are sqrt(2/3) and sqrt(8/3), and the result is 1.
            double covariance = numerator/ data1.Length;
            numerator = 0;
            denominator = 0;

            for ( int i = 0; i < data1.Length; i++ ) {
                numerator += ( data1[i] - mean1 )*( data1[i] - mean1 );
                denominator += ( data2[i] - mean2 )*( data2[i] - mean2 );
            }

            double stdDev1 = Math.Sqrt( numerator / data1.Length );
            double stdDev2 = Math.Sqrt( denominator / data2.Length );
            double productOfStdDevs = stdDev1 * stdDev2;

            // A constant sequence has zero spread, and the ratio would be 0/0, so it throws
            // instead of returning NaN.
            if ( productOfStdDevs == 0.0 )
                throw new InvalidArgumentException( "One of the standard deviations is zero." );
            else
                return ( covariance/productOfStdDevs );
        }

        /// <summary>Returns the correlation between two data sequences using the pairwise covariance.</summary>
        /// <param name="data1">Data sequence 1.</param>
        /// <param name="data2">Data sequence 2.</param>
        public static double Correlation( double[] data1, double[] data2 ) {
            if ( data1.Length != data2.Length )
                throw new MismatchedSizeException
                ( "Correlation", data1.Length, data2.Length );

            if ( data1.Length == 0 )
                throw new InvalidArgumentException( "Data in correlation method has zero length." );

            if ( data1.Length == 1 )
                throw new InvalidArgumentException( "Single data point is insufficient for correlation." );

            double numerator = 0;
            double denominator = 0;

            for ( int i = 0; i < data1.Length; i++ ) {
                numerator += data1[i];
                denominator += data2[i];
            }

            double mean1 = numerator/data1.Length;
            double mean2 = denominator/data2.Length;
            numerator = 0;

            for ( int i = 0; i < data1.Length; i++ )
                numerator += ( data1[i] - mean1 )*( data2[i] - mean2 );

            double covariance = numerator/ data1.Length;
            numerator = 0;
            denominator = 0;

            for ( int i = 0; i < data1.Length; i++ ) {
                numerator += ( data1[i] - mean1 )*( data1[i] - mean1 );
                denominator += ( data2[i] - mean2 )*( data2[i] - mean2 );
            }

            double stdDev1 = Math.Sqrt( numerator / data1.Length );
            double stdDev2 = Math.Sqrt( denominator / data2.Length );
            double productOfStdDevs = stdDev1 * stdDev2;

            if ( productOfStdDevs == 0.0 )
                throw new InvalidArgumentException( "One of the standard deviations is zero." );
            else
                return ( covariance/productOfStdDevs );
        }

        /// <summary>Returns the correlation between two data sequences using the pairwise covariance.</summary>
        /// <param name="data1">Data sequence 1.</param>
        /// <param name="data2">Data sequence 2.</param>
        public static double Correlation( int[] data1, int[] data2 ) {
            if ( data1.Length != data2.Length )
                throw new MismatchedSizeException
                ( "Correlation", data1.Length, data2.Length );

            if ( data1.Length == 0 )
                throw new InvalidArgumentException( "Data in correlation method has zero length." );

            if ( data1.Length == 1 )
                throw new InvalidArgumentException( "Single data point is insufficient for correlation." );

            double numerator = 0;
            double denominator = 0;

            // Integer values are added into doubles, so the means and the sums of products are
            // computed in floating point.
            for ( int i = 0; i < data1.Length; i++ ) {
                numerator += data1[i];
                denominator += data2[i];
            }

            double mean1 = numerator/data1.Length;
            double mean2 = denominator/data2.Length;
            numerator = 0;

            for ( int i = 0; i < data1.Length; i++ )
                numerator += ( data1[i] - mean1 )*( data2[i] - mean2 );

            double covariance = numerator/ data1.Length;
            numerator = 0;
            denominator = 0;

            for ( int i = 0; i < data1.Length; i++ ) {
                numerator += ( data1[i] - mean1 )*( data1[i] - mean1 );
                denominator += ( data2[i] - mean2 )*( data2[i] - mean2 );
            }

            double stdDev1 = Math.Sqrt( numerator / data1.Length );
            double stdDev2 = Math.Sqrt( denominator / data2.Length );
            double productOfStdDevs = stdDev1 * stdDev2;

            if ( productOfStdDevs == 0.0 )
                throw new InvalidArgumentException( "One of the standard deviations is zero." );
            else
                return ( covariance/productOfStdDevs );
        }

        #endregion StaticMethods
    }
}
