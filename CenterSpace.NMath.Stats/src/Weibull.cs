using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{

/// <summary>The Weibull distribution.</summary>
/// <remarks>
/// <p>A Weibull distribution is defined by two parameters, embodied in the
/// scale and shape properties of the class.  This is the most common
/// definition of the Weibull.   Some textbooks define the Weibull distribution
/// in terms of the formula</p>
///<example code="snippets/ex5.cs" lang="cs">A textbook formula for the 
/// Weibull distribution.</example>
///<p>
/// In this case a is equal to the shape property, 
/// </p>
/// <p>and b is equal to 1/scale.  So scaling in the sense used here is
/// the opposite as it is in the class.  Also, in this case b is
/// used--meaning that to get a sense of what the scaling means one
/// needs to transform into 1/b form.  All of this makes for a pretty
/// confusing portrayal of the Weibull distribution in the literature. We
/// use the scale/shape notation.  For what this means in terms of operational
/// use see the following discussion.</p>
///<p>
/// The two parameters of the form x = (y/scale)^shape serve two different
/// functions in the Weibull; 1) the shape parameter describes the
/// skewness, and 2) the scale parameter describes the general scaling
/// dependent on the independent variable.  With a shape parameter of
/// one, for example, the resulting function is an exponential
/// distribution.  With more general shape parameters the distribution
/// still has an exponential portion, but the shaping of the function
/// as it rises to some maximum at small values also depends upon the
/// shape
/// parameter.  The maximum, for example, is not the first value, it
/// is somewhere in the middle.</p>
/// 
/// Here is a surface plot of a Weibull of scale 2.0 and shape 1.0:
/// <image src="examples/Stats_Pc_Images/Statistic_Stuff/weibullpdf.png"/>
/// And here are the lines for several different shape parameters for
/// the Weibull:
///
/// <image src="examples/Stats_Pc_Images/Statistic_Stuff/weibullline.png"/>
/// <p>The second parameter of the Weibull distribution, the scale property, just
/// scales the transformation of the independent variable x. Adjusting
/// the scale moves the entire set of curves to the right.</p>
///<p>
/// One important caveat with the Weibull distribution is the boundaries for
/// the shape parameter.  Our scale parameter has no restrictions, as values greater
/// than zero are fine as scaling factors.  But very small values of the shape
/// parameter make the moments hard to compute, as they are built from the
/// Gamma function evaluated at 1 + n/shape.
///</p>
/// <see cref="ProbabilityDistribution"/>
/// </remarks>
[Serializable()]
public class WeibullDistribution : ProbabilityDistribution, 
	IRandomVariableMoments
{
  private const string scaleName_ = "Scale";
  private const string shapeName_ = "Shape";

  /// <summary>Create a Weilbull distribution.</summary>
	/// <param name="scale">
	///<para>
	///
	///A user-specified scale factor, can be thought of as shrinking or
	///stretching the function independent of the shape parameter.
	///</para>
	///<para>
	///
	///The scale parameter obviously shrinks the Weibull towards small
	///values of x when larger than 1, and expands the function out to
	///larger x values when less than 1.
	///</para>
	///</param>
	/// <param name="shape">
	///<para>
	///The shape parameter to use in creating the Weibull.  Shape describes the
	/// skewness of the distribution.  Ignoring potential scale effects different
	/// shape parameters make the distribution have a shorter or longer left
	/// hand tail.  Small shape parameters result in a typically ushaped distribution
	/// Larger than one shape parameters turn the Weibull into an exponential
	/// distribution with some ushape near zero, and above 3.6 or so the Weibull
	/// becomes skewed to the left.
	///</para>
	///</param>
	public WeibullDistribution(double scale, double shape) 
	{ 
		// Both parameters must be strictly positive; zero would make the moments divide by zero or
		// take Gamma at infinity.
		if ( scale <= 0.0 ) {
			throw new InvalidArgumentException("Expected positive scale parameter in "+
				"Weibull distribution");
		}
		if ( shape <= 0.0 ) {
			throw new InvalidArgumentException("Expected positive shape parameter in "+
				"Weibull distribution");
		}
		scale_ = scale;
		shape_ = shape;
		// Moments are cached, so every path that changes scale or shape must call ComputeMoments
		// again.
		ComputeMoments();
	}

  /// <summary>deserialization constructor</summary>
  public WeibullDistribution(SerializationInfo si, StreamingContext ctx) 
  {
    // The deserialization path does not run the positivity checks; it only rebuilds the cached
    // moments.
    scale_ = si.GetDouble(scaleName_);
    shape_ = si.GetDouble(shapeName_);
    ComputeMoments();
  }

	/// <summary>Scale parameter of this Weibull</summary>
	public double Scale { 
		get { return scale_; } 
		set { 
			if ( value <= 0.0 ) {
				throw new InvalidArgumentException("Expected scale parameter fow "+
					"WeibullDistribution to be positive. Found <= 0");
			}
			else {
				scale_ = value;
				ComputeMoments();
			}
		} 
	}

	/// <summary>Shape parameter for this Weibull</summary>
	public double Shape { 
		get { return shape_; } 
		set { 
			if ( value <= 0.0 ) {
				throw new InvalidArgumentException("Expected shape parameter fow "+
					"WeibullDistribution to be positive. Found <= 0");
			}
			else {
				shape_ = value;
				ComputeMoments();
			}
		} 
	}

	/// <summary>Mean of the Weibull itself, a function of the shape and scale
	/// parameters.
	///</summary>
	/// <p>
	///<b>Note:</b>
	///  the mean is not simply equal to the shape parameter.
	///</p>
	public double Mean            { get { return mean_;     } }

	/// <summary>Variance of the distribution, computed in the constructor, a function
	/// of the shape and scale parameters</summary>
	public double Variance        { get { return variance_;     } }

	/// <summary>Kurtosis of the distribution, typically finite</summary>
	/// <p><see cref="ComputeKurtosis"/></p>
	public double Kurtosis        { get { return kurtosis_;     } }

	/// <summary>Skewness </summary>
 /// <p>Mathematically a simple function of the moments, but for this distribution
  /// the keen insight of the mathematician in solving the moment equations makes
  /// this a nicer presentation</p>
	public double Skewness        { get { return skewness_;     } }

	/// <summary>Cumlative distribution function</summary>
  /// <p>An expression exists for the CDF, making things very easy and quick to acquire</p>
	public override double CDF (double x) 
	{
		// Support is x > 0; zero and negatives have probability 0.
		if ( x <= 0.0 ) {
			return 0.0;
		}
		// CDF = 1 - exp(-(x/scale)^shape); scale 2, shape 1, x 2 gives 1 - e^-1, about 0.632.
		double temp = Math.Pow( x/scale_, shape_);
		return 1.0 - Math.Exp(-temp);
	}
	
	/// <summary>CDF inverse, or a critical value for a given probability</summary>
  /// <param name="p">Probability for which to return the critical value (x)</param>
	/// <returns><b>x</b></returns>
  /// <p>The simple form of the CDF, especially as written in the NMath help when one
  /// solves for X given P we know that the CDF inverse for the Weibull is pretty 
  /// simple as well.  Simple formulas are great when available, many statistical
  /// distributions have to invoke some iterative technique in order to do the
  /// calculation.</p>
  public override double InverseCDF(double p)
  {
    // Out-of-range probabilities give NaN rather than throwing.
    if (p > 1.0 || p < 0)
      return double.NaN;
    if (p == 1.0)
      return double.PositiveInfinity;
    if (p == 0.0)
      return 0;
    double recipArg = 1.0 / shape_;


    // Solves p = 1 - exp(-(x/scale)^shape) for x; scale 2, shape 1, p 0.5 gives 2·ln 2, about
    // 1.386.
    return Math.Abs(scale_ * Math.Pow( -Math.Log (1.0 - p),
			   recipArg));
  }
	
  /// <summary>Probability density function</summary>
  /// <p>As mentioned above the expression for the PDF is coupled to the CDF,
  /// and therefore quite simple to calculate</p>
  public override double PDF (double x) 
	{
    // Returns 0 at x = 0 itself, even when shape < 1 would send the formula to infinity there.
    if ( x <= 0.0 ) {
      return 0.0;
    }
    else {
			// pdf = (shape/scale)(x/scale)^(shape-1) exp(-(x/scale)^shape); shape 1 and scale 2 at
			// x 0 gives 0.5.
			return shape_ /scale_ * Math.Pow(x/scale_, shape_ - 1.0) * 
                  Math.Exp( -Math.Pow(x/scale_,shape_));	
		}
	}

  /// <summary>Add this object to the serialization info</summary>
  public override void GetObjectData(SerializationInfo si, StreamingContext ctx)
  {
    si.AddValue(scaleName_, scale_);
    si.AddValue(shapeName_, shape_);
  }

	///<summary> Create a new Weibull instance that is identical 
	/// to target instance.</summary>
  /// <p>Simplest of all timewise as this cloner is not a deep copy, and with 
  /// a couple of numbers to copy that just makes the thing basically a mem copy</p>
  public override object Clone() 
  { 
    return new WeibullDistribution(scale_, shape_); 
  }

	///<summary>Returns a string representation of the distribution</summary>
	public override string ToString()
	{
		return String.Format("Weibull distribution, shape = {0}, scale = {1}", 
 			shape_, scale_);
	}

	///<summary> Change scale and shape intelligently in one shot
  ///</summary>
  ///<param name="scale"> </param>
  ///<param name="shape"> </param>
	public void SetParameters(double scale, double shape)
	{
		if ( scale <= 0.0 ) {
			throw new InvalidArgumentException("Expected scale to be positive in "+
				"WeibullDistribution, found <= 0");
		}
		if ( shape <= 0.0 ) {
			throw new InvalidArgumentException("Expected shape to be positive in "+
				"WeibullDistribution, found <= 0");
		}
		scale_ = scale;
		shape_ = shape;
		ComputeMoments();
	}

  #region internal implementation details

	private void ComputeMoments()
	{
		// Mean = scale·Γ(1+1/shape); shape 1 gives the exponential mean, equal to scale.
		mean_          = scale_ * Gamma(1.0 + 1.0 / shape_);
		// Variance = scale²Γ(1+2/shape) - mean²; scale 1, shape 1 gives 2 - 1 = 1.
		variance_      = scale_ * scale_ * Gamma(1.0 + 2.0 / shape_) - mean_*mean_;
		double root    = Math.Sqrt(variance_);
		// Third central moment over σ³, built from E[X³] = scale³Γ(1+3/shape); shape 1 gives (6 -
		// 3 - 1)/1 = 2.
		skewness_      = ( Gamma(1.0 + 3.0 / shape_) * Math.Pow(scale_,3.0) - 3.0 * mean_ *
											 variance_ - Math.Pow(mean_,3.0) ) /
                      Math.Pow(root,3.0);
		kurtosis_      = ComputeKurtosis();
	}
	

	private static double Gamma(double x)
	{
		// Gamma comes from exponentiating log-gamma, which overflows to infinity for large
		// arguments, as happens when shape is very small.
		return Math.Exp( StatsFunctions.GammaLn(x) );
	}

	private static double GammaSqr(double x)
	{
		// the square of the Gamma function
		double temp = Gamma(x);
		return temp * temp;
	}


/// <summary>Compute the kurtosis of the specific Weibull</summary>
/// <returns>
/// That analytic formula for computing the kurtosis of a Weibull
/// distribution is:
/// <eq><pre>
/// -6g^4 + 12g_(1 + 2/s)g^2 - 3g_(1 + 2/s)^2 - 4gg_(1 + 3/s) + g_(1 + 4/s)
/// #sigma^4 = #frac{ -------------------------------------------------------}
///            #lbrace { g_(1+2/s)
///               #minus g^(2) #rbrace ^2
///
/// 
/// s = shape parameter
/// g = Gamma(1 + 1/s)
/// g_ = and underscore is the multiple argument gamma function.
///</pre>
///</eq>
///<see cref="StatsFunctions.GammaLn"/>
///</returns>
	private double ComputeKurtosis()
	{ 
		double s = shape_;
		double b = 1.0 / s;
		double d = 1.0 + b;
		double kurt = -6.0 * Math.Pow(Gamma(d),4.0) + 12.0 * GammaSqr(d) * Gamma( 1.0 + 2.0*b) - 
			3.0 * GammaSqr(1.0 + 2.0*b) - 4.0 * Gamma(d) * Gamma(1.0+3.0*b) + Gamma(1.0 + 4.0*b);
		// The denominator is (Γ(1+2/s) - Γ(1+1/s)²)², the variance over scale², so scale cancels
		// and kurtosis depends on shape alone.
		return kurt / Math.Pow( Gamma(1.0+2.0*b) - GammaSqr(d), 2.0);
	}

  #endregion

	#region private member data 


  
	private double scale_;
	private double shape_;
	private double mean_;
	private double variance_;
	private double skewness_;
	private double kurtosis_;
  #endregion
} // class Weibull

}
