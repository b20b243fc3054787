using System;
using System.Collections;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Stats;


namespace CenterSpace.NMath.Stats
{
	/// <summary>
	/// Provides static methods related to statistics.
	/// </summary>
	public partial class StatsFunctions : NMathFunctions
	{
		#region Sorting

		/// <summary>
		/// Returns the rank of value <paramref name="val"/> in vector <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Returns the rank of <paramref name="val"/> in <paramref name="data"/>,
		/// where <paramref name="val"/> would be considered to be one more than the
		/// number of elements greater than or equal to (for <paramref name="order"/>
		/// equal to <see cref="SortingType.Descending"/>) or less than or equal to
		/// (for <paramref name="order"/> equal to <see cref="SortingType.Ascending"/>)
		/// <paramref name="val"/>. Two consecutive indexes are returned if <paramref name="val"/>
		/// is not equal to an element in <paramref name="data"/> and greater than or equal
		/// to (for <paramref name="order"/> equal to <see cref="SortingType.Descending"/>)
		/// or less than or equal to (for <paramref name="order"/> equal to
		/// <see cref="SortingType.Ascending"/>) two consecutive elements in
		/// <paramref name="data"/>. In other words it is the index at which <paramref name="val"/>
		/// could be inserted into <paramref name="data"/> without changing its order.
		/// </remarks>
		public static int
		Rank(
			IDFColumn data,
			double val,
			SortingType order
		)
		{
			// Numeric and integer columns are sorted in the requested order and then searched
			// directly. Every other column type is converted element by element to double and
			// handed to the array overload.
			if ( data is DFNumericColumn )
			{
				if ( order == SortingType.Descending )
				{
					// The search covers the whole sorted column (0 to Count-1). Its base case is
					// a range of two adjacent elements, or the one element of a single-element
					// column.
					return 
						DescendingRankSearch(
							(DFNumericColumn)Sort( data, SortingType.Descending ),
							0, data.Count-1, val );
				}
				else
				{
					return 
						AscendingRankSearch(
							(DFNumericColumn)Sort( data, SortingType.Ascending ),
							0, data.Count-1, val );
				}
			}
			else if ( data is DFIntColumn )
			{
				if ( order == SortingType.Descending )
				{
					return 
						DescendingRankSearch(
							(DFIntColumn)Sort( data, SortingType.Descending ),
							0, data.Count-1, val );
				}
				else
				{
					return 
						AscendingRankSearch(
							(DFIntColumn)Sort( data, SortingType.Ascending ),
							0, data.Count-1, val );
				}
			}
			else
			{
				// Conversion goes through ConvertToDouble, so a non-numeric column can still be
				// ranked if its elements parse as numbers.
				double[] tmp = new double[ data.Count ];
				try
				{
					for ( int i = 0; i < tmp.Length; i++ )
					{
						tmp[i] = ConvertToDouble( data[i] );
					}
					return Rank( tmp, val, order );
				}
				catch ( FormatException ex )
				{
					throw new NMathFormatConvertException( "Rank", DOUBLE, ex );
				}
			}
		}

		/// <summary>
		/// This is a binary search over data sorted largest first. The result is one more than the
		/// number of elements greater than or equal to val, counting from 1. For data [5,3,1] and
		/// val 4: mid 1 gives 4 &gt;= 3, so the range narrows to (0,1). There 4 &lt; 5 and 4 &gt;=
		/// 3, so the result is 2.
		/// </summary>
		private static int
		DescendingRankSearch( 
			DoubleVector data, 
			int lower, 
			int upper, 
			double val 
		)
		{
			// The base case is two adjacent elements, or one when the data holds one. The result
			// is lower+1 when val sits at or before the first, upper+2 when it falls past the
			// second, and upper+1 when it lies between them.
			if ( upper <= lower+1 )
			{
				if ( val >= data[lower] )
				{
					return lower+1;
				}
				else if ( val < data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			// The range is halved but mid itself is kept in both halves. That is why the range
			// shrinks to two elements rather than one.
			int mid = (lower + upper) / 2;
			// On a tie the search goes left, so val ranks ahead of any elements equal to it.
			if ( val >= data[mid] )
			{
				return DescendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return DescendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// This is a binary search over data sorted smallest first, returning the 1-based insertion
		/// rank. For data [1,3,5]: val 4 gives 3, val 0 gives 1, and val 6 gives 4, which is one
		/// past the end.
		/// </summary>
		private static int
		AscendingRankSearch( 
			DoubleVector data, 
			int lower, 
			int upper, 
			double val 
		)
		{
			// The result is lower+1 when val <= data[lower] and upper+2 when val > data[upper].
			// Otherwise val falls between the two, and the result is upper+1.
			if ( upper <= lower+1 )
			{
				if ( val <= data[lower] )
				{
					return lower+1;
				}
				else if ( val > data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			int mid = (lower + upper) / 2;
			// Ties go left, so an equal value ranks at the first position it could take.
			if ( val <= data[mid] )
			{
				return AscendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return AscendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// This is the same descending search over a plain double array. The two-element base case
		/// and the tie handling match the vector form.
		/// </summary>
		private static int
		DescendingRankSearch( 
			double[] data,
			int lower, 
			int upper, 
			double val 
		)
		{
			if ( upper <= lower+1 )
			{
				if ( val >= data[lower] )
				{
					return lower+1;
				}
				else if ( val < data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			int mid = (lower + upper) / 2;
			if ( val >= data[mid] )
			{
				return DescendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return DescendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// This is the same ascending search over a plain double array.
		/// </summary>
		private static int
		AscendingRankSearch( 
			double[] data,
			int lower, 
			int upper, 
			double val 
		)
		{
			if ( upper <= lower+1 )
			{
				if ( val <= data[lower] )
				{
					return lower+1;
				}
				else if ( val > data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			int mid = (lower + upper) / 2;
			if ( val <= data[mid] )
			{
				return AscendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return AscendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// The int elements are widened to double for each comparison with val.
		/// </summary>
		private static int
		DescendingRankSearch( 
			int[] data, 
			int lower, 
			int upper, 
			double val 
		)
		{
			if ( upper <= lower+1 )
			{
				if ( val >= data[lower] )
				{
					return lower+1;
				}
				else if ( val < data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			int mid = (lower + upper) / 2;
			if ( val >= data[mid] )
			{
				return DescendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return DescendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// The int elements are widened to double for each comparison with val.
		/// </summary>
		private static int
		AscendingRankSearch( 
			int[] data, 
			int lower, 
			int upper, 
			double val 
		)
		{
			if ( upper <= lower+1 )
			{
				if ( val <= data[lower] )
				{
					return lower+1;
				}
				else if ( val > data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			int mid = (lower + upper) / 2;
			if ( val <= data[mid] )
			{
				return AscendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return AscendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// This is the descending search over a numeric column, indexed directly without
		/// conversion.
		/// </summary>
		private static int
		DescendingRankSearch(
			DFNumericColumn data,
			int lower,
			int upper,
			double val
		)
		{
			if ( upper <= lower+1 )
			{
				if ( val >= data[lower] ) 
				{
					return lower+1;
				}
				else if ( val < data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			int mid = (lower + upper) / 2;
			if ( val >= data[mid] )
			{
				return DescendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return DescendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// This is the ascending search over a numeric column.
		/// </summary>
		private static int
		AscendingRankSearch(
			DFNumericColumn data,
			int lower,
			int upper,
			double val
		)
		{
			if ( upper <= lower+1 )
			{
				if ( val <= data[lower] )
				{
					return lower+1;
				}
				else if ( val > data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			int mid = (lower + upper) / 2;
			if ( val <= data[mid] )
			{
				return AscendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return AscendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// This is the descending search over an integer column.
		/// </summary>
		private static int
		DescendingRankSearch( 
			DFIntColumn data, 
			int lower, 
			int upper, 
			double val 
		)
		{
			if ( upper <= lower+1 )
			{
				if ( val >= data[lower] )
				{
					return lower+1;
				}
				else if ( val < data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			int mid = (lower + upper) / 2;
			if ( val >= data[mid] )
			{
				return DescendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return DescendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// This is the ascending search over an integer column.
		/// </summary>
		private static int
		AscendingRankSearch( 
			DFIntColumn data, 
			int lower, 
			int upper, 
			double val 
		)
		{
			if ( upper <= lower+1 )
			{
				if ( val <= data[lower] )
				{
					return lower+1;
				}
				else if ( val > data[upper] )
				{
					return upper+2;
				}
				else
				{
					return upper+1;
				}
			}
			int mid = (lower + upper) / 2;
			if ( val <= data[mid] )
			{
				return AscendingRankSearch( data, lower, mid, val );
			}
			else
			{
				return AscendingRankSearch( data, mid, upper, val );
			}
		}

		/// <summary>
		/// Each comparison converts the element it reads. Only the elements the search actually
		/// touches are parsed, so a bad element elsewhere goes unnoticed here.
		/// </summary>
		private static int
		DescendingRankSearch(
			IDFColumn data,
			int lower,
			int upper,
			double val
		)
		{
			// The try wraps the recursive calls as well. A FormatException from a deeper level is
			// caught and wrapped again at every level on the way out.
			try
			{
				if ( upper <= lower+1 )
				{
					if ( val >= ConvertToDouble( data[lower] ) ) 
					{
						return lower+1;
					}
					else if ( val < ConvertToDouble( data[upper] ) )
					{
						return upper+2;
					}
					else
					{
						return upper+1;
					}
				}
				int mid = (lower + upper) / 2;
				if ( val >= ConvertToDouble( data[mid] ) )
				{
					return DescendingRankSearch( data, lower, mid, val );
				}
				else
				{
					return DescendingRankSearch( data, mid, upper, val );
				}
			}
			catch ( FormatException ex )
			{
				throw new NMathFormatConvertException( "Rank", DOUBLE, ex );
			}
		}

		/// <summary>
		/// This is the ascending form of the converting search, with the same per-comparison
		/// parsing and wrapping.
		/// </summary>
		private static int
		AscendingRankSearch(
			IDFColumn data,
			int lower,
			int upper,
			double val
		)
		{
			try
			{
				if ( upper <= lower+1 )
				{
					if ( val <= ConvertToDouble( data[lower] ) )
					{
						return lower+1;
					}
					else if ( val > ConvertToDouble( data[upper] ) )
					{
						return upper+2;
					}
					else
					{
						return upper+1;
					}
				}
				int mid = (lower + upper) / 2;
				if ( val <= ConvertToDouble( data[mid] ) )
				{
					return AscendingRankSearch( data, lower, mid, val );
				}
				else
				{
					return AscendingRankSearch( data, mid, upper, val );
				}
			}
			catch ( FormatException ex )
			{
				throw new NMathFormatConvertException( "Rank", DOUBLE, ex );
			}
		}

		/// <summary>
		/// Returns the ranks of <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Returns the ranks (in sorted order) of the elements 
		/// in the vector <paramref name="data"/> using a hybrid
		/// shell sort and insertion sort.
		/// </remarks>
		public static int[]
		Ranks(
			DoubleVector data,
			SortingType order
		)
		{
			// The result rank i+1 is written to ranks[pos[i]], so ranks keeps the caller's element
			// order. pos tracks where each original element went during the sort.
			int[] ranks, pos;
			int newPos, n, storRank, temp;
			int i, j = 0;
			DoubleVector newData;
			double key = 0.0;

			// The sort swaps elements inside newData, so it works on a clone and leaves the
			// caller's vector untouched. The tie pass reads the original data through pos.
			newData = (DoubleVector)data.Clone();
			pos = new int[newData.Length];
			for (i = 0; i < pos.Length; i++)
			{
				pos[i] = i;
			}
			// A single element is ranked 1 directly. For length 1 the power-of-two step below
			// would be 1, since log(1) is 0.
			if ( data.Length == 1 )
			{
				return new int[1]{1};
			}

			// j starts at the smallest power of two that is at least the length. For length 5,
			// log2(5) is about 2.32, which rounds up to 3, so j is 8.
			j = (int)(Math.Pow( 2, 
				Math.Ceiling( Math.Log(newData.Length)/LOG_OF_TWO ) ));

			do
			{
				// n is reset to the same power of two on every outer pass. The inner loop then
				// walks n down toward j.
				n = (int)(Math.Pow( 2,
					Math.Ceiling( Math.Log(newData.Length)/LOG_OF_TWO ) ));

				storRank = 0;
				newPos = j;

				do
				{
					for (i = 0; i < newData.Length-newPos; i++)
					{
						// Only positions whose bit j (of i+1) equals storRank are compared. On the
						// first inner pass that bit must be 0. Later passes require the bit to
						// equal j.
						if ((i+1 & j) == storRank)
						{
							// Only a strict greater-than triggers a swap, so equal values are
							// never swapped with each other.
							if (newData[i] > newData[i+newPos])
							{
								// swap newData[i] and newData[i+newPos]
								key = newData[i];
								newData[i] = newData[i+newPos];
								newData[i+newPos] = key;
								// swap pos[i] and pos[i+newPos]
								temp = pos[i];
								pos[i] = pos[i+newPos];
								pos[i+newPos] = temp;
							}
						}
					}
					
					// change position
					if ( n != j )
					{
						// The comparison distance becomes n-j and n is halved. The inner loop ends
						// once n has come down to j.
						newPos = n-j;
						n /= 2;
						storRank = j;
					}
					else
					{
						break;
					}
				}
				while( true );
				// j halves each outer pass. The last pass runs with j equal to 1, and the loop
				// stops when j reaches 0.
				j /= 2;
			}
			while( j > 0 );

			if ( order == SortingType.Descending )
			{
				// Descending order is produced by reversing the ascending permutation, not by
				// sorting with the comparison flipped.
				Array.Reverse( pos );
			}

			ranks = new int[pos.Length];
			for (i = 0; i < pos.Length; i++)
			{
				// Ranks are 1-based. The element sorted first gets rank 1.
				ranks[pos[i]] = i + 1;
			}
			// to fix ties
			for (i = 0; i < pos.Length-1; i++)
			{
				// Equal values lie next to each other in pos, so every later member of a run takes
				// the rank of the run's first member. For data [2,1,2] in ascending order, pos is
				// [1,0,2] and ranks go from [2,1,3] to [2,1,2].
				key = data[pos[i]];
				for (j = i+1; j < pos.Length; j++)
				{
					if ( key == data[pos[j]] )
					{
						ranks[pos[j]] = ranks[pos[i]];
					}
					else
					{
						// The inner scan stops at the first unequal value. This works only because
						// the sort leaves ties next to each other.
						break;
					}
				}
			}

			return ranks;
		}

		/// <summary>
		/// Returns the ranks of <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Returns the ranks (in sorted order) of the elements 
		/// in the array <paramref name="data"/> using a hybrid
		/// shell sort and insertion sort.
		/// </remarks>
		public static int[]
		Ranks(
			double[] data,
			SortingType order
		)
		{
			int[] ranks, pos;
			int newPos, temp;
			int i, j = 0;
			// A copy is sorted so that the caller's array keeps its order. The tie pass below
			// compares against the original array through pos.
			double[] newData = new double[data.Length];
			Array.Copy( data, newData, data.Length );
			double key = 0.0;
			int n;
			int storRank;

			pos = new int[newData.Length];
			for (i = 0; i < pos.Length; i++)
			{
				pos[i] = i;
			}
			// For a single element this returns pos, which holds {0}. The vector and column
			// overloads return {1} instead.
			if ( data.Length == 1 )
			{
				return pos;
			}

			// The step starts at the smallest power of two that is at least the length.
			j = (int)(Math.Pow( 2, 
				Math.Ceiling( Math.Log(newData.Length)/LOG_OF_TWO ) ));

			do
			{
				n = (int)(Math.Pow( 2,
					Math.Ceiling( Math.Log(newData.Length)/LOG_OF_TWO ) ));

				storRank = 0;
				newPos = j;
				do
				{
					for (i = 0; i < newData.Length-newPos; i++)
					{
						if ((i+1 & j) == storRank)
						{
							if (newData[i] > newData[i+newPos])
							{
								// swap newData[i] and newData[i+newPos]
								key = newData[i];
								newData[i] = newData[i+newPos];
								newData[i+newPos] = key;
								// swap pos[i] and pos[i+newPos]
								temp = pos[i];
								pos[i] = pos[i+newPos];
								pos[i+newPos] = temp;
							}
						}
					}
					if ( n != j )
						// change position
					{
						newPos = n-j;
						n /= 2;
						storRank = j;
					}
					else
					{
						break;
					}
				}
				while( true );
				j /= 2;
			}
			while( j > 0 );

			// Descending order comes from reversing the ascending permutation.
			if ( order == SortingType.Descending )
			{
				Array.Reverse( pos );
			}

			ranks = new int[pos.Length];
			for (i = 0; i < pos.Length; i++)
			{
				ranks[pos[i]] = i + 1;
			}
			// to fix ties
			for (i = 0; i < pos.Length-1; i++)
			{
				key = data[pos[i]];
				for (j = i+1; j < pos.Length; j++)
				{
					if ( key == data[pos[j]] )
					{
						ranks[pos[j]] = ranks[pos[i]];
					}
					else
					{
						break;
					}
				}
			}

			return ranks;
		}

		/// <summary>
		/// Returns the ranks of <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Returns the ranks (in sorted order) of the elements 
		/// in the array <paramref name="data"/> using a hybrid
		/// shell sort and insertion sort.
		/// </remarks>
		public static int[]
		Ranks(
			int[] data,
			SortingType order
		)
		{
			// The int values are copied so the caller's array is not reordered.
			int[] ranks, pos, newData = new int[data.Length];
			int i, j = 0;
			Array.Copy( data, newData, data.Length );
			int key;
			int n;
			int storRank;
			int newPos;

			pos = new int[newData.Length];
			for (i = 0; i < pos.Length; i++)
			{
				pos[i] = i;
			}
			// For a single element this returns pos, which holds {0}.
			if ( data.Length == 1 )
			{
				return pos;
			}

			j = (int)(Math.Pow( 2, 
				Math.Ceiling( Math.Log(newData.Length)/LOG_OF_TWO ) ));

			do
			{
				n = (int)(Math.Pow( 2,
					Math.Ceiling( Math.Log(newData.Length)/LOG_OF_TWO ) ));

				storRank = 0;
				newPos = j;
				do
				{
					for (i = 0; i < newData.Length-newPos; i++)
					{
						if ((i+1 & j) == storRank)
						{
							if (newData[i] > newData[i+newPos])
							{
								// swap newData[i] and newData[i+newPos]
								key = newData[i];
								newData[i] = newData[i+newPos];
								newData[i+newPos] = key;
								// swap pos[i] and pos[i+newPos]
								key = pos[i];
								pos[i] = pos[i+newPos];
								pos[i+newPos] = key;
							}
						}
					}
					if ( n != j )
						// change position
					{
						newPos = n-j;
						n /= 2;
						storRank = j;
					}
					else
					{
						break;
					}
				}
				while( true );
				j /= 2;
			}
			while( j > 0 );

			if ( order == SortingType.Descending )
			{
				Array.Reverse( pos );
			}

			ranks = new int[pos.Length];
			for (i = 0; i < pos.Length; i++)
			{
				ranks[pos[i]] = i + 1;
			}
			// to fix ties
			for (i = 0; i < pos.Length-1; i++)
			{
				// Ties are compared as exact integers.
				key = data[pos[i]];
				for (j = i+1; j < pos.Length; j++)
				{
					if ( key == data[pos[j]] )
					{
						ranks[pos[j]] = ranks[pos[i]];
					}
					else
					{
						break;
					}
				}
			}

			return ranks;
		}

		/// <summary>
		/// Returns the ranks of <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Returns the ranks (in sorted order) of the elements 
		/// in the column <paramref name="data"/> using a hybrid
		/// shell sort and insertion sort.
		/// </remarks>
		public static int[]
		Ranks(
			IDFColumn data,
			SortingType order
		)
		{
			// Each column type gets its own copy of the sort, so values are compared in their
			// native type: double, int, string, or IComparable.
			int[] ranks = null;
			int[] pos;
			int key2, n, j = 0, i;
			double key1;

			if ( data is DFNumericColumn )
			{
				DFNumericColumn newData;

				// The column is cloned before sorting so the caller's column keeps its order.
				newData = (DFNumericColumn)data.Clone();

				pos = new int[newData.Count];
				for (i = 0; i < pos.Length; i++)
				{
					pos[i] = i;
				}
				// A single-element column is ranked 1 directly.
				if ( newData.Count == 1 )
				{
					return new int[1]{1};
				}

				j = (int)(Math.Pow( 2, 
					Math.Ceiling( Math.Log(newData.Count)/LOG_OF_TWO ) ));

				do
				{
					n = (int)(Math.Pow( 2,
						Math.Ceiling( Math.Log(newData.Count)/LOG_OF_TWO ) ));

					int storRank = 0; 
					int newPos = j;

					do
					{
						for (i = 0; i < newData.Count-newPos; i++)
						{
							if ((i+1 & j) == storRank)
							{
								if (newData[i] > newData[i+newPos])
								{
									// swap newData[i] and newData[i+newPos]
									key1 = (double)newData[i];
									newData[i] = newData[i+newPos];
									newData[i+newPos] = key1;
									// swap pos[i] and pos[i+newPos]
									key2 = pos[i];
									pos[i] = pos[i+newPos];
									pos[i+newPos] = key2;
								}
							}
						}
						if ( n != j )
						{
							// change position
							newPos = n-j;
							n /= 2;
							storRank = j;
						}
						else
						{
							break;
						}
					}
					while( true );
					j /= 2;
				}
				while( j > 0 );

				if ( order == SortingType.Descending )
				{
					Array.Reverse( pos );
				}

				ranks = new int[pos.Length];
				for (i = 0; i < pos.Length; i++)
				{
					ranks[pos[i]] = i + 1;
				}
				// to fix ties
				for (i = 0; i < pos.Length-1; i++)
				{
					// Ties are detected on the original column through pos, not on the sorted
					// clone.
					key1 = (double)data[pos[i]];
					for (j = i+1; j < pos.Length; j++)
					{
						if ( key1 == (double)data[pos[j]] )
						{
							ranks[pos[j]] = ranks[pos[i]];
						}
						else
						{
							break;
						}
					}
				}
			}
			else if ( data is DFIntColumn )
			{
				DFIntColumn newData;

				// The integer column is cloned and sorted in its native int type.
				newData = (DFIntColumn)data.Clone();

				pos = new int[newData.Count];
				for (i = 0; i < pos.Length; i++)
				{
					pos[i] = i;
				}
				if ( newData.Count == 1 )
				{
					return new int[1]{1};
				}

				j = (int)(Math.Pow( 2, 
					Math.Ceiling( Math.Log(newData.Count)/LOG_OF_TWO ) ));
	
				do
				{
					n = (int)(Math.Pow( 2,
						Math.Ceiling( Math.Log(newData.Count)/LOG_OF_TWO ) ));

					int storRank = 0;
					int newPos = j;

					do
					{
						for (i = 0; i < newData.Count-newPos; i++)
						{
							if ((i+1 & j) == storRank)
							{
								if (newData[i] > newData[i+newPos])
								{
									// swap newData[i] and newData[i+newPos]
									key2 = (int)newData[i];
									newData[i] = newData[i+newPos];
									newData[i+newPos] = key2;
									// swap pos[i] and pos[i+newPos]
									key2 = pos[i];
									pos[i] = pos[i+newPos];
									pos[i+newPos] = key2;
								}
							}
						}
						if ( n != j )
							// change position
						{
							newPos = n-j;
							n /= 2;
							storRank = j;
						}
						else
						{
							break;
						}
					}
					while( true );
					j /= 2;
				}
				while( j > 0 );

				if ( order == SortingType.Descending )
				{
					Array.Reverse( pos );
				}

				ranks = new int[pos.Length];
				for (i = 0; i < pos.Length; i++)
				{
					ranks[pos[i]] = i + 1;
				}
				// to fix ties
				for (i = 0; i < pos.Length-1; i++)
				{
					// Tie comparison on the integer branch uses exact int equality.
					key2 = (int)data[pos[i]];
					for (j = i+1; j < pos.Length; j++)
					{
						if ( key2 == (int)data[pos[j]] )
						{
							ranks[pos[j]] = ranks[pos[i]];
						}
						else
						{
							break;
						}
					}
				}
			}
			else if ( data is DFStringColumn )
			{
				DFStringColumn newData;
				string key6;
				
				// Strings are ordered with CompareTo, so the ranking follows string.CompareTo, not
				// numeric value.
				newData = (DFStringColumn)data.Clone();

				pos = new int[newData.Count];
				for (i = 0; i < pos.Length; i++)
				{
					pos[i] = i;
				}
				if ( newData.Count == 1 )
				{
					return new int[1]{1};
				}

				j = (int)(Math.Pow( 2, 
					Math.Ceiling( Math.Log(newData.Count)/LOG_OF_TWO ) ));
	
				do
				{
					n = (int)(Math.Pow( 2,
						Math.Ceiling( Math.Log(newData.Count)/LOG_OF_TWO ) ));

					int storRank = 0; 
					int newPos = j;

					do
					{
						for (i = 0; i < newData.Count-newPos; i++)
						{
							if ((i+1 & j) == storRank)
							{
								if (newData[i].CompareTo( 
									newData[i+newPos] ) > 0)
								{
									// swap newData[i] and newData[i+newPos]
									key6 = newData[i];
									newData[i] = newData[i+newPos];
									newData[i+newPos] = key6;
									// swap pos[i] and pos[i+newPos]
									key2 = pos[i];
									pos[i] = pos[i+newPos];
									pos[i+newPos] = key2;
								}
							}
						}
						if ( n != j )
							// change position
						{
							newPos = n-j;
							n /= 2;
							storRank = j;
						}
						else
						{
							break;
						}
					}
					while( true );
					j /= 2;
				}
				while( j > 0 );
				
				if ( order == SortingType.Descending )
				{
					Array.Reverse( pos );
				}

				ranks = new int[pos.Length];
				for (i = 0; i < pos.Length; i++)
				{
					ranks[pos[i]] = i + 1;
				}
				// to fix ties
				for (i = 0; i < pos.Length-1; i++)
				{
					key6 = (string)data[pos[i]];
					for (j = i+1; j < pos.Length; j++)
					{
						// String ties use string equality, which compares values.
						if ( key6 == (string)data[pos[j]] )
						{
							ranks[pos[j]] = ranks[pos[i]];
						}
						else
						{
							break;
						}
					}
				}
			}
			else
			{
				// Any other column must hold IComparable elements. A failed cast is reported as
				// NMathException before any sorting starts.
				IComparable[] newData;

				j = 0;

				try
				{
					newData = new IComparable[data.Count];

					for (i = 0; i < data.Count; i++)
					{
						newData[i] = (IComparable)data[i];
					}
				}
				catch ( InvalidCastException )
				{
					throw new NMathException(
						"Method requires sorting which can only be " +
						"performed on objects implementing " +
						"IComparable."
						);
				}

				pos = new int[newData.Length];
				for (i = 0; i < pos.Length; i++)
				{
					pos[i] = i;
				}
				// A single element is ranked 1 directly, after the cast check has already run.
				if ( data.Count == 1 )
				{
					return new int[1]{1};
				}

				j = (int)(Math.Pow( 2, 
					Math.Ceiling( Math.Log(newData.Length)/LOG_OF_TWO ) ));

				// A FormatException raised while comparing elements is rewrapped as
				// NMathFormatConvertException under the name "Ranks".
				try
				{	
					do
					{
						n = (int)(Math.Pow( 2,
							Math.Ceiling( Math.Log(newData.Length)/LOG_OF_TWO ) ));

						int storRank = 0;
						int newPos = j;

						do
						{
							for (i = 0; i < newData.Length-newPos; i++)
							{
								if ((i+1 & j) == storRank)
								{
									if (newData[i].CompareTo( newData[i+newPos] ) > 0)
									{
										IComparable key7;

										// swap newData[i] and newData[i+newPos]
										key7 = newData[i];
										newData[i] = newData[i+newPos];
										newData[i+newPos] = key7;
										// swap pos[i] and pos[i+newPos]
										key2 = pos[i];
										pos[i] = pos[i+newPos];
										pos[i+newPos] = key2;
									}
								}
							}
							if ( n != j )
								// change position
							{
								newPos = n-j;
								n /= 2;
								storRank = j;
							}
							else
							{
								break;
							}
						}
						while( true );
						j /= 2;
					}
					while( j > 0 );

					if ( order == SortingType.Descending )
					{
						Array.Reverse( pos );
					}

					ranks = new int[pos.Length];
					for (i = 0; i < pos.Length; i++)
					{
						ranks[pos[i]] = i + 1;
					}
					// to fix ties
					for (i = 0; i < pos.Length-1; i++)
					{
						IComparable key7;

						key7 = (IComparable)data[pos[i]];
						for (j = i+1; j < pos.Length; j++)
						{
							if ( key7.CompareTo( data[pos[j]] ) == 0 )
							{
								ranks[pos[j]] = ranks[pos[i]];
							}
							else
							{
								break;
							}
						}
					}
				}
				catch( FormatException ex )
				{
					throw new NMathFormatConvertException( "Ranks", DOUBLE, ex );
				}
			}

			return ranks;
		}

		/// <summary>
		/// Returns the ordered rankings of <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Returns the ordered rankings of <paramref name="data"/> using
		/// <see cref="StatsSettings.Sorting">StatsSettings.Sorting</see> 
		/// was set to <see cref="SortingType.Descending">
		/// SortingType.Descending</see> by default unless changed by the user.</remarks>
		public static int[]
		Ranks(
			DoubleVector data
		)
		{
			// The direction comes from StatsSettings.Sorting, so the result depends on that shared
			// setting at call time.
			return Ranks( 
				data, StatsSettings.Sorting );
		}

		/// <summary>
		/// Returns the ordered rankings of <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Returns the ordered rankings of <paramref name="data"/> using
		/// <see cref="StatsSettings.Sorting">StatsSettings.Sorting</see> 
		/// was set to <see cref="SortingType.Descending">
		/// SortingType.Descending</see> by default unless changed by the user.</remarks>
		public static int[]
		Ranks(
			double[] data
		)
		{
			return Ranks( 
				data, StatsSettings.Sorting );
		}

		/// <summary>
		/// Returns the ordered rankings of <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Returns the ordered rankings of <paramref name="data"/> using
		/// <see cref="StatsSettings.Sorting">StatsSettings.Sorting</see> 
		/// was set to <see cref="SortingType.Descending">
		/// SortingType.Descending</see> by default unless changed by the user.</remarks>
		public static int[]
		Ranks(
			int[] data
		)
		{
			return Ranks( 
				data, StatsSettings.Sorting );
		}

		/// <summary>
		/// Returns the ordered rankings of <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Returns the ordered rankings of <paramref name="data"/> using
		/// the default shell sort and insertion sort, unless specified 
		/// otherwise by the ranks using the sort property <see 
		/// cref="StatsSettings.Sorting">StatsSettings.Sorting</see>
		/// which was set to <see cref="SortingType.Descending">
		/// SortingType.Descending</see> by default unless changed by the user.
		/// </remarks>
		public static int[]
		Ranks(
			IDFColumn data
		)
		{
			return Ranks( 
				data, StatsSettings.Sorting );
		}

		#endregion

		#region RMS

		/// <summary>
		/// Returns the Root-Mean-Square of a vector (column vector).
		/// </summary>
		public static double RMS( DoubleVector data )
		{
			// mean accumulates the sum of squares and is divided by the length only at the end.
			// For [3,4] that gives (9+16)/2 = 12.5, and the square root is about 3.536. An empty
			// vector gives 0/0, which is NaN.
			double mean = 0.0;
			
			for ( int i = 0; i < data.Length; i++ )
			{
				mean += data[i] * data[i];
			}

			return Math.Sqrt( mean / data.Length );
		}

		/// <summary>
		/// Returns the Root-Mean-Square of an array.
		/// </summary>
		public static double RMS( double[] data )
		{
			double mean = 0.0;
			
			for ( int i = 0; i < data.Length; i++ )
			{
				mean += data[i] * data[i];
			}

			return Math.Sqrt( mean / data.Length );
		}

		/// <summary>
		/// Returns the Root-Mean-Square of an array.
		/// </summary>
		public static double RMS( int[] data )
		{
			double mean = 0.0;
			
			for ( int i = 0; i < data.Length; i++ )
			{
				// Each int is widened to double before it is squared, so a large value does not
				// overflow int arithmetic.
				mean += (double)data[i] * (double)data[i];
			}

			return Math.Sqrt( mean / data.Length );
		}

		/// <summary>
		/// Returns the Root-Mean-Square of a column.
		/// </summary>
		public static double RMS( IDFColumn data )
		{
			double mean = 0.0;

			if ( data is DFNumericColumn )
			{
				DFNumericColumn tmp = (DFNumericColumn)data;
				for ( int i = 0; i < tmp.Count; i++ )
				{
					mean += tmp[i] * tmp[i];
				}
			}
			else if ( data is DFIntColumn )
			{
				DFIntColumn tmp = (DFIntColumn)data;
				for ( int i = 0; i < tmp.Count; i++ )
				{
					// Each int is widened to double before it is squared, so the product cannot
					// overflow int.
					mean += (double)tmp[i] * (double)tmp[i];
				}
			}
			else
			{
				try
				{
					// Other column types are parsed element by element. A parse failure is
					// rethrown tagged "RMS".
					for ( int i = 0; i < data.Count; i++ )
					{
						double s = ConvertToDouble(data[i]);
						mean += s * s;
					}
				}
				catch ( FormatException ex )
				{
					throw new NMathFormatConvertException( "RMS", DOUBLE, ex );
				}
			}

			// The divisor is the column's Count for every branch. An empty column yields NaN.
			return Math.Sqrt( mean / data.Count );
		}

		#endregion

		#region Skewness

		/// <summary>
		/// Returns the asymmetry coefficient of <paramref name="data"/> using
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see> which is set
		/// to <see cref="StatsSettings.Bias">BiasType.Unbiased</see> by default,
		/// unless changed by the user.
		/// </summary>
		/// <remarks>
		/// Returns the asymmetry coefficient of <paramref name="data"/>, also known
		/// as the skewness. A positive skewness corresponds to a distribution with
		/// a high-end tail. A negative skewness corresponds a distribution with a
		/// low-end tail. If sample size is small, the sample estimate of the 
		/// population skewness has a negative-bias, and most of the finite sample
		/// distribution of the estimator under-estimates the absolute value of the 
		/// population skewness. HOWEVER, unless the underlying distribution is known
		/// to be symmetric (in which case the skewness is zero) the sample estimate 
		/// of the skewness is usually biased low (in the above sense). References 
		/// note that the usual definition was retained because its bias may be no
		/// worse than other, modified definitions, plus it has the advantage that it
		/// may be the universal standard. 
		/// <para>
		/// The results may be biased or unbiased, according to the value of 
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see>. Biased results reflect only
		/// the sample. Unbiased results reflect the statistic for the greater
		/// random process from which the sample is assumed to have been drawn.
		/// Unbiased estimators may be less accurate, because they don't take into
		/// account the differences between a population and the sample taken from
		/// that population.
		/// </para>
		/// </remarks>
		public static double Skewness( DoubleVector data )
		{
			// The bias comes from StatsSettings.Bias, a shared setting read at call time.
			return Skewness( 
				data, StatsSettings.Bias );
		}

		/// <summary>
		/// Returns the asymmetry coefficient of <paramref name="data"/> using
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see> which is set
		/// to <see cref="StatsSettings.Bias">BiasType.Unbiased</see> by default,
		/// unless changed by the user.
		/// </summary>
		/// <remarks>
		/// Returns the asymmetry coefficient of <paramref name="data"/>, also known
		/// as the skewness. A positive skewness corresponds to a distribution with
		/// a high-end tail. A negative skewness corresponds a distribution with a
		/// low-end tail. If sample size is small, the sample estimate of the 
		/// population skewness has a negative-bias, and most of the finite sample
		/// distribution of the estimator under-estimates the absolute value of the 
		/// population skewness. HOWEVER, unless the underlying distribution is known
		/// to be symmetric (in which case the skewness is zero) the sample estimate 
		/// of the skewness is usually biased low (in the above sense). References 
		/// note that the usual definition was retained because its bias may be no
		/// worse than other, modified definitions, plus it has the advantage that it
		/// may be the universal standard. 
		/// <para>
		/// The results may be biased or unbiased, according to the value of 
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see>. Biased results reflect only
		/// the sample. Unbiased results reflect the statistic for the greater
		/// random process from which the sample is assumed to have been drawn.
		/// Unbiased estimators may be less accurate, because they don't take into
		/// account the differences between a population and the sample taken from
		/// that population.
		/// </para>
		/// </remarks>
		public static double Skewness( double[] data )
		{
			return Skewness( data, StatsSettings.Bias );
		}

		/// <summary>
		/// Returns the asymmetry coefficient of <paramref name="data"/> using
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see> which is set
		/// to <see cref="StatsSettings.Bias">BiasType.Unbiased</see> by default,
		/// unless changed by the user.
		/// </summary>
		/// <remarks>
		/// Returns the asymmetry coefficient of <paramref name="data"/>, also known
		/// as the skewness. A positive skewness corresponds to a distribution with
		/// a high-end tail. A negative skewness corresponds a distribution with a
		/// low-end tail. If sample size is small, the sample estimate of the 
		/// population skewness has a negative-bias, and most of the finite sample
		/// distribution of the estimator under-estimates the absolute value of the 
		/// population skewness. HOWEVER, unless the underlying distribution is known
		/// to be symmetric (in which case the skewness is zero) the sample estimate 
		/// of the skewness is usually biased low (in the above sense). References 
		/// note that the usual definition was retained because its bias may be no
		/// worse than other, modified definitions, plus it has the advantage that it
		/// may be the universal standard. 
		/// <para>
		/// The results may be biased or unbiased, according to the value of 
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see>. Biased results reflect only
		/// the sample. Unbiased results reflect the statistic for the greater
		/// random process from which the sample is assumed to have been drawn.
		/// Unbiased estimators may be less accurate, because they don't take into
		/// account the differences between a population and the sample taken from
		/// that population.
		/// </para>
		/// </remarks>
		public static double Skewness( int[] data )
		{
			return Skewness( data, StatsSettings.Bias );
		}

		/// <summary>
		/// Returns the asymmetry coefficient of <paramref name="data"/> using
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see> which is set
		/// to <see cref="StatsSettings.Bias">BiasType.Unbiased</see> by default,
		/// unless changed by the user.
		/// </summary>
		/// <remarks>
		/// Returns the asymmetry coefficient of <paramref name="data"/>, also known
		/// as the skewness. A positive skewness corresponds to a distribution with
		/// a high-end tail. A negative skewness corresponds a distribution with a
		/// low-end tail. If sample size is small, the sample estimate of the 
		/// population skewness has a negative-bias, and most of the finite sample
		/// distribution of the estimator under-estimates the absolute value of the 
		/// population skewness. HOWEVER, unless the underlying distribution is known
		/// to be symmetric (in which case the skewness is zero) the sample estimate 
		/// of the skewness is usually biased low (in the above sense). References 
		/// note that the usual definition was retained because its bias may be no
		/// worse than other, modified definitions, plus it has the advantage that it
		/// may be the universal standard. 
		/// <para>
		/// The results may be biased or unbiased, according to the value of 
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see>. Biased results reflect only
		/// the sample. Unbiased results reflect the statistic for the greater
		/// random process from which the sample is assumed to have been drawn.
		/// Unbiased estimators may be less accurate, because they don't take into
		/// account the differences between a population and the sample taken from
		/// that population.
		/// </para>
		/// </remarks>
		public static double Skewness( IDFColumn data )
		{
			return Skewness( 
				data, StatsSettings.Bias );
		}

		/// <summary>
		/// Returns the asymmetry coefficient of <paramref name="data"/> ignoring <see cref="DoubleFloat.NaN"/> elements 
		/// and using <see cref="StatsSettings.Bias">StatsSettings.Bias</see> which is set
		/// to <see cref="StatsSettings.Bias">BiasType.Unbiased</see> by default,
		/// unless changed by the user.
		/// </summary>
		/// <remarks>
		/// Returns the asymmetry coefficient of <paramref name="data"/>, ignoring values of NaN, and using
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see> to control whether the asymmetry coefficient
		/// is computed with a bias. Also known
		/// as the skewness. A positive skewness corresponds to a distribution with
		/// a high-end tail. A negative skewness corresponds a distribution with a
		/// low-end tail. If sample size is small, the sample estimate of the 
		/// population skewness has a negative-bias, and most of the finite sample
		/// distribution of the estimator under-estimates the absolute value of the 
		/// population skewness. HOWEVER, unless the underlying distribution is known
		/// to be symmetric (in which case the skewness is zero) the sample estimate 
		/// of the skewness is usually biased low (in the above sense). References 
		/// note that the usual definition was retained because its bias may be no
		/// worse than other, modified definitions, plus it has the advantage that it
		/// may be the universal standard. 
		/// <para>
		/// The results may be biased or unbiased, according to the value of <see cref="StatsSettings.Bias">StatsSettings.Bias</see>. Biased results reflect only
		/// the sample. Unbiased results reflect the statistic for the greater
		/// random process from which the sample is assumed to have been drawn.
		/// Unbiased estimators may be less accurate, because they don't take into
		/// account the differences between a population and the sample taken from
		/// that population.
		/// </para>
		/// </remarks>
		public static double NaNSkewness( DoubleVector data )
		{
			return NaNSkewness(data, StatsSettings.Bias);
		}

		/// <summary>
		/// Returns the asymmetry coefficient of <paramref name="data"/> ignoring <see cref="DoubleFloat.NaN"/> elements 
		/// and using <see cref="StatsSettings.Bias">StatsSettings.Bias</see> which is set
		/// to <see cref="StatsSettings.Bias">BiasType.Unbiased</see> by default,
		/// unless changed by the user.
		/// </summary>
		/// <remarks>
		/// Returns the asymmetry coefficient of <paramref name="data"/>, ignoring values of NaN, and using
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see> to control whether the asymmetry coefficient
		/// is computed with a bias. Also known
		/// as the skewness. A positive skewness corresponds to a distribution with
		/// a high-end tail. A negative skewness corresponds a distribution with a
		/// low-end tail. If sample size is small, the sample estimate of the 
		/// population skewness has a negative-bias, and most of the finite sample
		/// distribution of the estimator under-estimates the absolute value of the 
		/// population skewness. HOWEVER, unless the underlying distribution is known
		/// to be symmetric (in which case the skewness is zero) the sample estimate 
		/// of the skewness is usually biased low (in the above sense). References 
		/// note that the usual definition was retained because its bias may be no
		/// worse than other, modified definitions, plus it has the advantage that it
		/// may be the universal standard. 
		/// <para>
		/// The results may be biased or unbiased, according to the value of <see cref="StatsSettings.Bias">StatsSettings.Bias</see>. Biased results reflect only
		/// the sample. Unbiased results reflect the statistic for the greater
		/// random process from which the sample is assumed to have been drawn.
		/// Unbiased estimators may be less accurate, because they don't take into
		/// account the differences between a population and the sample taken from
		/// that population.
		/// </para>
		/// </remarks>
		public static double NaNSkewness( double[] data )
		{
			return NaNSkewness( data, StatsSettings.Bias );
		}

		/// <summary>
		/// Returns the asymmetry coefficient of <paramref name="data"/> ignoring <see cref="DoubleFloat.NaN"/> elements 
		/// and using <see cref="StatsSettings.Bias">StatsSettings.Bias</see> which is set
		/// to <see cref="StatsSettings.Bias">BiasType.Unbiased</see> by default,
		/// unless changed by the user.
		/// </summary>
		/// <remarks>
		/// Returns the asymmetry coefficient of <paramref name="data"/>, ignoring values of NaN, and using
		/// <see cref="StatsSettings.Bias">StatsSettings.Bias</see> to control whether the asymmetry coefficient
		/// is computed with a bias. Also known
		/// as the skewness. A positive skewness corresponds to a distribution with
		/// a high-end tail. A negative skewness corresponds a distribution with a
		/// low-end tail. If sample size is small, the sample estimate of the 
		/// population skewness has a negative-bias, and most of the finite sample
		/// distribution of the estimator under-estimates the absolute value of the 
		/// population skewness. HOWEVER, unless the underlying distribution is known
		/// to be symmetric (in which case the skewness is zero) the sample estimate 
		/// of the skewness is usually biased low (in the above sense). References 
		/// note that the usual definition was retained because its bias may be no
		/// worse than other, modified definitions, plus it has the advantage that it
		/// may be the universal standard. 
		/// <para>
		/// The results may be biased or unbiased, according to the value of <see cref="StatsSettings.Bias">StatsSettings.Bias</see>. Biased results reflect only
		/// the sample. Unbiased results reflect the statistic for the greater
		/// random process from which the sample is assumed to have been drawn.
		/// Unbiased estimators may be less accurate, because they don't take into
		/// account the differences between a population and the sample taken from
		/// that population.
		/// </para>
		/// </remarks>
		public static double NaNSkewness( IDFColumn data )
		{
			return NaNSkewness( 
				data, StatsSettings.Bias );
		}

		/// <summary>
		/// Returns the asymmetry coefficient of the vector <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Computes the skewness of <paramref name="data"/> using
		/// the computational algorithm outlined in <see cref="Skewness(DoubleVector)"/>.
		/// Results may be biased or unbiased depending on the value of
		/// <paramref name="type"/>.
		/// </remarks>
		public static double Skewness( DoubleVector data, BiasType type )
		{
			// At least three elements are required. The unbiased factor divides by (n-2), and the
			// unbiased variance divides by (n-1).
			if ( data.Length < 3 )
			{
				throw new InvalidArgumentException(
					"Skewness requires at least three elements." );
			}
			
			double mean = 0.0;

			for ( int i = 0; i < data.Length; i++ )
			{
				mean += data[i];
			}
			// The mean is taken first. Both accumulations below are centered on it, so a second
			// pass over the data is needed.
			mean /= data.Length;
			double sum1 = 0.0;
			double sum2 = 0.0;
			double diff;

			for ( int i = 0; i < data.Length; i++ )
			{
				diff = data[i] - mean;
				// sum1 is the sum of squared deviations and sum2 the sum of cubed deviations.
				sum1 += diff * diff;
				sum2 += Math.Pow( diff, 3 );
			}
			double var;

			// Biased mode divides the squared deviations by n. Unbiased mode divides by n-1.
			if ( type == BiasType.Biased ) 
			{
				var = sum1 / data.Length;
			}
			else
			{
				var = sum1 / ( data.Length - 1 );
			}

			// If all values are equal, both sum2 and var are 0, so m3 is 0/0, which is NaN.
			double m3 = sum2 / Math.Pow( Math.Sqrt( var ), 3 );
			double n = data.Length;
			
			// For data [0,0,3]: mean 1, sum1 6, sum2 6. Biased gives var 2 and m3 about 2.121, and
			// 2.121/3 is about 0.707. Unbiased gives var 3 and m3 about 1.155, times 3/(2*1),
			// which is about 1.732.
			if ( type == BiasType.Unbiased ) 
			{
				return n /((n-1)*(n-2))*m3;
			}
			else
			{
				return m3/n;
			}
		}

		/// <summary>
		/// Returns the asymmetry coefficient of the array <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Computes the skewness of <paramref name="data"/> using
		/// the computational algorithm outlined in <see cref="Skewness(DoubleVector)"/>.
		/// Results may be biased or unbiased depending on the value of
		/// <paramref name="type"/>.
		/// </remarks>
		public static double Skewness( double[] data, BiasType type )
		{
			// At least three elements are required. The unbiased formula divides by (n-1) and
			// (n-2).
			if ( data.Length < 3 )
			{
				throw new InvalidArgumentException(
					"Skewness requires at least three elements." );
			}
			double mean = 0.0;

			for ( int i = 0; i < data.Length; i++ )
			{
				// Each int is added to a double accumulator, so the sum does not overflow int.
				mean += data[i];
			}
			mean /= data.Length;
			double sum1 = 0.0;
			double sum2 = 0.0;
			double diff;

			for ( int i = 0; i < data.Length; i++ )
			{
				diff = data[i] - mean;
				sum1 += diff * diff;
				sum2 += Math.Pow( diff, 3 );
			}
			double var;

			if ( type == BiasType.Biased ) 
			{
				var = sum1 / data.Length;
			}
			else
			{
				var = sum1 / ( data.Length - 1 );
			}

			double m3 = sum2 / Math.Pow( Math.Sqrt( var ), 3 );
			double n = data.Length;
			
			if ( type == BiasType.Unbiased ) 
			{
				return n /((n-1)*(n-2))*m3;
			}
			else
			{
				return m3/n;
			}
		}

		/// <summary>
		/// Returns the asymmetry coefficient of the array <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Computes the skewness of <paramref name="data"/> using
		/// the computational algorithm outlined in <see cref="Skewness(DoubleVector)"/>.
		/// Results may be biased or unbiased depending on the value of
		/// <paramref name="type"/>.
		/// </remarks>
		public static double Skewness( int[] data, BiasType type )
		{
			// At least three elements are required for the same divisors.
			if ( data.Length < 3 )
			{
				throw new InvalidArgumentException(
					"Skewness requires at least three elements." );
			}
			double mean = 0.0;

			for ( int i = 0; i < data.Length; i++ )
			{
				mean += data[i];
			}
			mean /= data.Length;
			double sum1 = 0.0;
			double sum2 = 0.0;
			double diff;

			for ( int i = 0; i < data.Length; i++ )
			{
				// The subtraction happens in double because mean is double.
				diff = data[i] - mean;
				sum1 += diff * diff;
				sum2 += Math.Pow( diff, 3 );
			}
			double var;

			if ( type == BiasType.Biased ) 
			{
				var = sum1 / data.Length;
			}
			else
			{
				var = sum1 / ( data.Length - 1 );
			}

			double m3 = sum2 / Math.Pow( Math.Sqrt( var ), 3 );
			double n = data.Length;
			
			if ( type == BiasType.Unbiased ) 
			{
				return n /((n-1)*(n-2))*m3;
			}
			else
			{
				return m3/n;
			}
		}

		/// <summary>
		/// Returns the asymmetry coefficient of the <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Computes the skewness of <paramref name="data"/> using
		/// the computational algorithm outlined in <see cref="Skewness(DoubleVector)"/>.
		/// Results may be biased or unbiased depending on the value of
		/// <paramref name="type"/>.
		/// </remarks>
		public static double Skewness(IDFColumn data, BiasType type )
		{
			// Count is checked before any element is converted, so a short column fails before any
			// parsing.
			if ( data.Count < 3 )
			{
				throw new InvalidArgumentException(
					"Skewness requires at least three elements." );
			}
			double mean = 0.0;
			double sum1 = 0.0;
			double sum2 = 0.0;

			if ( data is DFNumericColumn )
			{
				DFNumericColumn tmp = (DFNumericColumn)data;
				for ( int i = 0; i < tmp.Count; i++ )
				{
					mean += tmp[i];
				}
				mean /= tmp.Count;
				double diff;

				for ( int i = 0; i < tmp.Count; i++ )
				{
					diff = tmp[i] - mean;
					sum1 += diff * diff;
					sum2 += Math.Pow( diff, 3 );
				}
			}
			else if ( data is DFIntColumn )
			{
				DFIntColumn tmp = (DFIntColumn)data;
				for ( int i = 0; i < tmp.Count; i++ )
				{
					mean += tmp[i];
				}
				mean /= tmp.Count;
				double diff;

				for ( int i = 0; i < tmp.Count; i++ )
				{
					diff = tmp[i] - mean;
					sum1 += diff * diff;
					sum2 += Math.Pow( diff, 3 );
				}
			}
			else
			{
				try
				{
					for ( int i = 0; i < data.Count; i++ )
					{
						// Each element is parsed twice, once for the mean and once for the
						// deviations.
						mean += ConvertToDouble(data[i]);
					}
					mean /= data.Count;
					double diff;

					for ( int i = 0; i < data.Count; i++ )
					{
						diff = ConvertToDouble(data[i]) - mean;
						sum1 += diff * diff;
						sum2 += Math.Pow( diff, 3 );
					}
				}
				catch ( FormatException ex )
				{
					throw new NMathFormatConvertException( "Skewness", DOUBLE, ex );
				}
			}

			double var;

			if ( type == BiasType.Biased ) 
			{
				var = sum1 / data.Count;
			}
			else
			{
				var = sum1 / ( data.Count - 1 );
			}

			double m3 = sum2 / Math.Pow( Math.Sqrt( var ), 3 );
			double n = data.Count;
			
			if ( type == BiasType.Unbiased ) 
			{
				return n /((n-1)*(n-2))*m3;
			}
			else
			{
				return m3/n;
			}
		}

		/// <summary>
		/// Returns the asymmetry coefficient of the vector <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Computes the skewness of <paramref name="data"/> ignoring values of <see cref="DoubleFloat.NaN"/>, using
		/// the computational algorithm outlined in <see cref="Skewness(DoubleVector)"/>.
		/// Results may be biased or unbiased depending on the value of
		/// <paramref name="type"/>.
		/// </remarks>
		public static double NaNSkewness( DoubleVector data, BiasType type )
		{
			// The positions of non-NaN elements are collected first. Every later count and divisor
			// uses this number, not the full length.
			ArrayList indices = new ArrayList();
			for ( int i = 0; i < data.Length; i++ )
			{
				if ( ! Double.IsNaN( data[i] ) )
				{
					indices.Add( i );
				}
			}


			// The three-element minimum applies to non-NaN values only. A long vector that is
			// mostly NaN can still be rejected.
			if ( indices.Count < 3 )
			{
				throw new InvalidArgumentException(
					"NaNSkewness requires at least three non-NaN elements." );
			}
			
			double mean = 0.0;

			for ( int i = 0; i < indices.Count; i++ )
			{
				mean += data[(int)indices[i]];
			}
			mean /= indices.Count;
			double sum1 = 0.0;
			double sum2 = 0.0;
			double diff;

			for ( int i = 0; i < indices.Count; i++ )
			{
				diff = data[(int)indices[i]] - mean;
				sum1 += diff * diff;
				sum2 += Math.Pow( diff, 3 );
			}
			double var;

			if ( type == BiasType.Biased ) 
			{
				// The divisors use the non-NaN count. For 5 elements with 1 NaN, biased mode
				// divides by 4 and unbiased mode by 3.
				var = sum1 / indices.Count;
			}
			else
			{
				var = sum1 / ( indices.Count - 1 );
			}

			double m3 = sum2 / Math.Pow( Math.Sqrt( var ), 3 );
			double n = indices.Count;
			
			if ( type == BiasType.Unbiased ) 
			{
				return n /((n-1)*(n-2))*m3;
			}
			else
			{
				return m3/n;
			}
		}

		/// <summary>
		/// Returns the asymmetry coefficient of the array <paramref name="data"/>.
		/// </summary>
		/// <remarks>
		/// Computes the skewness of <paramref name="data"/> ignoring values of <see cref="DoubleFloat.NaN"/>, 
		/// using the computational algorithm outlined in <see cref="Skewness(DoubleVector)"/>.
		/// Results may be biased or unbiased depending on the value of
		/// <paramref name="type"/>.
		/// </remarks>
		public static double NaNSkewness( double[] data, BiasType type )
		{
			// Non-NaN positions are collected here. n below is the number of those positions.
			ArrayList indices = new ArrayList();
			for ( int i = 0; i < data.Length; i++ )
			{
				if ( ! Double.IsNaN( data[i] ) )
				{
					indices.Add( i );
				}
			}


			// The check requires at least three non-NaN entries.
			if ( indices.Count < 3 )
			{
				throw new InvalidArgumentException(
					"NaNSkewness requires at least three non-NaN elements." );
			}

			double mean = 0.0;

			for ( int i = 0; i < indices.Count; i++ )
			{
				mean += data[(int)indices[i]];
			}
			mean /= indices.Count;
			double sum1 = 0.0;
			double sum2 = 0.0;
			double diff;

			for ( int i = 0; i < indices.Count; i++ )
			{
				diff = data[(int)indices[i]] - mean;
				sum1 += diff * diff;
				sum2 += Math.Pow( diff, 3 );
			}
			double var;

			if ( type == BiasType.Biased ) 
			{
				var = sum1 / indices.Count;
			}
			else
			{
				var = sum1 / ( indices.Count - 1 );
			}

			double m3 = sum2 / Math.Pow( Math.Sqrt( var ), 3 );
			double n = indices.Count;
			
			if ( type == BiasType.Unbiased ) 
			{
				return n /((n-1)*(n-2))*m3;
			}
			else
			{
				return m3/n;
			}
		}


		#endregion

	} // end class StatsFunctions
} // end namespace CenterSpace.NMath.Stats
