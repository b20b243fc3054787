#region Using directives

using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Stats;

#endregion

namespace CenterSpace.NMath.Stats
{
	/// <summary>
	/// PLS1 implements PLS1 regression.
	/// </summary>
	[Serializable]
	public class PLS1 : ICloneable, ISerializable
	{
		private const string calculatorName_ = "calculator";
		private const string numComponentsName_ = "numComponents";
		private const string XName_ = "X";
		private const string yName_ = "y";
		/// <summary>
		/// Template for every PLS1 created without a calculator; each such PLS1 receives its own
		/// copy of this calculator.
		/// </summary>
		public static IPLS1Calc DEFAULT_CALCULATOR = new PLS1NipalsAlgorithm();
		
		/// <summary>
		/// Construct an empty PLS1 object.
		/// </summary>
		public PLS1()
			: this( (IPLS1Calc)DEFAULT_CALCULATOR.Clone() )
		{ }

		/// <summary>
		/// Construct an empty PLS1 object.
		/// </summary>
		public PLS1( IPLS1Calc calculator )
		{
			calculator_ = calculator;
		}

		/// <summary>
		/// Construct a PLS1 object based on the passed in PLS1 calculator.
		/// </summary>
		public PLS1( IPLS1Calc calculator, DoubleMatrix X, DoubleVector y, int numComponents )
		{
			calculator_ = calculator;
			X_ = X;
			y_ = y;
			numComponents_ = numComponents;
			// The regression runs right away; failures are reported through IsGood and Message,
			// not as exceptions thrown here.
			calculator_.Calculate( X, y, numComponents );

		}

		/// <summary>
		/// Construct a PLS1 object based on the passed in NIPALS PLS1 calculator.
		/// </summary>
		public PLS1( DoubleMatrix X, DoubleVector y, int numComponents )
			: this( (IPLS1Calc)DEFAULT_CALCULATOR.Clone(), X, y, numComponents )
		{ }

		/// <summary>
		/// Constructor for use in deserialization
		/// <param name="si">The serialization info.</param>
		/// <param name="ctx">This streaming context.</param>
		/// </summary>
		public PLS1( SerializationInfo si, StreamingContext ctx )
		{
			// The calculator is restored without calling Calculate again, so its restored state
			// must already match X and y.
			calculator_ = (IPLS1Calc)si.GetValue( calculatorName_, typeof( IPLS1Calc ) );
			numComponents_ = si.GetInt32( numComponentsName_ );
			X_ = (DoubleMatrix)si.GetValue( PLS1.XName_, typeof(DoubleMatrix) );
			y_ = (DoubleVector)si.GetValue( PLS1.yName_, typeof(DoubleVector) );
		}

		/// <summary>
		/// Returns true if the regression calculation was successful and false otherwise.
		/// </summary>
		public bool IsGood
		{
			get
			{
				return calculator_.IsGood;
			}
		}

		/// <summary>
		/// Returns the status message from the regression calculation.
		/// </summary>
		public string Message
		{
			get
			{
				return calculator_.Message;
			}
		}

		/// <summary>
		/// Gets and sets the number of components to use in the regression calculation.
		/// </summary>
		public int NumComponents
		{
			get
			{
				return numComponents_;
			}
			set
			{
				numComponents_ = value;
				// Every assignment re-runs the full regression with the stored X and y; before any
				// data is set these are null.
				calculator_.Calculate( X_, y_, numComponents_ );
			}
		}

		/// <summary>
		/// Gets and sets the PLS1 calculation algorithm.
		/// </summary>
		public IPLS1Calc Calculator
		{
			get
			{
				return calculator_;
			}
			set
			{
				calculator_ = value;
				// Recalculates only when data and a positive component count already exist, so
				// setting a calculator on an empty object has no effect.
				if ( (X_ != null) && (y_ != null) && (numComponents_ > 0) )
				{
					calculator_.Calculate( X_, y_, numComponents_ );
				}
			}
		}

		/// <summary>
		/// Returns the predictor matrix
		/// </summary>
		public DoubleMatrix PredictorMatrix
		{
			get
			{
				return X_;
			}
		}

		/// <summary>
		/// Returns the response vector
		/// </summary>
		public DoubleVector ResponseVector
		{
			get
			{
				return y_;
			}
		}
		/// <summary>
		/// Calculate perform PLS1 regression on the given matrices and with the given number of components.
		/// </summary>
		public void Calculate( DoubleMatrix X, DoubleVector y, int numComponents )
		{
			X_ = X;
			y_ = y;
			numComponents_ = numComponents;
			calculator_.Calculate( X, y, numComponents );
		}

		/// <summary>
		/// Calculate perform PLS1 regression on the given matrices and with the given number of components.
		/// </summary>
		public void Calculate( DataFrame X, DoubleVector y, int numComponents )
		{
			Calculate( X.ToDoubleMatrix(), y, numComponents );
		}


		/// <summary>
		/// Allow deep copy
		/// </summary>
		public object Clone()
		{
			// Throws if X_ or y_ is null, which is the case for an object created by an empty
			// constructor.
			PLS1 newPLS1 = new PLS1();
			newPLS1.calculator_ = (IPLS1Calc)calculator_.Clone();
			newPLS1.numComponents_ = numComponents_;
			newPLS1.X_ = (DoubleMatrix)X_.Clone();
			newPLS1.y_ = (DoubleVector)y_.Clone();
			return newPLS1;
		}

		/// <summary>
		/// Implements ISerializable.GetObjectData to support serialization.
		/// </summary>
		/// <param name="si">The serialization info.</param>
		/// <param name="ctx">This streaming context.</param>
		public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			// Property names must match the deserialization constructor.
			si.AddValue( calculatorName_, calculator_, typeof( IPLS1Calc ) );
			si.AddValue( numComponentsName_, numComponents_ );
			si.AddValue( XName_, X_, typeof(DoubleMatrix) );
			si.AddValue( yName_, y_, typeof(DoubleVector) );
		}

		/// <summary>
		/// Apply the PLS1 model to predict the response value based on the single
		/// predictor vector.
		/// </summary>
		public double Predict( DoubleVector x )
		{
			// Uses the model fitted by the current calculator.
			return calculator_.Predict( x );
		}

		/// <summary>
		/// Apply the PLS1 model to predcit the vector of response variables.
		/// </summary>
		public DoubleVector Predict( DoubleMatrix Z )
		{
			return calculator_.Predict( Z );
		}

		private int numComponents_ = 0;
		private IPLS1Calc calculator_;
		private DoubleMatrix X_;
		private DoubleVector y_;
	}
}
