/*
 * Models a lognormal distribution whose logarithm has mean mu and standard deviation sigma. Every
 * path that sets mu or sigma ends in ComputeMoments: the constructors, the property setters,
 * SetParameters and the deserialization constructor. ComputeMoments checks sigma and refreshes the
 * cached moments, the scale constants and the normal distribution used for quantiles. CDF, PDF and
 * InverseCDF read only those cached values, so any new mutator must also call ComputeMoments.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
    [Serializable()]
    public class LognormalDistribution : 
      ProbabilityDistribution, IRandomVariableMoments
    {
        // Constructors
        public LognormalDistribution(double mu, double sigma)
        {
            mu_ = mu;
            sigma_ = sigma;

            ComputeMoments();
        }

        public LognormalDistribution() :
            this( 0, 1 )
        {}

        public LognormalDistribution(SerializationInfo si, 
          StreamingContext ctx)
        {
            mu_ = si.GetDouble( muName );
            sigma_ = si.GetDouble( sigmaName );

            ComputeMoments();
        }

        // Properties
        public double Mu
        { 
            get { return mu_; }
            set
            {
                mu_ = value; 
                ComputeMoments();
            }
             
        }
        public double Sigma 
        { 
            get { return sigma_; }
            set 
            {
                // The check runs before assignment, so a rejected value leaves sigma_ and all
                // cached values unchanged.
                if ( value <= 0 ) 
                {
                    string msg = 
                      string.Format(
                        "Expected sigma > 0 in LognormalDistribution. "
                        + "Found sigma = {0}", value );

                    throw new InvalidArgumentException( msg );
                } 

                sigma_ = value; 
                ComputeMoments();
            }
        }

        public double Mean { get { return mean_; } }
        public double Kurtosis { get { return kurtosis_; } }
        public double Skewness { get { return skewness_; } }
        public double Variance { get { return variance_; } }

        // Set Parameters
        public void SetParameters( double mu, double sigma )
        {
            // Unlike the Sigma setter, these assignments happen before any check; ComputeMoments
            // is where a non-positive sigma is rejected.
            mu_ = mu;
            sigma_ = sigma;

            ComputeMoments();
        }

        // Distribution functions
        public override double CDF( double x )
        {
            // Scales ln x by sigma times √2 so it can feed the error function; for mu = 0, sigma =
            // 1 and x = 1 the argument is 0 and the result 0.5.
            double arg = (Math.Log(x)-mu_)/sigmaRoot2_;
            return 0.5 + 0.5*Erf( arg );

        }

        public override double InverseCDF( double p )
        {
            // Probabilities outside [0, 1] return NaN rather than throwing, and the two endpoints
            // map to the support bounds without calling the normal quantile.
            if ( p > 1 || p < 0 ) { return Double.NaN; }
            if ( p == 1 ) { return Double.PositiveInfinity; }
            if ( p == 0 ) { return 0; }

            // Because exp is increasing, the lognormal quantile is exp of the quantile of the
            // underlying normal.
            return Math.Exp(associatedNormal_.InverseCDF( p ));

        }

        public override double PDF( double x )
        {
            if ( x < 0 )
            {
                throw new InvalidArgumentException(
                  "Expected non-negative value for x in LognormalDistribution PDF" );
            }

            // Handled apart because Math.Log(0) is negative infinity; the density is taken as 0
            // there.
            if ( x == 0 ) { return 0; }

            double num1 = Math.Log(x) - mu_;
            double num2 = num1*num1;
            // For mu = 0, sigma = 1 and x = 1, num2 is 0, so f = 1/√(2π) ≈ 0.3989.
            double f = (1/(x*sigmaRoot2pi_))
                *Math.Exp( -num2/twoSigmaSqr_ );

            return f;
        }

        public override void GetObjectData( SerializationInfo si, 
          StreamingContext ctx )
        {
            // These keys must match the ones the deserialization constructor reads. Derived values
            // are not stored because ComputeMoments rebuilds them.
            si.AddValue( muName, mu_ );
            si.AddValue( sigmaName, sigma_ );
        }

        public override object Clone()
        {
            // Building from the two parameters recomputes every cached value instead of copying
            // them.
            return new LognormalDistribution( mu_, sigma_ );
        }

        public override string ToString()
        {
            return string.Format( "Lognormal distribution, mu = {0}, sigma = {1}",
              mu_, sigma_ );
        }

        /// <summary>
        /// Computes moment
        /// </summary>
        private void ComputeMoments()
        {
            if ( sigma_ <= 0)
            {
                string msg = 
                  string.Format(
                    "Expected sigma > 0 in LognormalDistribution. "
                    + "Found sigma = {0}", sigma_ );

                throw new InvalidArgumentException( msg );
            }

            double s2 = sigma_*sigma_;
            double es2 = Math.Exp(s2);

            // With mu = 0 and sigma = 1, mean = e^0.5 ≈ 1.6487 and variance = (e − 1)·e ≈ 4.6708.
            mean_ = Math.Exp(mu_ + s2/2);
            variance_ = (es2 - 1)*Math.Exp( 2*mu_ + s2);
            skewness_ = (es2 + 2)*Math.Sqrt(es2 - 1);
            // Subtracting 6 gives the excess kurtosis, relative to a normal distribution.
            kurtosis_ = Math.Exp(4*s2) + 2*Math.Exp(3*s2) + 3*Math.Exp(2*s2) - 6; 

            twoSigmaSqr_ = 2*s2;
            sigmaRoot2pi_ = sigma_*root2pi;
            sigmaRoot2_ = sigma_*Math.Sqrt(2);

            // Built from mu and sigma squared; InverseCDF relies on it being kept in step with the
            // parameters.
            associatedNormal_ = new NormalDistribution( mu_, sigma_*sigma_ );
        }

        private static double Erf( double x )
        {
          // IncompleteGamma sees only x*x, so the sign of x is put back to make the result odd in
          // x.
          return x < 0 ? -StatsFunctions.IncompleteGamma( 0.5, x*x ) :
            StatsFunctions.IncompleteGamma( 0.5, x*x ); 
        }

        // Fields
        private double mu_;
        private double sigma_;
        private double sigmaRoot2pi_;
        private double sigmaRoot2_;
        private double twoSigmaSqr_;

        private double mean_;
        private double variance_;
        private double skewness_;
        private double kurtosis_;

        private NormalDistribution associatedNormal_;

        private const string muName = "Mu";
        private const string sigmaName = "Sigma";

        /// <summary>
        /// √(2π) ≈ 2.5066, computed once and scaled by sigma in ComputeMoments for the PDF.
        /// </summary>
        private static readonly double root2pi = 
          Math.Sqrt(2*Math.PI);
    }
}
