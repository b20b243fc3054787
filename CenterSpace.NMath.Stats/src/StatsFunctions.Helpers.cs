/*
 * Validates and copies numeric input, holds helpers for converting DataFrame column data, and
 * keeps shared constants for the partial StatsFunctions class. The CopyOnlyReal overloads visit
 * every element once, row by row for matrices. They throw InvalidArgumentException naming the
 * first NaN or infinite entry they meet. DoubleSVDecomp.Factor passes its input through the double
 * matrix overload and hands the resulting copy to the decomposition kernel, so the kernel works on
 * the copy and not on the caller's matrix.
 */
using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.StatsKernel;


namespace CenterSpace.NMath.Stats
{

	/// <summary>
	/// Miscellaneous statistical functions.
	/// </summary>
	public partial class StatsFunctions : NMathFunctions
	{
		#region Helper Functions
		/// <summary>
        /// Returns a copy of the matrix, throwing an exception if the matrix contains
        /// NaN or Inf's.
		/// </summary>
        internal static DoubleMatrix CopyOnlyReal( DoubleMatrix A )
        {
            // The result is a fresh matrix of the same shape, filled element by element, so it
            // shares no storage with A; a 0-by-0 input returns an empty copy without checking
            // anything.
            DoubleMatrix result = new DoubleMatrix( A.Rows, A.Cols );
            double element;

            for ( int i = 0; i < A.Rows; i++ )
            {
                for ( int j = 0; j < A.Cols; j++ )
                {
                    element = A[i, j];

                    // NaN is tested before infinity. Scanning stops at the first bad element: in a
                    // 3-by-3 matrix with a NaN at [1,2], row 0 and two entries of row 1 are
                    // copied, then the throw discards the partial result.
                    if ( Double.IsNaN( element ) )
                    {
                        string message = string.Format(
                            "NaN value not allowed in matrix at row {0}, col {1}.",
                            i, j );
                        throw new InvalidArgumentException( message );
                    }

                    if ( Double.IsInfinity( element ) )
                    {
                        string message = string.Format(
                            "Infinity value not allowed in matrix at row {0}, col {1}.",
                            i, j );
                        throw new InvalidArgumentException( message );
                    }

                    result[i, j] = element;
                }
            }

            return result;

        }

        /// <summary>
        /// Returns a copy of the single matrix, throwing an exception if the matrix contains
        /// NaN or Inf's.
        /// </summary>
        internal static FloatMatrix CopyOnlyReal( FloatMatrix A )
        {
            // Same checks as the double overload, using the Single tests so float NaN and
            // infinities are caught without widening to double.
            FloatMatrix result = new FloatMatrix( A.Rows, A.Cols );
            float element;

            for ( int i = 0; i < A.Rows; i++ )
            {
                for ( int j = 0; j < A.Cols; j++ )
                {
                    element = A[i, j];

                    if ( Single.IsNaN( element ) )
                    {
                        string message = string.Format(
                            "NaN value not allowed in matrix at row {0}, col {1}.",
                            i, j );
                        throw new InvalidArgumentException( message );
                    }

                    if ( Single.IsInfinity( element ) )
                    {
                        string message = string.Format(
                            "Infinity value not allowed in matrix at row {0}, col {1}.",
                            i, j );
                        throw new InvalidArgumentException( message );
                    }

                    result[i, j] = element;
                }
            }

            return result;

        }

        /// <summary>
		/// Returns a copy of the vector, throwing an exception if the vector contains
		/// NaN or Inf's.
		/// </summary>
		internal static DoubleVector CopyOnlyReal( DoubleVector v )
		{
			// The vector form reports a single index instead of a row and column.
			DoubleVector result = new DoubleVector( v.Length );
			double element;

			for( int i = 0; i < v.Length; i++ )
			{
				element = v[i];

				if ( Double.IsNaN( element ) )
				{
					string message = string.Format(
						"NaN value not allowed in vector at index {0}.",
						i );
					throw new InvalidArgumentException( message );
				}

				if ( Double.IsInfinity( element ) )
				{
					string message = string.Format(
						"Infinity value not allowed in vector at index {0}.",
						i );
					throw new InvalidArgumentException( message );
				}

				result[i] = element;
			}

			return result;
		}
		#endregion

		#region NMathFormatConvertException
		internal class NMathFormatConvertException : InvalidArgumentException
		{
			/// <summary>
			/// The message combines the target type and the method name; the FormatException
			/// becomes the inner exception and is also kept in fields so a later wrapper can reuse
			/// it.
			/// </summary>
			internal NMathFormatConvertException( string method,
				System.Type type, System.FormatException exception )
				: base( "Could not convert column data to " + type.ToString() +
				" in " + method, exception )
			{
				this.method = method;
				this.type = type;
				this.exception = exception;
			}

			/// <summary>
			/// Rewraps an existing conversion failure under a new method name, carrying over the
			/// original type and FormatException instead of nesting one wrapper inside another.
			/// </summary>
			internal NMathFormatConvertException( string method, NMathFormatConvertException exception )
				: this( method, exception.type, exception.exception )
			{
			}

			private string method;
			private System.Type type;
			private System.FormatException exception;
		}
		#endregion
		#region DataFrame helper functions

		// Function types that have parameters that depend on the values in a column.
		public delegate bool LogicalIDFColumnFunction( CenterSpace.NMath.Stats.IDFColumn data );
		/// <summary>
		/// Each of these delegate types computes one value from a whole column, so a parameter can
		/// depend on that column's data.
		/// </summary>
		public delegate string StringIDFColumnFunction( CenterSpace.NMath.Stats.IDFColumn data );
		public delegate double DoubleIDFColumnFunction( CenterSpace.NMath.Stats.IDFColumn data );
		public delegate int IntIDFColumnFunction( CenterSpace.NMath.Stats.IDFColumn data );
		public delegate object GenericIDFColumnFunction( CenterSpace.NMath.Stats.IDFColumn data );
		public delegate System.DateTime DateTimeIDFColumnFunction( CenterSpace.NMath.Stats.IDFColumn data );

		/// <summary>
		/// Predicates that test single values.
		/// </summary>
		public delegate bool LogicalDoubleFunction( double d );
		public delegate bool LogicalIntFunction( int i );
		public delegate bool LogicalStringFunction( string s );

		static System.Type DOUBLE = typeof( double );
		static System.Type INTEGER = typeof( int );

		/// <summary>
		/// Defers to System.Convert: a double such as 2.5 rounds to even (2), a numeric string is
		/// parsed, null gives 0, and out-of-range values throw OverflowException.
		/// </summary>
		internal static int ConvertToInteger( object obj )
		{
			return System.Convert.ToInt32( obj );
		}

		/// <summary>
		/// System.Convert gives 0 for null and throws FormatException for a string it cannot parse.
		/// </summary>
		internal static double ConvertToDouble( object obj )
		{
			return System.Convert.ToDouble( obj );
		}

		#endregion

		#region Constants
		/// <summary>
		/// A fixed tolerance of 1e-12, much coarser than the rounding step of a double near 1.
		/// </summary>
		static readonly double MACHINE_EPSILON = 1e-12;
		/// <summary>
		/// Index n holds n! for n from 0 through 23; from 21! on, the values exceed the range of
		/// long, which is why they are written as double literals.
		/// </summary>
		static readonly double[] factorialLookup = { 1d, 1d, 2d, 6d, 24d, 120d, 720d, 5040d, 40320d,
			362880d, 3628800d, 39916800d, 479001600d, 6227020800d, 87178291200d,
			1307674368000d, 20922789888000d, 355687428096000d, 6402373705728000d,
			121645100408832000d, 2432902008176640000d, 51090942171709440000d,
			1.12400072777760768E+21, 2.58520167388849766E+22 };
		/// <summary>
		/// Computed once, when the type is initialised.
		/// </summary>
		static readonly double LOG_OF_TWO = Math.Log(2);
		static readonly double[] gammaLogCof = {
												  76.18009172947146,
												  -86.50532032941678,
												  24.01409824083091,
												  -1.231739572450155,
												  0.1208650973866179E-2,
												  -0.5395239384953E-5
											  };
		#endregion
	}
}
