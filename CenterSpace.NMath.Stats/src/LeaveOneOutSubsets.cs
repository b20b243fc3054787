using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;


namespace CenterSpace.NMath.Stats {

  /// <summary>
  /// Generates leave-one-out cross validation subsets: one testing
  /// subset per data row, each holding just that row's index.
  /// </summary>
  [Serializable]
  public class LeaveOneOutSubsets : ICrossValidationSubsets, ICloneable, ISerializable {

    /// <summary>
    /// Creates a leave-one-out subset generator.
    /// </summary>
    public LeaveOneOutSubsets() {
    }


    //
    // Serialization
    //
    public LeaveOneOutSubsets(SerializationInfo si, StreamingContext ctx) {
    }


    #region ICloneable Members

    /// <summary>
    /// ICloneable Interface Implementation
    /// </summary>
    public object Clone() {
      // The class holds no state, so a new instance is a complete copy.
      return new LeaveOneOutSubsets();
    }

    #endregion


    #region ISerializable Members

    /// <summary>
    /// ISerializable implementation.
    /// </summary>
    public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx) {
    }

    #endregion


    /// <summary>
    /// Gets the testing subsets for the given predictor and response data.
    /// </summary>
    /// <param name="predictorData">The predictor data.</param>
    /// <param name="responseData">The response data.</param>
    /// <returns>One subset per row.</returns>
    /// <exception cref="InvalidArgumentException">
    /// The two matrices differ in their number of rows.
    /// </exception>
    public Subset[] GetTestingSubsets(DoubleMatrix predictorData, DoubleMatrix responseData) {
      // Subset indices address the same row in both matrices, so the row counts must agree.
      if (predictorData.Rows != responseData.Rows)
        throw new InvalidArgumentException("Independent data and matrix and dependent data matrix must have the same number of rows");

      return GetSubsets(predictorData.Rows);
    }

    /// <summary>
    /// Gets the testing subsets for the given data frames.
    /// </summary>
    /// <param name="responseData">The response data.</param>
    /// <param name="predictorData">The predictor data.</param>
    /// <returns>One subset per row.</returns>
    /// <exception cref="InvalidArgumentException">
    /// The two data frames differ in their number of rows.
    /// </exception>
    public Subset[] GetTestingSubsets(DataFrame responseData, DataFrame predictorData) {
      // This overload takes the response first, but the row check is the same.
      if (predictorData.Rows != responseData.Rows)
        throw new InvalidArgumentException("Training data and matrix and testing data matrix must have the same number of rows");

      return GetSubsets(predictorData.Rows);
    }

    /// <summary>
    /// Subset i holds only row index i; three rows give {0}, {1}, {2}. Zero rows give an empty
    /// array.
    /// </summary>
    private Subset[] GetSubsets(int numIndicies) {
      Subset[] subsets = new Subset[numIndicies];
      for (int i = 0; i < numIndicies; i++) {
        subsets[i] = new Subset(1);
        subsets[i][0] = i;
      }
      return subsets;
    }
  }

}
