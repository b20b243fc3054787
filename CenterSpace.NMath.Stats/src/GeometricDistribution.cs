using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
    /// <summary>
    /// The Geometric Distribution class.
    /// </summary>
    [Serializable]
    public class GeometricDistribution : ProbabilityDistribution,
                                         IRandomVariableMoments
    {
        #region Instance Variables

        /// <summary>
        /// p_ always lies in (0, 1] because it is only assigned through P, which also refreshes the
        /// cached moments.
        /// </summary>
        private double p_;
        private double mean_, variance_, skewness_, kurtosis_;

        #endregion Instance Variables

        #region Constructors

        /// <summary>
        /// Constructs a geometric distribution with 0 &lt; <c>p</c> &lt;= 1.
        /// </summary>
        /// <param name="p">Probability of success.</param>
        public GeometricDistribution( double p )
        {
            // Assigning through P applies the range check and fills the cached moments. Writing p_
            // directly would leave the mean, variance, skewness and kurtosis at zero.
            P = p;
        }


        /// <summary>
        /// Creates an instance of a GeometricDistribution.
        /// </summary>
        /// <param name="si">SerializationInfo</param>
        /// <param name="ctx">StreamingContext.</param>
        /// <remarks>
        /// This constructor is required for deserialization of 
        /// saved distributions.
        /// </remarks>
        public GeometricDistribution( SerializationInfo si, StreamingContext ctx )
        {
            // Only P is saved, so the moments are rebuilt through the setter. A stored value
            // outside (0, 1] throws here.
            P = si.GetDouble( pName_ );
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the probability of success.
        /// </summary>
        public double P
        {
            get { return p_; }
            set
            {
                // p = 1 is allowed and means the first trial always succeeds, giving mean 0. p = 0
                // is rejected because the mean and variance divide by p.
                if ( value <= 0.0 || value > 1.0 )
                {
                    throw new InvalidArgumentException(
                        "Expected 0 < p <= 1 in GeometricDistribution" );
                }

                p_ = value;
                // This must follow the assignment because ComputeMoments reads p_.
                ComputeMoments();
            }
        }


        /// <summary>
        /// Gets the mean of this distribution.
        /// </summary>
        public double Mean
        {
            get { return mean_; }
        }

        /// <summary>
        /// Gets the variance of this distribution.
        /// </summary>
        public double Variance
        {
            get { return variance_; }
        }



        /// <summary>
        /// Gets the kurtosis of this distribution.
        /// </summary>
        public double Kurtosis
        {
            get { return kurtosis_; }
        }


        /// <summary>
        /// Gets the skewness of this distribution.
        /// </summary>
        public double Skewness
        {
            get { return skewness_; }
        }

        #endregion Public Properties 

        #region Probability Functions

        /// <summary>
        /// Computes the cumulative distribution function (CDF) at <c>x</c> of this
        /// distribution.
        /// </summary>
        /// <remarks>
        /// The cumulative distribution function (CDF) is defined as
        /// <img src="../graphics/gCDF.gif" />
        /// <img src="../graphics/gCdfGeo.gif" />,
        /// where f(x') is the probability density of this distribution at x' and
        /// f(x') is identically 0 for x &lt; 0.
        /// </remarks>
        /// <param name="x">Point to evaluate cdf at.</param>
        /// <returns>The cdf at <c>x</c> of this distribution.</returns>
        public override double CDF( double x )
        {
            if ( x < 0.0 )
            {
                throw new InvalidArgumentException(
                    "Expected x >= 0 in GeometricDistribution CDF" );
            }

            // A fractional x counts as its floor. For p = 0.5 and x = 1.7, k = 1 and the result is
            // 1 - 0.5^2 = 0.75, the chance of at most one failure before the first success.
            int k = (int) Math.Floor( x );
            return 1.0 - Math.Pow( 1.0 - p_, (double) ( k + 1 ) );
        }


        /// <summary>
        /// Computes the value of the inverse of the cumulative distribution function (CDF)
        /// at <c>p</c> of this distribution.
        /// </summary>
        /// <remarks>
        /// The cumulative distribution function (CDF) is defined as
        /// <img src="../graphics/gCDF.gif" />
        /// <img src="../graphics/gCdfGeo.gif" />,
        /// where f(x') is the probability density of this distribution at x' and
        /// f(x') is identically 0 for x &lt; 0.  Formally, the value of the inverse,
        /// also called the percent point function, is a value x', such that
        /// P(X &lt;=x') = p.  If the this distribution is continuous then the inverse
        /// cdf will have a unique value.  If, however, this distribution is discrete,
        /// there may be no x' such that P(X &lt;= x') = p exactly, so inverseCDF will
        /// return an interval of values. To take account of this difference,
        /// inverseCDF uses the following convention.
        /// <para>
        /// Let x' be the infimum over all values of the support of this distribution
        /// of points  x such that  P(X &lt;= x) = p, and let x'' be the supremum
        /// over all values of the support of this distribution of points x such that
        /// P(X &lt;= x) = p.  Then inverseCDF returns x' if this distribution is
        /// continuous, and returns x'' if the distribution is discrete.
        /// </para>
        /// </remarks>
        /// <param name="p">Probability.</param>
        /// <returns>The inverse of the cumulative distribution function at 
        /// <c>p</c> of this distribution.</returns>
        public override double InverseCDF( double p )
        {
            if ( p < 0.0 )
            {
                throw new InvalidArgumentException(
                    "Expected probability p >= 0 in GeometricDistribution InverseCDF" );
            }

            // Handle degenerate cases
            if ( p <= p_ )
            {
                // CDF(0) equals p_, so any probability up to p_ is reached at 0. For p_ = 0.3 and
                // p = 0.2 the result is 0.
                return 0.0;
            }
            else if ( p == 1.0 )
            {
                // The CDF only approaches 1, so no finite point reaches it. When p_ = 1 the branch
                // above has already returned 0 for p = 1, so Log(0)/Log(0) is never evaluated.
                return Double.PositiveInfinity;
            }

            // General case
            double x = Math.Log( 1.0 - p ) / Math.Log( 1.0 - p_ ) + 1.0;
            // x is ln(1-p)/ln(1-p_) + 1, and subtracting 1 below undoes the +1, so the result is
            // floor(ln(1-p)/ln(1-p_)). For p_ = 0.5 and p = 0.8, ln(0.2)/ln(0.5) = 2.32, so the
            // result is 2. CDF(2) = 0.875 reaches 0.8 and CDF(1) = 0.75 does not.
            int k = (int) Math.Floor( x );
            int val = k - 1;
            // A negative result is clamped to 0, the lowest point of the support.
            return val < 0 ? 0 : val;
        }


        /// <summary>
        /// Computes the value of the probability density function (PDF) at <c>x</c> 
        /// of this distribution.
        /// </summary>
        /// <remarks>
        /// The probability density function (pdf) is defined as
        /// <img src="../graphics/gPdfGeo.gif" />
        /// for x &gt;= 0; and 0 for x &lt; 0.
        /// </remarks>
        /// <param name="x">Point to evaluate pdf at.</param>
        /// <returns>The pdf at <c>x</c> of this distribution.</returns>
        public override double PDF( double x )
        {
            if ( x < 0.0 )
            {
                throw new InvalidArgumentException(
                    "Expected x >= 0 in GeometricDistribution PDF" );
            }

            // A non-integer x gets the mass of floor(x). For p = 0.25 and x = 2.9 the result is
            // 0.25 * 0.75^2 = 0.140625.
            int k = (int) Math.Floor( x );
            return p_ * Math.Pow( 1.0 - p_, k );
        }
        #endregion Probability Functions

        #region Serialization
        /// <summary>
        /// Serializes a GeometricDistribution to a stream.
        /// </summary>
        /// <param name="si">SerializationInfo.</param>
        /// <param name="ctx">StreamingContext.</param>
        /// <remarks>
        /// The data is serialized to a binary format.
        /// </remarks>
        public override void GetObjectData( SerializationInfo si,
                                            StreamingContext ctx )
        {
            // This key must match the one read by the deserialization constructor.
            si.AddValue( pName_, p_ );
        }
        #endregion Serialization

        #region Cloning
        /// <summary>
        /// Creates a deep copy of this GeometricDistribution.
        /// </summary>
        /// <returns>A copy of this GeometricDistribution.</returns>
        public override object Clone()
        {
            // Building through the constructor re-runs the range check and recomputes the moments.
            return new GeometricDistribution( p_ );
        }
        #endregion Cloning

        #region ToString
        /// <summary>
        /// Writes values of this distribution to a string in human-readable
        /// format.
        /// </summary>
        /// <returns>A string containing this distribution's values.</returns>
        public override string ToString()
        {
            return String.Format( "Geometric Distribution, p = {0}",
                                  p_ );
        }
        #endregion ToString

        #region Private Members

        /// <summary>
        /// These are the moments for the number of failures before the first success. With p_ = 1,
        /// 1 - p_ is zero, so skewness and kurtosis come out as positive infinity in double
        /// arithmetic.
        /// </summary>
        private void ComputeMoments()
        {
            // For p = 0.25 the mean is 3 and the variance is 12.
            mean_ = ( 1.0 - p_ ) / p_;
            variance_ = ( 1.0 - p_ ) / ( p_ * p_ );
            skewness_ = ( 2.0 - p_ ) / Math.Sqrt( 1.0 - p_ );
            kurtosis_ = 6.0 + ( p_ * p_ / ( 1.0 - p_ ) );
        }

        #endregion Private Members

        #region Names for Serialization

        /// <summary>
        /// Changing this name makes previously saved streams unreadable by the deserialization
        /// constructor.
        /// </summary>
        private const string pName_ = "P";

        #endregion Names for Serialization
    }
}
