using System;
using CenterSpace.NMath.Core;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Interface for regression calculation objects.
   /// </summary>
   /// <remarks>
   /// Regression calculation objects do the mechanics of solving the
   /// ordinary least squares problem. This interface provides methods 
   /// that subclasses will be able to give clients to access the regression 
   /// computation's results and methods.
   /// 
   /// <para>
   /// Regression calculation objects use polymorphism. For example, given 
   /// a design matrix with full rank, one can choose to avoid the extra 
   /// overhead of a rank revealing QR algorithm and instead use the 
   /// <see cref="QRBasedRegressionCalcator"/> class.
   /// </para>
   /// </remarks>
   public interface IRegressionCalculation : ICloneable, ISerializable
   {
      /// <summary>
      /// Returns <see langword="true"/> if the rank information is
      /// available from a calculation.
      /// </summary>
      /// <remarks>For example, after computing the least squares solution
      /// with a <see cref="SVDBasedRegressionCalcator"/> object this would return
      /// true while after a computation using the 
      /// <see cref="QRBasedRegressionCalcator"/> object this would return false.
      /// </remarks>
      bool RankAvailable { get; }

      /// <summary>
      /// Returns the effective rank of the design matrix after an
      /// least squares computation.
      /// </summary>
      /// <remarks>
      /// For the QR algorithm this is calculated when pivoting after
      /// the factorization is complete. Because of floating point rounding 
      /// this value will only be an estimate of the design matrix's rank.
      /// </remarks>
      int Rank { get; }

      /// <summary>
      /// Returns <see langword="true"/>  if we have calculate the 
      /// parameter covariance matrix.
      /// </summary>
      bool XTXInvAvailable { get; }

      /// <summary>
      /// Returns the matrix inv(X'X), where X is the design matrix of the
      /// regression problem and X' is its transpose.
      /// </summary>
      /// <remarks>
      /// This is frequently used in parameter covariance, standard errors
      /// and sensitivity calculations.
      /// </remarks>
      DoubleMatrix XTXInv { get; }

      /// <summary>
      /// Calculates regression parameters for given design matrix and 
      /// observation vector.
      /// </summary>
      /// <param name="predictorMatrix">The design matrix.</param>
      /// <param name="observations">The vector of response observations.</param>
      /// <returns>The calculated regression parameters.</returns>
      DoubleVector CalculateParameters( DoubleMatrix predictorMatrix,
                                        DoubleVector observations );
   }
}
