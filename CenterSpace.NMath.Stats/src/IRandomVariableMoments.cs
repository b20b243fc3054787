using System;
namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Because Variance is a central moment, its units are the square of the variable's units;
   /// skewness and kurtosis are reported here as they are named.
   /// </summary>
   public interface IRandomVariableMoments
   {
      /// <summary>Returns the first moment about the origin (mean) of the 
      /// random variable. 
      /// </summary>
      Double Mean { get; }

      /// <summary>Returns the second moment about the mean (variance) of the
      /// random variable. 
      /// </summary>
      Double Variance { get; }

      /// <summary>Returns the fourth moment about the mean (kurtosis) of the
      /// random variable. 
      /// </summary>
      Double Kurtosis { get; }

      /// <summary>Returns the third moment about the mean (skewness) of the
      /// random variable.
      /// </summary>
      Double Skewness { get; }
   }
}
