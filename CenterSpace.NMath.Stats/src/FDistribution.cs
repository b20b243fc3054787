using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  ///<summary>Class encapsulating the F distribution.</summary>
  ///
  [Serializable]
  public class FDistribution : ProbabilityDistribution, IRandomVariableMoments
  {
    #region Constructors

    ///<summary>Constructs a F distribution with 1 degrees of freedom.</summary>
    public FDistribution()
      : this(1, 1)
    {
    }

    ///<summary>Constructs a F distribution with parameter <c>df1</c> and
    ///<c>df2</c> degrees of freedom.</summary>
    ///
    ///<param name="df1">The degrees of freedom in the numerator.</param>
    ///<param name="df2">The degrees of freedom in the denominator.</param>
    ///
    ///<exception cref="T:CenterSpace.NMath.Core.InvalidArgumentException">Thrown
    ///if either degree of freedom is not positive.
    ///</exception>

    public FDistribution( int df1, int df2 )
    {
      // Both values go through the property setters, so a non-positive degree of freedom throws
      // here as well.
      DegreesOfFreedom1 = df1;
      DegreesOfFreedom2 = df2;
    }

    ///<summary>Constructs an F distribution by reading its state with the given
    ///
    /// serialization info and streaming context.</summary>
    ///
    ///<remarks>This constructor is required for using NMath Stats classes with
    /// .NET Remoting.</remarks>

    public FDistribution(SerializationInfo si, StreamingContext ctx)
    {
      // Deserialized values are checked by the same setters as the other constructors.
      DegreesOfFreedom1 = si.GetInt32(df1Name_);
      DegreesOfFreedom2 = si.GetInt32(df2Name_);
    }

    #endregion Constructors

    #region Properties

    ///<summary>Gets/sets the "degrees of freedom" of an <c>FDistribution</c>.</summary>
    ///
    ///<remarks>The property is checked and thrown if <c>value</c> is not positive.
    ///</remarks>
    ///
    ///<exception cref="T:CenterSpace.NMath.Core.InvalidArgumentException">Thrown
    ///if <c>value</c> is not positive.</exception>
    ///
    public int DegreesOfFreedom1
    {
      get { return df1_; }
      set
      {
        if ( value <= 0 )
        {
          string msg = String.Format(
            "Expected positive degrees of freedom in FDistribution, found df1 = {0}.", value );
          throw new InvalidArgumentException( msg );
        }

        df1_ = value;
      }
    }

    ///<summary>Gets/sets the "degrees of freedom" of an <c>FDistribution</c>.</summary>
    ///
    ///<remarks>The property is checked and thrown if <c>value</c> is not positive.
    ///</remarks>
    ///
    ///<exception cref="T:CenterSpace.NMath.Core.InvalidArgumentException">Thrown
    ///if <c>value</c> is not positive.</exception>
    ///
    public int DegreesOfFreedom2
    {
      get { return df2_; }
      set
      {
        if ( value <= 0 )
        {
          string msg = String.Format(
            "Expected positive degrees of freedom in FDistribution, found df2 = {0}.", value );
          throw new InvalidArgumentException( msg );
        }

        df2_ = value;
      }
    }

    #endregion Properties

    #region Methods

    ///<summary>Returns the value of the probability distribution function at <c>x</c>.</summary>
    ///
    ///<param name="x">The point at which to evaluate the PDF.</param>
        
    public override double PDF(double x)
    {
      // The density is zero for x <= 0. Returning early also keeps Math.Log(x) from being called
      // on a non-positive value.
      if (x <= 0)
      {
        return 0;
      }

      double d2 = df2_;
      double d1 = df1_;
      double half = 0.5;

      // The density is built in log space and exponentiated at the end, which keeps the powers and
      // the Beta function from overflowing when the degrees of freedom are large.
      double a = half * d2 * Math.Log(d2);
      double b = half * d1 * Math.Log(d1);
      double c = (half * d1 - 1.0) * Math.Log(x);

      double d = (half * (d1 + d2)) * Math.Log(d2 + d1 * x);
      double e = Math.Log(StatsFunctions.Beta(half * d1, half * d2));

      return Math.Exp(a + b + c - d - e);
    }

    ///<summary>Returns the value of the cumulative distribution function
    ///at <c>x</c>.</summary>
    ///
    ///<param name="x">The point at which to evaluate the CDF.</param>

    public override double CDF(double x)
    {
      if (x <= 0)
      {
        return 0;
      }

      // For df1 = df2 = 2 and x = 1, a = 2/(2+2) = 0.5, so the result is 1 - I(1, 1, 0.5) = 0.5.
      double a = df2_/(df2_ + df1_*x);
      double d2 = 0.5*df2_;
      double d1 = 0.5*df1_;
      return 1.0 - StatsFunctions.IncompleteBeta(d2, d1, a);
    }

    ///<summary>Returns the value of the inverse of the cumulative distribution function
    ///at the given probability <c>p</c>.</summary>
    ///
    ///<param name="p">The probability at which to evaluate the inverse CDF.</param>
    ///
    ///<returns>The value of <c>x</c> such that <c>CDF(x) = p</c>, or NaN if
    ///<c>p</c> is not in the range 0 to 1.</returns>
    ///
    ///<remarks>This calls <c>InverseCdfUsingBracket</c> to evaluate the inverse.
    ///</remarks>
    ///
    public override double InverseCDF(double p)
    {
      if (p < 0.0 || p > 1.0)
      {
        return Double.NaN;
      }

      // The ends of the range are handled directly: CDF reaches 0 at x = 0 and approaches 1 only
      // as x goes to infinity, so bracketing could not find them.
      if (p == 0.0)
      {
        return 0.0;
      }

      if (p == 1.0)
      {
        return Double.PositiveInfinity;
      }


      // The mean is finite only when df2 > 2, so 3.0 is used as the starting point when df2 is
      // smaller. With df2 = 10, a = 10/8 = 1.25.
      double a = df2_ >= 3 ? Mean : 3.0;

      double bracketEnd;
      double bracketStart;
      if (CDF(a) > p)
      {
        bracketStart = 0.0;
        bracketEnd = a;
      }
      else
      {
        double df1, df2;
        // The substituted df1 >= 3 and df2 >= 5 keep every factor in the step-size formula
        // positive and the denominator nonzero. The formula is the variance expression, so the
        // first step is a multiple of the spread.
        df1 = df1_ <= 2 ? 3.0 : df1_;
        df2 = df2_ <= 4 ? 5.0 : df2_;

        double d = df2 - 2.0;
        double delta = 16.0*Math.Sqrt(2.0*df2*df2*(df2 + df1 - 2.0)
          /(df1*d*d*(df2 - 4.0)));

        bracketEnd = a;
        // The loop has no upper bound. It stops only once CDF(bracketEnd) exceeds p, and p < 1
        // here, so the growing steps eventually pass it.
        for (int i = 0; ; i++)
        {
          // Adjust delta every 5 passes through the loop
          if ((i%5) == 0)
          {
            delta *= 10.0;
          }

          bracketEnd += delta;

          if (CDF(bracketEnd) > p)
          {
            // The previous end point had CDF <= p, so [bracketStart, bracketEnd] contains the
            // answer.
            bracketStart = bracketEnd - delta;
            break;
          }
        }
      }
      
      if (bracketStart == bracketEnd)
      {
        return bracketStart;
      }
      return InverseCdfUsingBracket(p, bracketStart, bracketEnd);
    }

    #endregion Methods
   
    #region ISerializable Implementation
    
    // serialization strings
    private const string df1Name_ = "degreesOfFreedom1";
    private const string df2Name_ = "degreesOfFreedom2";

    ///<exclude/>
    public override void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      // These keys must match the ones read by the deserialization constructor.
      si.AddValue(df1Name_, df1_);
      si.AddValue(df2Name_, df2_);
    }
    #endregion ISerializable Implementation

    #region ICloneable

    ///<summary>Creates a deep copy of the probability distribution.</summary>

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId="0")]
    public override object Clone()
    {
      // The only state is the two integers, so building a new instance gives a full copy.
      return new FDistribution(df1_, df2_);
    }
    #endregion ICloneable

    #region Object overrides

    ///<exclude />
    public override string ToString()
    {
      return String.Format("F distribution, degrees of freedom = {0},{1}",
        df1_, df2_);
    }

    #endregion Object overrides

    #region Data Members
    private int df2_;
    private int df1_;
    #endregion Data Members

    #region IRandomVariableMoments Members

    /// <summary>
    /// Gets the Mean of the F Distribution.
    /// </summary>
    public double Mean
    {
      get
      {
	double d2 = df2_;

	// The mean exists only for df2 > 2. For df2 = 4 it is 4/2 = 2.
	if (d2 > 2.0)
	{
	  return d2 / (d2 - 2.0);
	}
	else
	{
	  return Double.NaN;
	}
      } // get
    } // Mean

    /// <summary>
    /// Gets the variance of the F Distribution.
    /// </summary>
    public double Variance
    {
      get
      {
	// The variance exists only for df2 > 4. Below that the formula would divide by zero or give a
	// negative value.
	if (df2_ <= 4)
	{
	  return Double.NaN;
	}

	double d2 = df2_;
	double d1 = df1_;
	double d2_2 = d2 - 2.0;

	return 2.0 * d2 * d2 * (d2 + d1 - 2.0)
	  / (d1 * d2_2 * d2_2 * (d2 - 4.0));

      } // get
    } // Variance

    ///<summary>
    ///Gets the skewness of the F distribution.</summary>
    /// <remarks>
    /// This property's return value is only defined for
    /// &gt; 6.0.  If df2_ &lt;= 6, this property returns NaN.
    /// </remarks>

    public double Skewness
    {
      get
      {
	// The skewness needs df2 > 6 because of the (d2 - 6) divisor and the square root of (d2 - 4).
	if (df2_ <= 6)
	{
	  return Double.NaN;
	}

	double d2 = df2_;
	double d1 = df1_;

	return 2.0 * (2.0 * d1 + d2 - 2.0)
	  * Math.Sqrt(2.0 * (d2 - 4.0))
	  / (Math.Sqrt(d1) * (d2 - 6.0) * Math.Sqrt(d1 + d2 - 2.0));

      } // get
    } // Skewness
    
    ///<summary>Gets the kurtosis of the F distribution.</summary>
    /// <remarks>
    /// This property's return value is only defined for
    /// &gt; 8.0.  If df2_ &lt;= 8, this property returns NaN.
    /// </remarks>
    public double Kurtosis
    {
      get
      {
		// The excess kurtosis needs df2 > 8 because of the (d2 - 8) divisor.
		if (df2_ <= 8)
		{
		  return Double.NaN;
		}

		double d2 = df2_;
		double d2_2 = d2 * d2;
		double d2_3 = d2_2 * d2;

		double d1 = df1_;
		double d1_2 = d1 * d1;

		double numerator = 12.0 *
		  (    - 16.0 +   20.0 * d2 +    -  8.0 * d2_2 +       d2_3 
		  + 44.0 * d1 -  32.0 * d2 * d1 + 5.0  * d2_2 * d1
		  - 22.0 * d1_2 + 5 * d2 * d1_2
		  );

		double denominator = d1 * (d2 - 6.0) * (d2 - 8.0) * (d1 + d2 - 2.0);

		return numerator/denominator;
      } // get
    } // Kurtosis

    #endregion
  }
}
