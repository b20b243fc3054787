#region Using directives

using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

#endregion

namespace CenterSpace.NMath.Stats
{
	/// <summary>
	/// PLS2 implements PLS2 regression: several responses, the columns of Y, on the
	/// predictors in the columns of X.
	/// </summary>
	[Serializable]
	public class PLS2 : ICloneable, ISerializable
	{
		private const string calculatorName_ = "calculator";
		private const string numComponentsName_ = "numComponents";
		private const string XName_ = "X";
		private const string YName_ = "Y";
		/// <summary>
		/// The calculator a PLS2 uses when none is given; each such PLS2 gets its own copy.
		/// </summary>
		public static IPLS2Calc DEFAULT_CALCULATOR = new PLS2NipalsAlgorithm();

		/// <summary>
		/// Construct a PLS2 object with the given calculator and fit it.
		/// </summary>
		public PLS2( IPLS2Calc calculator, DoubleMatrix X, DoubleMatrix Y, int numComponents )
		{
			calculator_ = calculator;
			X_ = X;
			Y_ = Y;
			numComponents_ = numComponents;
			// Failures are reported through IsGood and Message.
			calculator_.Calculate( X, Y, numComponents );
		}

		/// <summary>
		/// Construct a PLS2 object with a copy of the default calculator and fit it.
		/// </summary>
		public PLS2( DoubleMatrix X, DoubleMatrix Y, int numComponents )
			: this( (IPLS2Calc)DEFAULT_CALCULATOR.Clone(), X, Y, numComponents )
		{ }

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		public PLS2( SerializationInfo si, StreamingContext ctx )
		{
			calculator_ = (IPLS2Calc)si.GetValue( calculatorName_, typeof( IPLS2Calc ) );
			numComponents_ = si.GetInt32( numComponentsName_ );
			X_ = (DoubleMatrix)si.GetValue( XName_, typeof( DoubleMatrix ) );
			Y_ = (DoubleMatrix)si.GetValue( YName_, typeof( DoubleMatrix ) );
		}

		private PLS2() { }

		/// <summary>
		/// True if the calculation succeeded.
		/// </summary>
		public bool IsGood
		{
			get { return calculator_.IsGood; }
		}

		/// <summary>
		/// The calculator's message about the last calculation.
		/// </summary>
		public string Message
		{
			get { return calculator_.Message; }
		}

		/// <summary>
		/// The number of components of the model.
		/// </summary>
		public int NumComponents
		{
			get { return numComponents_; }
		}

		/// <summary>
		/// The calculator that holds the model.
		/// </summary>
		public IPLS2Calc Calculator
		{
			get { return calculator_; }
		}

		/// <summary>
		/// The predictor matrix, one sample per row.
		/// </summary>
		public DoubleMatrix X
		{
			get { return X_; }
		}

		/// <summary>
		/// The response matrix, one sample per row.
		/// </summary>
		public DoubleMatrix Y
		{
			get { return Y_; }
		}

		/// <summary>
		/// Predicts the responses of one sample.
		/// </summary>
		public DoubleVector Predict( DoubleVector z )
		{
			return calculator_.Predict( z );
		}

		/// <summary>
		/// Predicts the responses of the samples in the rows of Z.
		/// </summary>
		public DoubleMatrix Predict( DoubleMatrix Z )
		{
			return calculator_.Predict( Z );
		}

		/// <summary>
		/// Creates a deep copy.
		/// </summary>
		public object Clone()
		{
			PLS2 newPLS2 = new PLS2();
			newPLS2.calculator_ = (IPLS2Calc)calculator_.Clone();
			newPLS2.numComponents_ = numComponents_;
			newPLS2.X_ = (DoubleMatrix)X_.Clone();
			newPLS2.Y_ = (DoubleMatrix)Y_.Clone();
			return newPLS2;
		}

		/// <summary>
		/// Implements <see cref="ISerializable"/>.
		/// </summary>
		public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
		{
			si.AddValue( calculatorName_, calculator_, typeof( IPLS2Calc ) );
			si.AddValue( numComponentsName_, numComponents_ );
			si.AddValue( XName_, X_, typeof( DoubleMatrix ) );
			si.AddValue( YName_, Y_, typeof( DoubleMatrix ) );
		}

		private int numComponents_ = 0;
		private IPLS2Calc calculator_;
		private DoubleMatrix X_;
		private DoubleMatrix Y_;
	}
}
