#region using statements

using System;
using System.Data;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
#endregion

namespace CenterSpace.NMath.Stats
{
	/// <summary>
	/// A class for managing the input data for <see cref="NonNegativeMatrixFactorization"/>
	/// </summary>
	/// <remarks>
	/// <para>
	/// Currently, <see cref="NonNegativeMatrixFactorization"/> can only accept
	/// a data matrix containing all observations. <see cref="NNMFData"/>
	/// stores the data in a row is the observation. The <see cref="NNMFData"/>, via
	/// its indexers, provides slices into the data by row or column. The typical
	/// way to use <see cref="NNMFData"/> with <see cref="NonNegativeMatrixFactorization"/>
	/// is through the indexer. Suppose, data is an <see cref="NNMFData"/> object.
	/// the following code could be used to select a slice of the matrix whose
	/// columns contained the data used in the <see cref="NonNegativeMatrixFactorization"/>
	/// algorithm:<br/>
	///       <code><br/>
	///       DoubleMatrix columns = data[Slice.All, new Range(0, 3)];
	///       </code>
	/// </para>
	/// </remarks>
	/// <example>
	/// 	<code lang="CS">
	/// using System;
	/// using CenterSpace.NMath.Core;
	/// using CenterSpace.NMath.Stats;
	/// 
	/// namespace CenterSpace.NMath.Stats.Examples.CSharp
	/// {
	///     class NNMFExample
	///     {
	///         static void Main( string[] args )
	///         {
	///             NNMFData data = new NNMFData(new DoubleMatrix(5,10,
	///                 "0.411619, 0.368510, 0.452059, 0.400728, 0.458938, 6.182892, 6.018477, 6.075114, 5.941494, 5.974031, "+
	///                 "6.468776, 6.399925, 6.457928, 6.554676, 6.467576, 0.681393, 0.598422, 0.635372, 0.699872, 0.619876, "+
	///                 "5.950191, 6.184976, 6.093733, 6.074087, 6.066639, 6.251619, 6.227292, 6.436434, 6.346490, 6.345406, "+
	///                 "0.822880, 0.707558, 0.747789, 0.768544, 0.721097, 5.727391, 5.962158, 6.139772, 6.127785, 5.950116, "+
	///                 "0.450736, 0.521083, 0.533128, 0.566239, 0.528619, 6.146999, 6.129412, 6.023502, 6.059245, 6.141534, "+
	///                 "6.243892, 6.219939, 6.119337, 6.136349, 6.135841, 0.476957, 0.433687, 0.475976, 0.391720, 0.528174, "+
	///                 "5.944179, 6.021838, 5.933187, 6.057434, 6.091735, 5.841180, 5.815631, 5.780686, 5.802335, 5.812282, "+
	///                 "6.032031, 5.902396, 5.986971, 6.014622, 6.128998, 0.377081, 0.355355, 0.393191, 0.348221, 0.367839, "+
	///                 "0.719873, 0.635164, 0.722806, 0.687718, 0.626221, 5.977820, 5.935130, 6.047015, 5.953940, 6.009098, "+
	///                 "6.103396, 6.137185, 6.135806, 6.070826, 6.158387, 5.767738, 5.624311, 5.830083, 5.743201, 5.846223"));
	/// 
	///             NNMFData initialGuessW = new NNMFData(
	///                 new DoubleMatrix( 5, 3, 
	///                 ".0666332729930417, 1.04352115532188, 0.322428247291341, "+
	///                 "0.866535617620355, 0.767886778449777, 1.08833377259911, "+
	///                 "1.03249793874461, 0.387070287833174, 1.0267390728933, "+
	///                 "1.19305731399185, 0.776261570073472, 1.11372831732384, "+
	///                 "0.52637637480273, 0.354251018495536, 0.854708555762041" ) );
	/// 
	///             NNMFData initialGuessH = new NNMFData(
	///                 new DoubleMatrix( 3, 10, 
	///                 "5.64887995177972, 5.65062687047735, 5.65784967092488, 5.65221894328527, "+
	///                 "5.67204024543664, 5.64866275597273, 5.67001159809908, 5.64502426849673, "+
	///                 "5.61657146168858, 5.63064851180148, 6.72284507859388, 6.73830825447752, "+
	///                 "6.74072554201095, 6.73072926296107, 6.73309419278214, 6.72489102788751, "+
	///                 "6.71519610473437, 6.73407194883008, 6.6822294239058, 6.72215004638556, "+
	///                 "5.63022459763128, 5.50532284159278, 5.69643833934474, 5.60798126049601, "+
	///                 "5.70933635560238, 5.68974422900922, 5.74901077247134, 5.6777939407688, "+
	///                 "5.6939590518387, 5.71308814234169" ) );
	/// 
	///             // Make whomemm factorization
	///             NonNegativeMatrixFactorization whomemm = new
	///                 WHomomorphicEMM(data, 3, initialGuessW, initialGuessH, 20);
	/// 
	///             Console.WriteLine("A = \n{0}", data.Data);
	///             Console.WriteLine("W = \n{0}", whomemm.W.Data);
	///             Console.WriteLine("H = \n{0}", whomemm.H.Data);
	/// 
	///             Console.ReadLine();
	/// 
	///             // The iterator for the factorization can be used to step through
	///             // the algorithm.
	///             whomemm.iterator.Start();
	///             while ( !whomemm.iterator.IsDone )
	///             {
	///                 Console.WriteLine("Iteration {0}, Objective = {1}",
	///                     whomemm.iterator.Current, whomemm.Objective );
	///                 whomemm.Objective();
	///                 whomemm.iterator.Next();
	///             }
	/// 
	///             Console.ReadLine();
	/// 
	///             // Alternatively, the factorization can be done all at once.
	///             whomemm.Factor();
	///             
	///             Console.WriteLine("A = \n{0}", data.Data);
	///             Console.WriteLine("W = \n{0}", whomemm.W.Data);
	///             Console.WriteLine("H = \n{0}", whomemm.H.Data);
	///         }
	///     }
	/// }     
	/// 	</code><para/>
	///  Observations are stored by in a row of the matrix, i.e.:<para/>
	/// <code>
	///  Observation 0 = [0.411619, 6.182892, 6.018477, 6.075114, 5.941494, 5.974031, 6.468776, 6.399925, 6.457928, 6.554676]<para/>
	///  Observation 1 = [6.467576, 0.681393, 0.598422, 0.635372, 0.699872, 0.619876, 5.950191, 6.184976, 6.093733, 6.074087]<para/>
	///  Observation 1 = [6.066639, 6.251619, 6.227292, 6.436434, 6.346490, 6.345406, 0.822880, 0.707558, 0.747789, 0.768544]<para/>
	///  Observation 1 = [0.721097, 5.727391, 5.962158, 6.139772, 6.127785, 5.950116, 0.450736, 0.521083, 0.533128, 0.566239]<para/>
	///  Observation 1 = [0.528619, 6.146999, 6.129412, 6.023502, 6.059245, 6.141534, 6.243892, 6.219939, 6.119337, 6.136349]<para/>
	///  Observation 1 = [6.135841, 0.476957, 0.433687, 0.475976, 0.391720, 0.528174, 5.944179, 6.021838, 5.933187, 6.057434]<para/>
	///  Observation 1 = [6.091735, 5.841180, 5.815631, 5.780686, 5.802335, 5.812282, 6.032031, 5.902396, 5.986971, 6.014622]<para/>
	///  Observation 1 = [6.128998, 0.377081, 0.355355, 0.393191, 0.348221, 0.367839, 0.719873, 0.635164, 0.722806, 0.687718]<para/>
	///  Observation 1 = [0.626221, 5.977820, 5.935130, 6.047015, 5.953940, 6.009098, 6.103396, 6.137185, 6.135806, 6.070826]<para/>
	///  Observation 1 = [6.158387, 5.767738, 5.624311, 5.830083, 5.743201, 5.846223]
	/// </code>
	/// <para>
	/// Output:<para/>
	/// A = <para/>
	///   0.4116     6.1829     6.0185     6.0751     5.9415     5.9740     6.4688     6.3999     6.4579     6.5547  <para/>  
	///   6.4676     0.6814     0.5984     0.6354     0.6999     0.6199     5.9502     6.1850     6.0937     6.0741  <para/>
	///  6.0666     6.2516     6.2273     6.4364     6.3465     6.3454     0.8229     0.7076     0.7478     0.7685  <para/>
	///  0.7211     5.7274     5.9622     6.1398     6.1278     5.9501     0.4507     0.5211     0.5331     0.5662  <para/>
	///  0.5286     6.1470     6.1294     6.0235     6.0592     6.1415     6.2439     6.2199     6.1193     6.1363  <para/>
	///  6.1358     0.4770     0.4337     0.4760     0.3917     0.5282     5.9442     6.0218     5.9332     6.0574  <para/>
	///  6.0917     5.8412     5.8156     5.7807     5.8023     5.8123     6.0320     5.9024     5.9870     6.0146  <para/>
	///  6.1290     0.3771     0.3554     0.3932     0.3482     0.3678     0.7199     0.6352     0.7228     0.6877  <para/>
	///  0.6262     5.9778     5.9351     6.0470     5.9539     6.0091     6.1034     6.1372     6.1358     6.0708  <para/>
	///  6.1584     5.7677     5.6243     5.8301     5.7432     5.8462     <para/>
	/// W = <para/>
	///   0.0093     1.1274     0.3032  <para/>
	///   0.8948     0.8144     1.1403  <para/>
	///   1.0127     0.3816     1.0491  <para/>
	///   1.2127     0.8241     1.1460  <para/>
	///   0.5386     0.3557     0.8913 <para/>
	/// H = <para/>
	///   5.6354     5.6376     5.6464     5.6393     5.6663     5.6350     5.6637     5.6328     5.6265     5.6395  <para/>
	///   6.7253     6.7388     6.7411     6.7312     6.7332     6.7250     6.7152     6.7340     6.6823     6.7215  <para/>
	///   5.6312     5.5060     5.6964     5.6056     5.7100     5.6897     5.7490     5.6783     5.6941     5.7135 
	/// </para>
	/// </example>
	[Serializable]
	[Obsolete("Deprecated.")]
	public class NNMFData : ICloneable, ISerializable
	{
		private const string dataName_ = "data";

		#region Constructors

		/// <summary>
		/// Constructs an object out of a data matrix containing valid data.
		/// </summary>
		/// <param name="data">The data matrix.</param>
		public NNMFData( DoubleMatrix data )
		{
			// The matrix is held by reference, so later changes made by the caller show through
			// Data.
			data_ = data;
		}

		/// <summary>
		/// Constructs an object out of a data frame containing all observations.
		/// </summary>
		/// <param name="data">The data frame.</param>
		public NNMFData( DataFrame data )
			: this( data.ToDoubleMatrix() )
		{ }

		/// <summary>
		/// Constructor for use in deserialization.
		/// </summary>
		/// <param name="si">The serialization info.</param>
		/// <param name="ctx">This streaming context.</param>
		public NNMFData( SerializationInfo si, StreamingContext ctx )
		{
			// Name must match the one written in GetObjectData.
			data_ = (DoubleMatrix)si.GetValue( dataName_, typeof( DoubleMatrix ) );
		}

		/// <summary>
		/// Used only by Clone, which fills data_ afterwards.
		/// </summary>
		private NNMFData()
		{ }

		#endregion

		#region Properties

		/// <summary>
		/// Gets and sets the DoubleMatrix
		/// </summary>
		/// <value>Table of data values as a matrix.</value >
		public DoubleMatrix Data
		{
			get
			{
				return data_;
			}
			set
			{
				data_ = value;
			}
		}

		/// <summary>
		/// Sets the data from a DataFrame
		/// </summary>
		/// <value>Table of data values as a data frame.</value >
		public DataFrame DataFrame
		{
			set
			{
				// Each assignment replaces the stored matrix with a new conversion; the property
				// has no getter.
				data_ = value.ToDoubleMatrix();
			}
		}
    #endregion // Properties

    /// <summary>
    /// Overloaded indexer.
    /// </summary>
		public DoubleMatrix this[Slice rowSlice, Slice colSlice]
    {
      get
      {
				// Returns whatever DoubleMatrix slicing returns, which may share storage with
				// data_.
				return data_[rowSlice, colSlice];
      }
    }

    /// <summary>
    /// Overloaded indexer.
    /// </summary>
    public DoubleMatrix this[Subset rowSubset, Slice colSlice]
    {
      get
      {
				// An arbitrary row subset cannot be one strided view, so rows are copied one by
				// one into a new matrix.
				DoubleMatrix result = new DoubleMatrix( rowSubset.Length, colSlice.Length( data_.Cols ) );

				Slice all = Slice.All;
        for ( int j = 0; j < rowSubset.Length; j++ )
        {
          // colSlice picks the columns and is sized against data_.Cols, matching the result width.
          result.Row( j )[all] = data_.Row( rowSubset[j] )[colSlice];
        }
 
        return result;
      }
    }

    /// <summary>
    /// Overloaded indexer.
    /// </summary>
		public DoubleMatrix this[Slice rowSlice, Subset colSubset]
    {
      get
      {
				DoubleMatrix result = new DoubleMatrix( rowSlice.Length( data_.Rows ), colSubset.Length );

				Slice all = Slice.All;
        for ( int j = 0; j < colSubset.Length; j++ )
        {
          // The column counterpart: each chosen column, cut by rowSlice, is copied into a new
          // matrix.
          result.Col( j )[all] = data_.Col( colSubset[j] )[rowSlice];
        }
 
        return result;
      }
    }

    /// <summary>
    /// Overloaded indexer.
    /// </summary>
    public DoubleMatrix this[Subset rowSubset, Subset colSubset]
    {
      get
      {
				DoubleMatrix result =
				  new DoubleMatrix( rowSubset.Length, colSubset.Length );

        for ( int i = 0; i < result.Rows; i++ )
        {
				  for ( int j = 0; j < result.Cols; j++ )
				  {
					  // Both index sets are arbitrary, so elements are copied one at a time; the
					  // result never shares storage with data_.
					  result[i, j] = data_[rowSubset[i], colSubset[j]];
				  }
        }

				return result;
      }
    }

		private static bool HasConstantStride( int[] indices )
		{
			// Zero or one index always counts as evenly spaced.
			if ( indices.Length <= 1 )
			{
				return true;
			}
			// The spacing may be negative or zero; [4, 2, 0] has a constant stride of -2.
			int stride = indices[1] - indices[0];
			for ( int i = 1; i < indices.Length - 1; ++i )
			{
				if ( indices[i + 1] - indices[i] != stride )
				{
					return false;
				}
			}
			return true;
		}

		#region ICloneable Members

		/// <summary>
		/// Creates a deep copy of this NNMFData object.
		/// </summary>
		/// <returns>A deep copy of this NNMFData object.</returns>
		public object Clone()
		{
			NNMFData newData = new NNMFData();
			// Deep copy of the matrix, so the clone is independent; this throws if data_ is null.
			newData.data_ = (DoubleMatrix)this.data_.Clone();
			return newData;
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Implements ISerializable.GetObjectData to support serialization.
		/// </summary>
		/// <param name="si">The serialization info.</param>
		/// <param name="ctx">This streaming context.</param>
		public virtual void GetObjectData( SerializationInfo si,
			StreamingContext ctx )
		{
			si.AddValue( dataName_, data_, typeof( DoubleMatrix ) );
		}

		#endregion

		private DoubleMatrix data_;
	}
}
