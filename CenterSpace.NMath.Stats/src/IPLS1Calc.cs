using System;

using CenterSpace.NMath.Core;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Interface for 1-factor partial least squares (PLS1) calculation objects.
   /// </summary>
   public interface IPLS1Calc : ICloneable, ISerializable
   {
      /// <summary>
      /// Returns whether the calculation succeeded or not.
      /// </summary>
      bool IsGood { get; }

      /// <summary>
      /// Returned any error or informative messages generated 
      /// during the calculation.
      /// </summary>
      String Message { get; }

      /// <summary>
      /// Calculates the PLS1 model using the given predictor matrix and
      /// response vector using <paramref name="numComponents"/> components.
      /// </summary>
      void Calculate( DoubleMatrix predictorMatrix, DoubleVector responseVector,
                      int numComponents );

      /// <summary>
      /// Predicts the response for a predictor vector.
      /// </summary>
      double Predict( DoubleVector z );

      /// <summary>
      /// Predicts the a vector of responses for a matrix of the predictors.
      /// the matrix.
      /// </summary>
      DoubleVector Predict( DoubleMatrix Z );
   }
}
