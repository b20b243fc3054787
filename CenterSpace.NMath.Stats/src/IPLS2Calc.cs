using System;

using CenterSpace.NMath.Core;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Interface for partial least squares (PLS2) calculation objects.
   /// </summary>
   public interface IPLS2Calc : ICloneable, ISerializable
   {
      /// <summary>
      /// Returns whether the calculation succeeded or not.
      /// </summary>
      bool IsGood { get; }

      /// <summary>
      /// Returns any error or informative messages generated 
      /// during the calculation.
      /// </summary>
      String Message { get; }

      /// <summary>
      /// Calculates the PLS2 model using the given predictor matrix and
      /// response matrix using <paramref name="numComponents"/> components.
      /// </summary>
      void Calculate( DoubleMatrix X, DoubleMatrix Y, int numComponents );

      /// <summary>
      /// Predicts a vector of responses for a vector of predictors.
      /// </summary>
      DoubleVector Predict( DoubleVector z );

      /// <summary>
      /// Predicts a matrix of responses for a matrix of predictors.
      /// </summary>
      DoubleMatrix Predict( DoubleMatrix X );
   }
}
