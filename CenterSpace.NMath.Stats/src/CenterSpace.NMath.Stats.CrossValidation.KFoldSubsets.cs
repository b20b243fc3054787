using System;
using System.Collections;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
	/// <summary>
	/// Encapsulates the strategic selection of data points into K training subsets and their 
	/// complementary testing subset.
	/// </summary>
	/// <remarks>
	/// A K-fold cross-validation selects the training subsets such that each point belongs to a subset
	/// of at least one training set. Each training set is also approximately the same size, and 
	/// its complementary testing set contains no overlapping items. Thus, the algorithm chooses N complementary 
	/// training and test subsets for a dataset with N items.
	/// </remarks>
	[Serializable]
	public class KFoldSubsets : ICrossValidationSubsets, ICloneable, ISerializable {
		#region Construction

		/// <summary>
		/// Constructs a KFoldSubsets object.
		/// </summary>
		/// <param name="k">A count of the number of subsets (K).</param>
		public KFoldSubsets(int k) : this( k, new RandGenUniform() ) {}
        
		/// <summary>
		/// Constructs a KFoldSubsets object.
		/// </summary>
		/// <param name="k">A count of the number of subsets (K).</param>
		/// <param name="rng">A Uniform Random Number Generator.</param>
		public KFoldSubsets( int k, RandGenUniform rng ) {
			// The count k is not checked here. A value of 0 makes GetSubsets divide by zero.
			k_ = k;
			rng_ = rng;
		}

		private KFoldSubsets() {}
		#endregion
    
		#region Serialization
    
		/// <summary>
		/// Deserialization constructor for KFoldSubsets.
		/// </summary>
		/// <param name="si">The SerializationInfo to populate with data.</param>
		/// <param name="ctx">The destination for this serialization.</param>
		public KFoldSubsets( SerializationInfo si, StreamingContext ctx ) {
			// numSubsets_ is restored as well, so NumSubsets gives the value from the last split
			// until the next split.
			k_ = si.GetInt32( KName_ );
			rng_ = (RandGenUniform)si.GetValue( RNGName_,  typeof( RandGenUniform ) );
			numSubsets_ = si.GetInt32( NumSubsetsName_ );
		}
    
		#endregion

		#region Object Data
		private const string KName_  = "K";
		private const string RNGName_ = "RNG";
		private const string NumSubsetsName_ = "NumSubsets";
		private int k_;
		private RandGenUniform rng_;
		private int numSubsets_;
		#endregion

		#region Properties

		/// <summary>
		/// Gets and Sets the count of the number of subsets.
		/// </summary>
		public int K {
			get { return k_; }
			set { k_ = value; }
		}

		/// <summary>
		/// Gets the number of subsets produced by the cross-validation algorithm.
		/// </summary>
		public int NumSubsets {
			get { return numSubsets_; }
		}

		/// <summary>
		/// Gets the random number generator used for selecting subsets.
		/// </summary>
		/// 
		/// <value>
		/// The KFoldSubsets is constructed with a random number generator.  This property is an accessor 
		/// to that generator.
		/// </value>
		public RandGenUniform RandomNumberGenerator {
			get { return rng_; }
		}
		#endregion

		#region ICloneable Interface
		/// <summary>
		/// Returns a copy of another KFoldSubsets object.
		/// </summary>
		/// <returns></returns>
		public object Clone() {
			KFoldSubsets kFoldClone = new KFoldSubsets();
			kFoldClone.k_ = k_;
			// The generator is cloned, so the clone and the original draw independent streams from
			// the same state.
			kFoldClone.rng_ = (RandGenUniform)rng_.Clone();
			kFoldClone.numSubsets_ = numSubsets_;
			return kFoldClone;
		}
		#endregion

		#region ISerializable Interface
		/// <summary>
		/// Returns the serialized data for the objects instance.
		/// </summary>
		/// <param name="si">The SerializationInfo to populate with data.</param>
		/// <param name="ctx">The destination for this serialization.</param>
		/// <remarks>
		/// <para>
		/// This function supports .NET's binary serialziation.  It is not intended to be called directly.
		/// The serialization is done in such a way that the entire state of the object is restored upon deserialization.
		/// </para>
		/// </remarks>
		public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx ) {
			si.AddValue( KName_, k_ );
			// The generator is stored as an object, so its type has to be serializable too.
			si.AddValue( RNGName_, rng_ );
			si.AddValue( NumSubsetsName_, numSubsets_ );
		}
		#endregion

		#region ICrossValidationSubset Implementation

		/// <summary>
		/// Computes cross validation training susbets based on the the K-Fold algorithm.
		/// </summary>
		/// <param name="independentData">Independent variable (features) matrix subset</param>
		/// <param name="dependentData">Dependent variable (labels) matrix subset.</param>
		public Subset[] GetTestingSubsets( DoubleMatrix independentData, DoubleMatrix dependentData ) {
			// Both inputs have to describe the same observations, because the subsets index rows
			// shared by both.
			if ( !( independentData.Rows == dependentData.Rows ) ) {
				throw new InvalidArgumentException(
					"Independent data and matrix and dependent data matrix must have the same number of rows");
			}
			return GetSubsets( independentData.Rows );
		}    

		/// <summary>
		/// Computes cross validation training susbets based on the the K-Fold algorithm.
		/// </summary>
		/// <param name="independentData">Independent variable (features) frame subset</param>
		/// <param name="dependentData">Dependent variable (labels) frame subset.</param>
		public Subset[] GetTestingSubsets( DataFrame independentData, DataFrame dependentData ) {
			if ( !( independentData.Rows == dependentData.Rows ) ) {
				throw new InvalidArgumentException(
					"Independent data and matrix and dependent data matrix must have the same number of rows");
			}
			return GetSubsets( independentData.Rows );
		}
		#endregion
   
		#region Private Helpers
		/// <summary>
		/// Splits the indices 0..numData-1 into k groups, without repeats, whose sizes differ by at
		/// most one. Example: numData = 10, k = 3 gives 3 subsets of sizes 4, 3, 3.
		/// </summary>
		Subset[] GetSubsets( int numData ) {
			// The bounds set here are overwritten by GetNextRandInt before every draw.
			rng_.LowerBound = 0;
			rng_.UpperBound = k_ - 1;
			numSubsets_ = k_;
			// collection to hold the k subsets.
			Subset[] kSubSets = new Subset[numSubsets_];

			// collection of data which has not yet been select for a training set.
			ArrayList dataToSelect = new ArrayList( numData );

			//initialize the collection
			for ( int i = 0; i < numData; i++ ) {
				dataToSelect.Add( i );
			}

			// get a training subset for each portion in the leave-one-out strategy
			for ( int i = 0; i < numSubsets_; i++ ) {
				// the first numData%k subsets take one of the "extra" points each.
				int numSubsetData = numData/k_ + ( i < numData%k_ ? 1 : 0 );
				// the subset to hold the data necessary at this iteration.
				kSubSets[i] = new Subset( numSubsetData );

				// Drawing from the remaining pool and removing each pick makes every index appear
				// in exactly one subset.
				for ( int j = 0; j < numSubsetData; j++ ) {
					// the index to pick for the next data
					int indexToSelect = GetNextRandInt( dataToSelect.Count - 1 );
					// add the actual index of the data into the subset.
					kSubSets[i][j] = (int)dataToSelect[indexToSelect];
					// remove the index, so now there's no chance of selecting it again.
					dataToSelect.RemoveAt( indexToSelect );
				}
			}

			return kSubSets;
		}
     
		/// <summary>
		/// Returns an index in 0..max from one uniform draw over [0, max+1). Max is the last valid
		/// position in the remaining pool.
		/// </summary>
		private int GetNextRandInt( int max ) {
			// don't need to generate a random number if theres nothing to choose from.
			if ( max == 0 ) {
				return 0;
			}

			// initialize such that NextDouble returns [0,1] * (max + 1) = [0, max]
			rng_.UpperBound = max + 1;

			// generate a random number so that floor(x) = [0, max]
			double rand = rng_.NextDouble();

			// set max as default in bad case scenario
			int ind = max;
			// The floor is found by a linear scan. A draw at or above max, including a draw equal
			// to the upper bound, falls through to max.
			for ( int i = 0; i < max; i++ ) {
				if ( rand >= i && rand < i + 1 ) {
					ind = i;
					break;
				}
			}

			return ind;
		}
		#endregion
	}
}
