using System;

using CenterSpace.NMath.Core;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Interface for objects that generate testing <see cref="Subset"/>s
   /// (testing sets) for cross-validation (e.g. used in fitting 
   /// multivariate PLS models).
   /// </summary>
   public interface ICrossValidationSubsets : ICloneable, ISerializable
   {
      /// <summary>
      /// Generates a set of testing <see cref="Subset"/>s.
      /// </summary>
      /// <param name="independentData">
      /// A <see cref="DoubleMatrix"/> of independent data.
      /// </param>
      /// <param name="dependentData">
      /// A <see cref="DoubleMatrix"/> of dependent data.
      /// </param>
      /// <returns>An array of <see cref="Subset"/>s</returns>
      Subset[] GetTestingSubsets( DoubleMatrix independentData, 
                                  DoubleMatrix dependentData );

      /// <summary>
      /// Generates a set of testing <see cref="Subset"/>s.
      /// </summary>
      /// <param name="independentData">
      /// A <see cref="DataFrame"/> of independent data.
      /// </param>
      /// <param name="dependentData">
      /// A <see cref="DataFrame"/> of dependent data.
      /// </param>
      /// <returns>An array of <see cref="Subset"/>s</returns>
      Subset[] GetTestingSubsets( DataFrame independentData, 
                                  DataFrame dependentData );
   }
}
