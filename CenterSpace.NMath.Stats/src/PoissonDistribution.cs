using System;
using System.Windows.Forms;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
	/// <summary>
	/// Represents a poisson probability distribution where the single parameter
	/// (Lambda) represents the average number of events in any unit of time or
	/// space. The coefficient Lambda must be &gt; 0.
	/// </summary>
	[Serializable]
	public class PoissonDistribution : ProbabilityDistribution, IRandomVariableMoments
	{
		#region Constructors

		/// <summary>
		/// Construct a Poisson probability distribution object with
		/// <paramref name="lambda"/> 
		/// corresponding to the average number of events in a unit of time 
		/// or space.
		/// </summary>
		/// <param name="lambda">Average number of events per time or space.</param>
		public PoissonDistribution( double lambda )
		{
			// Goes through the Mean setter so a non-positive lambda throws at construction.
			this.Mean = lambda;
		}

		/// <summary>
		/// Constructor for use in deserialization. 
		/// </summary>
		/// <param name="si">The serialization info.</param>
		/// <param name="ctx">This streaming context.</param>
		public PoissonDistribution( System.Runtime.Serialization.SerializationInfo si,
			System.Runtime.Serialization.StreamingContext ctx )
		{
			// Writes the field directly and skips the positive check, so a stored value is not
			// validated again.
			this.mean_ = si.GetDouble(meanName_);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets and sets lambda the mean of the distribution.
		/// </summary>
		/// <value>Mean of the distribution.</value >
		public double Mean
		{
			get
			{
				return mean_;
			}
			set
			{
				// Zero is rejected as well, since the log of the mean in PDF and the reciprocals
				// in Skewness and Kurtosis need it to be strictly positive.
				if (value <= 0)
				{
					string message = string.Format(
						"Expected mean > 0 in PoissonDistribution. " +
						"Found mean = {0}", value );
					throw new InvalidArgumentException( message );
				}
				mean_ = value;
			}
		}

		/// <summary>
		/// Returns the variance of the distribution.
		/// </summary>
		/// <value>Variance of the distribution.</value>
		/// <remarks>The associated probability distribution may not have a well
		/// defined variance, <see cref="HasVariance"/>.
		/// </remarks>
		public double Variance
		{
			get
			{
				// For a Poisson distribution the variance equals lambda, so both properties read
				// and write the same field.
				return mean_;
			}
			set
			{
				if (value <= 0)
				{
					string message = string.Format(
						"Expected variance > 0 in PoissonDistribution. " +
						"Found variance = {0}", value );
					throw new InvalidArgumentException( message );
				}
				// Setting the variance also changes the mean.
				mean_ = value;
			}
		}

		/// <summary>
		/// Returns the skewness of the distribution.
		/// </summary>
		/// <value>Skewness of the distribution.</value>
		/// <remarks>The associated probability distribution may not have a well
		/// defined skewness, <see cref="HasSkewness"/>.
		/// </remarks>
		public double Skewness
		{
			get
			{
				// Skewness is 1/sqrt(lambda); for lambda = 4 it is 0.5.
				return 1 / Math.Sqrt(mean_);
			}
		}

		/// <summary>
		/// Returns the kurtosis of the distribution.
		/// </summary>
		/// <value>Kurtosis of the distribution.</value>
		/// <remarks>The associated probability distribution may not have a well
		/// defined kurtosis, <see cref="HasKurtosis"/>.
		/// </remarks>
		public double Kurtosis
		{
			get
			{
				// Excess kurtosis is 1/lambda; for lambda = 4 it is 0.25.
				return 1 / mean_;
			}
		}

		#endregion
	
		#region Probability distribution functions

		/// <summary>
		/// The Probability Distribution Function (PDF) of a  
		/// <see cref="Poisson"/> distribution.
		/// </summary>
		/// <param name="x">The input parameter.</param>
		/// <returns>The value of the PDF at <paramref name="x"/>.</returns>
		public override double PDF( double x )
		{
			// Only non-negative whole numbers carry mass; 2.5 gives n = 2, which differs from x,
			// so the result is 0.
			int n = (int)Math.Floor(x);
			if (x < 0 || n != x)
				return 0;

			// Worked in logs, using ln(n!) = GammaLn(n+1), so large n does not overflow. For
			// lambda = 2 and x = 1: exp(ln2 - 2) = 2e^-2, about 0.2707.
			double logPDF = (n * Math.Log(mean_) - mean_
				- StatsFunctions.GammaLn(n + 1) );
			return Math.Exp(logPDF);
		}

		/// <summary>
		/// The Cumulative Distribution Function (CDF) of a <see cref="Poisson"/>
		/// distribution.
		/// </summary>
		/// <param name="x">The input parameter.</param>
		/// <returns>The value of the CDF at <paramref name="x"/>.</returns>
		public override double CDF( double x )
		{
			if (x < 0 )
				return 0;

			// A non-integer x counts as its floor, so CDF(2.7) equals CDF(2).
			double nf = Math.Floor(x);
			// The closed forms for 0 and 1 bypass the incomplete gamma; for lambda = 1, CDF(1) =
			// 2e^-1, about 0.7358.
			if (nf == 0)
				return Math.Exp(-mean_);
			else if (nf == 1)
				return Math.Exp(-mean_) * (1 + mean_);
			else
				return 1 - StatsFunctions.IncompleteGamma(nf + 1, mean_);
		}

		/// <summary>
		/// Calculates the inverse CDF of a given probability.
		/// </summary>
		/// <param name="p">Probability to evaluate.</param>
		/// <returns>The value of the inverse CDF at <paramref name="p"/>.</returns>
		public override double InverseCDF( double p )
		{
			// A probability outside [0,1] gives NaN instead of throwing.
			if ((p > 1) || (p < 0))
			{
				return double.NaN;
			}
			if (p == 1)
			{
				return double.PositiveInfinity;
			}
			if (p == 0)
			{
				return 0;
			}

			// start the search at the ceiling of the mean
			int meanceil = (int)Math.Ceiling(mean_);
			int delta;
			int c, lb;
			// A mean of 0.3 starts the search at 1.
			int x = meanceil;

			double px = CDF(x);

			if (px == p) return x;

			// figure out whether to search right or left

			if (px > p)
			{
				// CDF at the start already exceeds p, so the answer lies in [0, x].
				c = x;
				lb = 0;
			}
			else
			{
				// Steps right by twice the ceiling of the mean until the CDF reaches p; lambda = 3
				// gives steps of 6, so x runs 3, 9, 15 and so on.
				delta = 2 * meanceil;
				while (px < p)
				{
					x += delta;
					px = CDF(x);
				}
				c = x;
				// The last step is what brought the CDF up to p, so the answer lies between x -
				// delta and x.
				lb = x - delta;
			}

			double ans = InverseCdfUsingBracket(p, lb, c);
			int ansfloor = (int)Math.Floor(ans);
			// Values within epsilon above a whole number are taken as that number; otherwise the
			// answer is rounded up, because the inverse CDF of a discrete law is the smallest
			// integer k with CDF(k) >= p.
			if (ans - ansfloor < ProbabilityDistribution.MACHINE_EPSILON) return ansfloor;
			else
				return Math.Ceiling(ans);
		}

		#endregion

		#region ISerializable Members
		/// <summary>
		/// Implements ISerializable to support serialization.
		/// </summary>
		/// <param name="si">The serialization info.</param>
		/// <param name="ctx">This streaming context.</param>
		public override void GetObjectData( System.Runtime.Serialization.SerializationInfo si,
			System.Runtime.Serialization.StreamingContext ctx )
		{
			si.AddValue( meanName_, mean_ );
		}
		#endregion

		#region ICloneable Members
		/// <summary>
		/// Creates a deep copy of this poisson distribution.
		/// </summary>
		/// <returns>A deep copy of this poisson distribution.</returns>
		public override object Clone()
		{
			// Only lambda is stored, so building a new instance is a full copy.
			return new PoissonDistribution( mean_ );
		}
		#endregion


		#region Public methods
		/// <summary>
		/// Returns a string representation of this Poisson distribution
		/// </summary>
		public override string ToString()
		{
			string str = string.Format( "Poisson distribution, lambda = {0}", mean_ );
			return str;
		}
		#endregion

		#region Fields
		private double mean_;
		private const string meanName_ = "mean";
		#endregion
	}
}
