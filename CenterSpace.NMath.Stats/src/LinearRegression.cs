using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

[assembly: CLSCompliant(true)]

namespace CenterSpace.NMath.Stats
{
  /// <summary><para>
  /// Encapsulates a general linear model and provides linear regression
  /// functionality.
  /// </para><para>
  /// A <c>LinearRegression</c> object has two internal
  /// data structures: a regression matrix and an observation vector. These
  /// data are used to solve the underlying linear regression problem. The
  /// regression matrix is constructed from the values of the predictor
  /// variables and must contain a row of observed values for each observation
  /// paired with the observation vector. The user can construct this
  /// structure directly, or <i>inherit</i> one from a <b>DataFrame</b> or
  /// <b>DoubleMatrix</b>.  
  /// </para></summary>
  /// <remarks>
  /// <para>
  /// The predictor variables used to generated the regression matrix can be
  /// analyzed with the <b>Anova</b> class. The relationships
  /// between the predictors and between the observations and the individual
  /// predictors can be examined with <b>Correlation</b>.
  /// </para>
  /// <para>
  /// A <c>LinearRegression</c> object can be serialized using the
  /// standard built-in .NET serialization mechanism.  
  /// </para>
  ///
  /// </remarks>
  [Serializable]
  public class LinearRegression :  ICloneable, ISerializable
  {
    /// <summary>
    /// The key strings below name the serialized fields. The serialization constructor and
    /// GetObjectData must use the same names, so renaming one breaks reading previously saved
    /// objects.
    /// </summary>
    private const string regressionCalcName_        = "regressionCalc";
    private const string isGoodName_                = "isGood";
    private const string errorMsgName_              = "errorMessage";
    private const string regressionMatrixName_      = "regressionMatrix";
    private const string regressionDataName_        = "regressionData";
    private const string regMatRowSliceStartName_   = "regMatRowSliceStartName";
    private const string regMatRowSliceNumName_     = "regMatRowSliceNumName";
    private const string regMatRowSliceStrideName_  = "regMatRowSliceStrideName";
    private const string regMatColSliceStartName_   = "regMatColSliceStartName";
    private const string regMatColSliceNumName_     = "regMatColSliceNumName";
    private const string regMatColSliceStrideName_  = "regMatColSliceStrideName";
    private const string observationDataName_       = "observationData";
    private const string observationsName_          = "observations";
    private const string parametersName_            = "parameters";
    private const string hasInterceptName_          = "hasIntercept";
    private const string rowResizeIncrementName_    = "rowResizeIncrement";
    private const string colResizeIncrementName_    = "colResizeIncrement";
    private const string yHatName_                  = "yHat";
    private const string residualsName_             = "residuals";
    private const string depStdDevName_             = "depStdDev";
    private const string indStdDevName_             = "indStdDev";

    /// <summary>
    /// The instance holds two layers of data. regressionData_ and observationData_ are oversized
    /// backing stores with spare rows and columns, and regressionMatrix_ and observations_ are
    /// views cut from them by regMatRowSlice_ and regMatColSlice_. Every mutator writes into the
    /// backing store, adjusts a slice, and then re-takes the view.
    /// </summary>
    private bool isGood_;
    private string errorMessage_;
    private DoubleMatrix regressionData_;
    private DoubleMatrix regressionMatrix_;
    private Slice regMatRowSlice_;
    private Slice regMatColSlice_;
    private DoubleVector observationData_;
    private DoubleVector observations_;
    private DoubleVector parameters_;
    private DoubleVector yHat_;
    private DoubleVector residuals_;
    private double depStdDev_;
    private DoubleVector indStdDev_;
    /// <summary>
    /// Overwritten by every public constructor except the parameterless one, which Clone relies on
    /// and then replaces.
    /// </summary>
    private IRegressionCalculation regressionCalculator_ = new QRRegressionCalculation();
    private bool hasIntercept_ = false;
    private int rowResizeIncrement_ = 10;
    private int colResizeIncrement_ = 10;
    /// <summary>
    /// Cache for the inverse of X transpose X. It is filled lazily by XTXInv and reset to null only
    /// in RecalculateParameters.
    /// </summary>
    private DoubleMatrix XTXInv_ = null;
    
    
    /// <summary>
    /// Used by Clone as a blank shell. Passing empty data leaves the model with zero rows and
    /// columns, empty parameters and IsGood false.
    /// </summary>
    public LinearRegression() 
    { 
      // The initial capacity is one increment in each direction, so the first additions need no
      // resize.
      regressionData_ = new DoubleMatrix( rowResizeIncrement_, colResizeIncrement_ );
      observationData_ = new DoubleVector( rowResizeIncrement_ );
      DoubleMatrix m = new DoubleMatrix( 0, 0 );
      DoubleVector v = new DoubleVector( 0 );
      SetRegressionData( m, v );
    }
    
    /// <overloads>
    /// The <c>LinearRegression</c> constructor is overloaded.
    /// </overloads>
    /// <summary>
    /// Constructs a <c>LinearRegression</c> object.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a data frame and
    /// the index of the observation.  The remaining columns are used to
    /// for the regression matrix matrix.
    /// </para>
    /// <para>
    /// No intercept parameter is added.  Multicollinearity detection
    /// is turned on and the tolerance is set to the default setting.
    /// The Regresion will use the default <b>IRegressionCalculation</b>
    /// algorithm.
    /// </para>
    /// </remarks>
    /// <param name="data">A <c>DataFrame</c></param>
    /// <param name="observationIndex">Index of the observation variable
    /// in the data frame.</param>
    public LinearRegression(
      DataFrame data, 
      int observationIndex 
    ) : this( 
          data, 
          observationIndex, 
          (IRegressionCalculation) DEFAULT_REGRESSION_CALCULATION.Clone() 
        )  {} 

    /// <summary>
    /// Constructs a <c>LinearRegression</c> problem from a data frame, an
    /// observation index and add intercept flag.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a data frame and
    /// the index of the observation.  The remaining columns are used to
    /// for the regression matrix matrix.
    /// </para>
    /// <para>
    /// Multicollinearity detection is turned on and the tolerance is set to 
    /// the default setting.  The Regresion will use the default 
    /// <b>IRegressionCalculation</b> algorithm.
    /// </para>
    /// </remarks>
    /// <param name="data">A <c>DataFrame</c></param>
    /// <param name="observationIndex">Index of the observation variable
    /// in the data frame.</param>
    /// <param name="addIntercept">Flag telling whether or not to add an
    /// intercept parameter to the regression.</param>
    /// <seealso cref="AddInterceptParameter"/>
    public LinearRegression( 
      DataFrame data, 
      int observationIndex,
      bool addIntercept
    ) : this( 
          data, 
          observationIndex, 
          addIntercept,
          (IRegressionCalculation) DEFAULT_REGRESSION_CALCULATION.Clone()
        )  {}

    /// <summary>
    /// Constructs a <c>LinearRegression</c> object from a data frame, an
    /// observation index and a regression algorithm.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a data frame and
    /// the index of the observation.  The remaining columns are used to
    /// for the regression matrix matrix.
    /// </para>
    /// <para>
    /// No intercept parameter is added.  Multicollinearity detection
    /// is turned on and the tolerance is set to the default setting.
    /// </para>
    /// </remarks>
    /// <param name="data">A <c>DataFrame</c></param>
    /// <param name="observationIndex">Index of the observation variable
    /// in the data frame.</param>
    /// <param name="regressionCalculator">A numeric algorithm
    /// for determining the regeression paremeters for a LinearRegression</param>
    /// <seealso cref="IRegressionCalculation"/>
    public LinearRegression( 
      DataFrame data, 
      int observationIndex,
      IRegressionCalculation regressionCalculator
    ) : this( 
          data, 
          observationIndex, 
          false, 
          regressionCalculator
         )  {}
    
    /// <summary>
    /// Constructs a <c>LinearRegression</c> problem from a data frame, an
    /// observation indes, add intercept flag and a regression algorithm.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a data frame and
    /// the index of the observation.  The remaining columns are used to
    /// for the regression matrix matrix.
    /// </para>
    /// </remarks>
    /// <param name="data">A <c>DataFrame</c></param>
    /// <param name="observationIndex">Index of the observation variable
    /// in the data frame.</param>
    /// <param name="addIntercept">Flag telling whether or not to add an
    /// intercept parameter to the regression.</param>
    /// <param name="regressionCalculator">A numeric algorithm
    /// for determining the regeression paremeters for a LinearRegression</param>
    /// <seealso cref="AddInterceptParameter"/>
    public LinearRegression( 
      DataFrame data, 
      int observationIndex,
      bool addIntercept,
      IRegressionCalculation regressionCalculator 
    ) : this( 
          data[ new Subset( data.Rows ), 
                new Subset( data.Cols ).Remove( observationIndex ) ], 
          data[ observationIndex ], 
          addIntercept,
          regressionCalculator 
        )  {}
    
    /// <summary>
    /// Constructs a <c>LinearRegression</c> object from a data frame and an
    /// observation column.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a data frame and
    /// a seperate observation column.  
    /// </para>
    /// <para>
    /// No intercept parameter is added.  Multicollinearity detection
    /// is turned on and the tolerance is set to the default setting.  The
    /// Regresion will use the default <b>IRegressionCalculation</b>
    /// algorithm.
    /// </para>
    /// </remarks>
    /// <param name="data">A <c>DataFrame</c></param>
    /// <param name="observations">A <c>IDFColumn</c> containing the 
    /// observation.
    /// </param>
    public LinearRegression( 
      DataFrame data, 
      IDFColumn observations
    ) : this( 
          data, 
          observations,
          (IRegressionCalculation) DEFAULT_REGRESSION_CALCULATION.Clone()
        )  {} 

    /// <summary>
    /// Constructs a <c>LinearRegression</c> object from a data frame and an
    /// observation column and add intercept flag.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a data frame and
    /// a seperate observation column.  
    /// </para>
    /// <para>
    /// Multicollinearity detection is turned on and the tolerance is set to 
    /// the default setting.  The Regresion will use the default 
    /// <b>IRegressionCalculation</b> algorithm.
    /// </para>
    /// </remarks>
    /// <param name="data">A <c>DataFrame</c></param>
    /// <param name="observations">A <c>IDFColumn</c> containing the 
    /// observation.
    /// </param>
    /// <param name="addIntercept">Flag telling whether or not to add an
    /// intercept parameter to the regression.</param>
    /// <seealso cref="AddInterceptParameter"/>
    public LinearRegression( 
      DataFrame data, 
      IDFColumn observations,
      bool addIntercept
    ) : this( 
          data, 
          observations,
          addIntercept,
          (IRegressionCalculation) DEFAULT_REGRESSION_CALCULATION.Clone() 
        )  {}

    /// <summary>
    /// Constructs a <c>LinearRegression</c> object from a data frame and an
    /// observation column.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a data frame and
    /// a seperate observation column.  No intercept parameter is added.
    /// </para>
    /// <para>
    /// Multicollinearity detection
    /// is turned on and the tolerance is set to the default setting.
    /// </para>
    /// </remarks>
    /// <param name="data">A <c>DataFrame</c></param>
    /// <param name="observations">A <c>IDFColumn</c> containing the 
    /// observation.
    /// </param>
    /// <param name="regressionCalculator">A numeric algorithm
    /// for determining the regeression paremeters for a LinearRegression</param>
    /// <seealso cref="IRegressionCalculation"/>
    public LinearRegression( 
      DataFrame data, 
      IDFColumn observations,
      IRegressionCalculation regressionCalculator
    ) : this( 
          data, 
          observations,
          false,
          regressionCalculator
        )  {}

    /// <summary>
    /// Constructs a <c>LinearRegression</c> object from a data frame, an
    /// observation column, an add intercept flag and a regression algorithm.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a data frame and
    /// a seperate observation column.  
    /// </para>
    /// </remarks>
    /// <param name="data">A <c>DataFrame</c></param>
    /// <param name="observations">A <c>IDFColumn</c> containing the 
    /// observation.
    /// </param>
    /// <param name="addIntercept">Flag telling whether or not to add an
    /// intercept parameter to the regression.</param>
    /// <param name="regressionCalculator">A numeric algorithm
    /// for determining the regeression paremeters for a LinearRegression</param>
    /// <seealso cref="IRegressionCalculation"/>
    /// <seealso cref="AddInterceptParameter"/>
    public LinearRegression( 
      DataFrame data, 
      IDFColumn observations,
      bool addIntercept,
      IRegressionCalculation regressionCalculator
    ) : this( 
          data.ToDoubleMatrix(), 
          observations.ToDoubleVector(),
          addIntercept,
          regressionCalculator
        )  {}
    
    /// <summary>
    /// Constructs a <c>LinearRegression</c> object from a double matrix
    /// and an observation vector.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a double matrix
    /// and an observation vector.  No intercept parameter is added.
    /// </para>
    /// <para>
    /// Multicollinearity detection
    /// is turned on and the tolerance is set to the default setting.  The
    /// Regresion will use the default <b>IRegressionCalculation</b>
    /// algorithm.
    /// </para>
    /// </remarks>
    /// <param name="A">A <c>DoubleMatrix</c> used to set the regression matrix.
    /// The constructed object contains a copy of the data in this matrix.
    /// </param>
    /// <param name="obs">A <c>DoubleVector</c> used to set the observation
    /// vector.  The constructed object contains a copy of the data in this
    /// vector.</param>
    public LinearRegression( 
      DoubleMatrix A,
      DoubleVector obs 
    ) : this( 
          A,
          obs,
          (IRegressionCalculation) DEFAULT_REGRESSION_CALCULATION.Clone()
        )  {}

    /// <summary>
    /// Constructs a <c>LinearRegression</c> object from a double matrix
    /// and an observation vector and a regression algorithm.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a double matrix
    /// and an observation vector.  No intercept parameter is added.
    /// </para>
    /// <para>
    /// Multicollinearity detection
    /// is turned on and the tolerance is set to the default setting.
    /// </para>
    /// </remarks>
    /// <param name="A">A <c>DoubleMatrix</c> used to set the regression matrix.
    /// The constructed object contains a copy of the data in this matrix.
    /// </param>
    /// <param name="obs">A <c>DoubleVector</c> used to set the observation
    /// vector.  The constructed object contains a copy of the data in this
    /// vector.</param>
    /// <param name="regressionCalculator">A numeric algorithm
    /// for determining the regeression paremeters for a LinearRegression</param>
    /// <seealso cref="IRegressionCalculation"/>
    public LinearRegression( 
      DoubleMatrix A,
      DoubleVector obs,
      IRegressionCalculation regressionCalculator
    ) : this( 
          A,
          obs,
          false,
          regressionCalculator
        )  {}

    /// <summary>
    /// Constructs a <c>LinearRegression</c> object from a double matrix
    /// and an observation vector, and an add intercept flag.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a double matrix
    /// and an observation vector.  
    /// </para>
    /// <para>
    /// Multicollinearity detection
    /// is turned on and the tolerance is set to the default setting.  The
    /// Regresion will use the default <b>IRegressionCalculation</b>
    /// algorithm.
    /// </para>
    /// </remarks>
    /// <param name="A">A <c>DoubleMatrix</c> used to set the regression matrix.
    /// The constructed object contains a copy of the data in this matrix.
    /// </param>
    /// <param name="obs">A <c>DoubleVector</c> used to set the observation
    /// vector.  The constructed object contains a copy of the data in this
    /// vector.</param>
    /// <param name="addIntercept">Flag telling whether or not to add an
    /// intercept parameter to the regression.</param>
    /// <seealso cref="AddInterceptParameter"/>
    public LinearRegression( 
      DoubleMatrix A,
      DoubleVector obs,
      bool addIntercept
    ) : this( 
          A,
          obs,
          addIntercept,
          (IRegressionCalculation) DEFAULT_REGRESSION_CALCULATION.Clone()
        )  {}
    
    /// <summary>
    /// Constructs a <c>LinearRegression</c> object from a double matrix
    /// and an observation vector, an add intercept flag and a 
    /// regression algorithm.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Constructs a <c>LinearRegression</c> object from a double matrix
    /// and an observation vector.  
    /// </para>
    /// </remarks>
    /// <param name="A">A <c>DoubleMatrix</c> used to set the regression matrix.
    /// The constructed object contains a copy of the data in this matrix.
    /// </param>
    /// <param name="obs">A <c>DoubleVector</c> used to set the observation
    /// vector.  The constructed object contains a copy of the data in this
    /// vector.</param>
    /// <param name="addIntercept">Flag telling whether or not to add an
    /// intercept parameter to the regression.</param>
    /// <param name="regressionCalculator">A numeric algorithm
    /// for determining the regeression paremeters for a LinearRegression.</param>
    /// <seealso cref="IRegressionCalculation"/>
    /// <seealso cref="AddInterceptParameter"/>
    public LinearRegression( 
      DoubleMatrix A,
      DoubleVector obs,
      bool addIntercept,
      IRegressionCalculation regressionCalculator
    ) 
    {
      // Checked before anything is assigned, so a mismatched pair leaves the object unconstructed
      // rather than half-initialized.
      if ( A.Rows != obs.Length )
        throw new MismatchedSizeException(
          "Number of rows in regression matrix does not match the length of "
          + "the observation vector." );
      
      // The calculator is set before the data because SetRegressionData fits immediately and uses
      // it.
      regressionCalculator_ = regressionCalculator;
      SetRegressionData( A, obs, addIntercept );
    }

    /// <summary>
    /// Restores a serialized <c>LinearRegression</c> object.
    /// </summary>
    /// <param name="si">A <c>SerializationInfo</c> object containing
    /// the properties of the serialized <c>LinearRegression</c> object.
    /// </param>
    /// <param name="ctx">A <c>StreamingContext</c>.</param>
    public LinearRegression( SerializationInfo si, StreamingContext ctx )
    {
      // Fields are read in any order by name. The views must be rebuilt only after both backing
      // stores and both slices are restored.
      regressionCalculator_ = (IRegressionCalculation) si.GetValue( 
        regressionCalcName_, typeof(IRegressionCalculation) );
      
      isGood_ = si.GetBoolean( isGoodName_ );
      errorMessage_ = si.GetString( errorMsgName_ );
      regressionData_ = (DoubleMatrix) si.GetValue( regressionDataName_, 
        typeof(DoubleMatrix) );

      observationData_ = (DoubleVector) si.GetValue( observationDataName_, 
        typeof(DoubleVector) );
      parameters_ = (DoubleVector) si.GetValue( parametersName_, 
        typeof(DoubleVector) );

      hasIntercept_ = si.GetBoolean( hasInterceptName_ );
      rowResizeIncrement_ = si.GetInt32( rowResizeIncrementName_ );
      colResizeIncrement_ = si.GetInt32( colResizeIncrementName_ );
      yHat_ = (DoubleVector) si.GetValue( yHatName_, typeof(DoubleVector) );
      residuals_ = (DoubleVector) si.GetValue( residualsName_, 
        typeof(DoubleVector) );

      // The slices are not stored as objects but as start, count and stride triples, and then
      // reassembled.
      int start = si.GetInt32( regMatRowSliceStartName_ );
      int num = si.GetInt32( regMatRowSliceNumName_ );
      int stride = si.GetInt32( regMatRowSliceStrideName_ );
      regMatRowSlice_ = new Slice( start, num, stride );

      start = si.GetInt32( regMatColSliceStartName_ );
      num = si.GetInt32( regMatColSliceNumName_ );
      stride = si.GetInt32( regMatColSliceStrideName_ );
      regMatColSlice_ = new Slice( start, num, stride );

      // The views are recreated rather than deserialized so that they alias the restored backing
      // store, just as after a normal fit. Later mutators depend on writes to the store showing
      // through the views.
      regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];
      observations_ = observationData_[ regMatRowSlice_ ];

      // XTXInv_ is not restored, so the first call to XTXInv after loading recomputes it.
      depStdDev_ = si.GetDouble( depStdDevName_ );
      indStdDev_ = (DoubleVector) si.GetValue( indStdDevName_, 
        typeof(DoubleVector) );
    }

    /// <summary>
    /// The regression calculation algorithm.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Gets/sets the <c>IRegressionCalculation</c> object used to
    /// calculate the regression parameters.
    /// </para>
    /// </remarks>
    /// <seealso cref="IRegressionCalculation"/>
    /// <seealso cref="RecalculateParameters"/>
    public IRegressionCalculation RegressionCalculator
    {
      set
      {
        // Setting the calculator does not refit. Parameters stay as they were until
        // RecalculateParameters or a mutator runs.
        regressionCalculator_ = value;
      }

      get
      {
        return regressionCalculator_;
      }
    }

    /// <summary>
    /// Indicates whether or not the intercept parameter is included
    /// in the model.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Indicates whether or not an intercept parameter is included in
    /// the regression model.
    /// </para>
    /// </remarks>
    /// <seealso cref="AddInterceptParameter"/>
    public bool HasInterceptParameter
    {
      get
      {
        return hasIntercept_;
      }
    }

    /// <summary>
    /// The regression parameters.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the regression parameters</para>
    /// </remarks>
    public DoubleVector Parameters
    {
      get
      {
        // A copy is handed out, so callers cannot alter the fitted parameters. Residuals and
        // RegressionMatrix, by contrast, return the internal objects.
        return (DoubleVector) parameters_.Clone();
      }
    }

    /// <summary>
    /// Indicates if there is a meaningful model fit.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns <c>true</c> if the regression problem was solvable or 
    /// <c>false</c> if not.
    /// </para>
    /// </remarks>
    public bool IsGood
    {
      get
      {
        return isGood_;
      }
    }

    /// <summary>
    /// The parameter calculation error message.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the message of the exception thrown while solving the
    /// regression problem (if one was thrown).  If no exceptions were
    /// thrown, this is a generic message meaning there is no error.
    /// </para>
    /// </remarks>
    public string ParameterCalculationErrorMessage
    {
      get
      {
        return errorMessage_;
      }
    }

    /// <summary>
    /// The regression matrix.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the regression matrix.</para>
    /// <para>
    /// Each row of the regression matrix contains the values of the
    /// predictors associated with a single observed value.  It must
    /// be exactly the rows that is returned by <c>Observations</c>.
    /// </para>
    /// </remarks>
    /// <seealso cref="Observations"/>
    public DoubleMatrix RegressionMatrix
    {
      get
      {
        return regressionMatrix_;
      }
    }

    /// <summary>
    /// The predictior matrix..
    /// </summary>
    /// <remarks>
    /// <para>
    /// If this regression model includes an intercept parameter, returns  
    /// a matrix with the first column of the RegressionMatrix removed.  
    /// Otherwise returns the RegressionMatrix.
    /// </para>
    /// <para>
    /// Each row of the predictor matrix contains the values of the
    /// predictors associated with a single observed value.  It must
    /// be exactly the rows that is returned by <c>Observations</c>.
    /// </para>
    /// </remarks>
    /// <seealso cref="Observations"/>
    public DoubleMatrix PredictorMatrix
    {
      get
      {
        // The column-count guard keeps a model whose only column is the intercept from returning
        // an empty slice. Such a model returns the full one-column matrix instead.
        if ( hasIntercept_ && regressionMatrix_.Cols > 1 )
        {
          Range rr = Range.All;
          // The view starts at column 1, which skips the intercept column. It always sits at
          // column 0 when hasIntercept_ is set.
          Range cr = new Range( 1, Position.Last );
          return regressionMatrix_[ rr, cr ];
        }
        else
          return regressionMatrix_;
      }
    }

    /// <summary>
    /// Returns the regression data.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the observations of the dependent variable passed to the
    /// constructor or to the SetRegressionData method.
    /// </para>
    /// </remarks>
    /// <seealso cref="RegressionMatrix"/>
    public DoubleVector Observations
    {
      get
      {
        // Slices the observation view again by the row slice. Because the view already spans those
        // rows starting at 0 with stride 1, the result has the same elements.
        return observations_[ regMatRowSlice_ ];
      }
    }

    /// <summary>
    /// The regression covariance matrix.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the covariance matrix for the least squares solution.
    /// </para>
    /// </remarks>
    public DoubleMatrix CovarianceMatrix
    {
      get
      {
        // Prefers the calculator's own inverse when it offers one. Otherwise it forms X transpose
        // X, factors it with LU, and throws SingularMatrixException on a rank-deficient matrix.
        DoubleMatrix C = null;

        // Check for the more accurate XTXInv.
        if ( regressionCalculator_.XTXInvAvailable)
          C = regressionCalculator_.XTXInv;
        else
        {
          // Calculate inverse(Xt)*inverse(X) = inverse(Xt*X) 
          // for the covariance matrix.  Avoids numerical
          // errors from multiplying matrices if inverses
          // are reused.

          DoubleLUFact LU = new DoubleLUFact( NMathFunctions.TransposeProduct( 
            regressionMatrix_, regressionMatrix_ ) );

          if ( LU.IsSingular )
            throw new SingularMatrixException( 
              "XTX is singular." );
            
          C = LU.Inverse(); 
        }

        // Scaling by the residual variance turns the inverse into the parameter covariance. For
        // example, with variance 2.0 a diagonal entry of 0.5 becomes 1.0. The scaling is applied
        // in place to the matrix just obtained.
        C.Scale( Variance ); // (XTXInv * RSquared)
          return C;
      }
    }

    /// <summary>
    /// The number of predictors excluding the intercept.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the number of predictors _excluding_ the intercept
    /// parameter (if any.)
    /// </para>
    /// </remarks>
    public int NumberOfPredictors
    {
      get
      {
        // The intercept column is counted only by NumberOfParameters. For 3 predictors plus an
        // intercept, this returns 3 and NumberOfParameters returns 4.
        return hasIntercept_ ?
          regressionMatrix_.Cols - 1 : regressionMatrix_.Cols;
      }
    }

    /// <summary>
    /// The number of predictors including the intercept, if any.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the number of predictors in the regression matrix.
    /// </para>
    /// </remarks>
    public int NumberOfParameters
    {
      get 
      {
        return regressionMatrix_.Cols;
      }
    }

    /// <summary>
    /// The number of observations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the number of observations.
    /// </para>
    /// </remarks>
    public int NumberOfObservations
    {
      get
      {
        // Counts the observation view, which the mutators keep equal in length to
        // regressionMatrix_.Rows.
        return observations_.Length;
      }
    }
    
    /// <summary>
    /// The number of rows that are resized when a new observation is added.
    /// </summary>
    /// <remarks>
    /// <para>
    /// By default, when an observation is added that requires resizing
    /// the regression matrix, row resizing occurs in a minimum of blocks
    /// of 10 rows at a time.
    /// </para>
    /// <para>
    /// This property gets/sets the number of rows that are added when the
    /// regression matrix is resized because of a new observation.
    /// </para>
    /// </remarks>
    /// <seealso cref="ColumnResizeIncrement"/>
    public int RowResizeIncrement
    {
      get
      {
        return rowResizeIncrement_;
      }
      set
      {
        // No lower bound is enforced. A value of 0 makes the growth steps add only the rows
        // actually needed.
        rowResizeIncrement_ = value;
      }
    }

    /// <summary>
    /// The number of columns that are resized when a new predictor is added.
    /// </summary>
    /// <remarks>
    /// <para>
    /// By default, when a predictor is added that requires resizing
    /// the regression matrix, column resizing occurs in a minimum of blocks
    /// of 10 columns at a time.
    /// </para>
    /// <para>
    /// This property gets/sets the number of columns that are added when the
    /// regression matrix is resized because of a new predictor.
    /// </para>
    /// </remarks>
    /// <seealso cref="RowResizeIncrement"/>
    public int ColumnResizeIncrement
    {
      get
      {
        return colResizeIncrement_;
      }
      set
      {
        // No lower bound is enforced here either. It is also read by SetRegressionData when sizing
        // a fresh backing store.
        colResizeIncrement_ = value;
      }
    }

    /// <summary>
    /// The residuals.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the residuals, a <c>DoubleVector</c> equal in length to
    /// the number of observations.
    /// </para>
    /// </remarks>
    public DoubleVector Residuals
    {
      get
      {
        return residuals_;
      }
    }

    /// <summary>
    /// The variance.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns the residuals variance.
    /// </para>
    /// </remarks>
    public double Variance
    {
      get
      {
        // Residual variance is RSS / (n - p). For example, 10 observations, 3 parameters and RSS
        // 14 give 14 / 7 = 2. When n equals p the divisor is zero, and the double division yields
        // infinity or NaN rather than throwing.
        DoubleVector e = Residuals;
        return NMathFunctions.Dot( e, e ) / ( NumberOfObservations 
          - NumberOfParameters );
      }
    }

    /// <summary>
    /// Returns the intercept parameter's value.
    /// </summary>
    /// <remarks>
    ///<para>
    /// Gets the intercept parameter's value if an intercept parameter
    /// is present in the model.
    /// </para>
    /// </remarks>
    public double Intercept
    {
      get
      {
        // Parameter 0 is the intercept whenever hasIntercept_ is set. A model without one reports
        // 0.0 rather than throwing.
        if ( HasInterceptParameter )
          return new LinearRegressionParameter( this, 0 ).Value;
        else
          return 0.0;
      }
    }

    /// <summary>
    /// Returns the parameter estimate objects.
    /// </summary>
    /// <remarks>
    /// <para> 
    /// Returns an array of <c>LinearRegressionParameter</c> objects.
    /// </para>
    /// </remarks>
    /// <seealso cref="LinearRegressionParameter"/>
    public LinearRegressionParameter[] ParameterEstimates
    {
      get
      {
        // There is one estimate object per column of the regression matrix, intercept included, in
        // column order.
        LinearRegressionParameter[] parameterEstimates = 
          new LinearRegressionParameter[ NumberOfParameters ];

        for( int i = 0; i < NumberOfParameters; i++ )
          parameterEstimates[ i ] = new LinearRegressionParameter( this, i );

        return parameterEstimates;
      }
    }

    // XTXInv is lazy evaluted from the RegressionCalculator or 
    // from XTX in the regression matrix.
    internal DoubleMatrix XTXInv
    {
      get
      {
        // The cached value is kept until RecalculateParameters clears it. Mutators that do not
        // refit, such as AddInterceptParameter and RemoveInterceptParameter, leave it in place.
        if ( XTXInv_ == null )
        {
          // Check for the more accurate XTXInv.
          if ( regressionCalculator_.XTXInvAvailable )
            XTXInv_ = regressionCalculator_.XTXInv;
          else
          {
            // Calculate inverse(Xt)*inverse(X) = inverse(Xt*X) 
            // for the covariance matrix.  Avoids numerical
            // errors from multiplying matricies if inverses
            // are reused.
            DoubleLUFact LU = new DoubleLUFact( 
              NMathFunctions.Product( 
                regressionMatrix_.Transpose(), regressionMatrix_ ) );

            // An exact singular factorization throws here instead of returning a meaningless
            // inverse.
            if ( LU.IsSingular )
              throw new SingularMatrixException(
                "XTX is singular." );
            
            XTXInv_ = LU.Inverse();
          }
        }

        return XTXInv_;
      }
    }
  
    /// <summary>
    /// Recalculates the regression parameters.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Recalculates the regression parameters and assessment of fit
    /// statistics.
    /// </para>
    /// <para>
    /// The parameters are calculated used the set <c>RegressionMatrix</c>
    /// and <c>Observations</c>.
    /// </para>
    /// <para>
    /// <c>IsGood</c> is set to reflect the appropriateness of the fit.
    /// The model is not a good fit if the regression matrix is rank
    /// deficient, the residuals are too large, or the parameter standard
    /// errors are to large.
    /// </para>
    /// </remarks>
    /// <seealso cref="IRegressionCalculation"/>
    /// <seealso cref="RegressionMatrix"/>
    /// <seealso cref="Observations"/>
    /// <seealso cref="IsGood"/>
    public void RecalculateParameters()
    {
      // An empty matrix cannot be fitted. It falls through to IsGood false and zero-length
      // predictions without calling the calculator.
      if ( regressionMatrix_.Rows > 0 && regressionMatrix_.Cols > 0 )
      {
        // Guards the row/observation invariant before solving. Only a path that skipped the usual
        // view rebuilding could break it.
        if ( regressionMatrix_.Rows != observations_.Length )
          throw new MismatchedSizeException(
            "Number of rows in regression matrix does not match the length "
            + "of the observation vector." );

        // IsGood is set optimistically and cleared only when the calculator throws an
        // NMathException. Any other exception type propagates out of this method.
        isGood_ = true;
        try
        {
          parameters_ = 
            regressionCalculator_.CalculateParameters( regressionMatrix_,
              observations_ );
        }
        catch( NMathException e )
        {
          isGood_ = false;
          // The error message is replaced only on failure. A later successful fit does not reset
          // it, but SetRegressionData does.
          errorMessage_ = e.Message;
        }
      }
      else
        isGood_ = false;

      // The fitted values are X times the parameters, and the residuals are observations minus
      // fitted values.
      if ( isGood_ )
      {
        // Calculate the yHat and residuals
        yHat_ = NMathFunctions.Product( regressionMatrix_, parameters_ );
        residuals_ = observations_ - yHat_;
      }
      else
      {
        // On failure the fitted values are zeros, and residuals_ refers to that same zero vector,
        // so Variance reads 0. Callers should check IsGood before trusting either.
        yHat_ = new DoubleVector( regressionMatrix_.Rows );
        residuals_ = yHat_;
      }

      // Calculate the standard deviations of the Dependent and independent
      // variables. 
      depStdDev_ = StatsFunctions.StandardDeviation( observations_ );

      // One standard deviation per regression column, intercept included. A constant intercept
      // column gives 0 here.
      indStdDev_ = new DoubleVector( regressionMatrix_.Cols );
      for( int i = 0; i < regressionMatrix_.Cols; ++i )
        indStdDev_[ i ] = StatsFunctions.StandardDeviation(
          regressionMatrix_.Col( i ) );

      // Invalidate XTXInv;
      XTXInv_ = null;
    }

    /// <summary>
    /// Adds a predictor variable to the regression problem.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Adds an additional predictor (a single column) to all the observations
    /// in the regression.
    /// </para>
    /// <para>
    /// If the model has an intercept parameter, when calculating the new
    /// parameters the intercept is the first parameter in the parameter
    /// vector.  This insures that the value of the intercept is not
    /// changed by adding a new predictor.
    /// </para>
    /// </remarks>
    /// <param name="predictorValues"> The observed values of the 
    /// predictor.</param>
    /// <exception cref="MismatchedSizeException">The number of observed 
    /// predictor values doesn't match the number of observations.
    /// </exception>
    /// <exception cref="SingularMatrixException">If matrix storing the data used 
    /// to generate the parameters is singular.
    /// </exception>
    public void AddPredictor( DoubleVector predictorValues )
    {
      // The new column must cover every current observation row.
      if ( predictorValues.Length != regressionMatrix_.Rows )
        throw new MismatchedSizeException(
          "Number of predictor values does not match the number of rows in "
          + "regresssion matrix.", 
          predictorValues.Length, regressionMatrix_.Rows, 
          regressionMatrix_.Cols);

      // if we need to resize
      if (regressionMatrix_.Cols == regressionData_.Cols)
        regressionData_.Resize( regressionData_.Rows, 
          regressionData_.Cols + colResizeIncrement_);

      // do the insert
      Slice rr = new Slice( 0, regressionMatrix_.Rows );
      // The values go into the first unused backing column, which immediately follows the view's
      // last column.
      regressionData_.Col( regressionMatrix_.Cols )[ rr ] = predictorValues;
      
      // Widening the column slice by one brings the new column into view.
      regMatColSlice_.Set( regMatColSlice_.Start, 
        regMatColSlice_.NumElements + 1, regMatColSlice_.Stride );
      
      // The view must be re-taken after every slice change. Old views do not pick up the new
      // count.
      regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];

      RecalculateParameters( );
    }

    /// <summary>Adds a block of predictor variables to the regression problem.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Adds a set of additional predictors (a block of columns) to all the
    /// observations in the regression.
    /// </para>
    /// <para>
    /// If the model has an intercept parameter, when calculating the new
    /// parameters, the intercept is the first parameter in the parameter
    /// vector.  This insures that the value of the intercept is not
    /// changed by adding a new predictor.
    /// </para>
    /// </remarks>
    /// <param name="predictorValues">A matrix of the observed values of the 
    /// new predictors.</param>
    /// <exception cref="MismatchedSizeException">The number of observed predictors
    /// doesn't match the number of observations.
    /// </exception>
    /// <exception cref="SingularMatrixException">The matrix storing the data used 
    /// to generate the parameters is singular.
    /// </exception>
    public void AddPredictors( DoubleMatrix predictorValues )
    {
      // Every new predictor column needs one value per current observation.
      if ( predictorValues.Rows != regressionMatrix_.Rows )
        throw new MismatchedSizeException(
          "Number of predictor rows does not match the number of rows in "
          + "regresssion matrix.", 
          predictorValues.Rows, regressionMatrix_.Rows, regressionMatrix_.Cols );
      // if we need to resize
      if ( ! ( regressionMatrix_.Cols + predictorValues.Cols < 
        regressionData_.Cols ) )
        regressionData_.Resize( regressionData_.Rows, 
          regressionData_.Cols + predictorValues.Cols 
          + colResizeIncrement_);

      // do the insert
      Slice cs = new Slice( regressionMatrix_.Cols, predictorValues.Cols );
      // The block is written at the first unused columns. Rows are addressed by the current row
      // slice, which starts at 0.
      regressionData_[ regMatRowSlice_, cs ] = predictorValues;
      
      regMatColSlice_.Set( regMatColSlice_.Start, 
        regMatColSlice_.NumElements + predictorValues.Cols, 
        regMatColSlice_.Stride );
      
      regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];

      
      RecalculateParameters();
    }

    /// <summary>
    /// Adds an intercept parameter to the regression model.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Adds an intercept parameter to the regression model.  The
    /// intercept is the first column of the regression matrix.
    /// </para>
    /// <para>
    /// If the model has an intercept parameter, when calculating the new
    /// parameters, the intercept is the first parameter in the parameter
    /// vector.  This insures that the value of the intercept is not
    /// changed by adding a new predictor.
    /// </para>
    /// </remarks>
    public void AddInterceptParameter()
    {
      // Calling this twice is a no-op; the column is never duplicated.
      if( hasIntercept_ )
        return;

      // if we need to resize
      if (regressionMatrix_.Cols == regressionData_.Cols)
        regressionData_.Resize( regressionData_.Rows, 
          regressionData_.Cols + colResizeIncrement_);
      
      // do the insert
      Slice rr = Slice.All;
      
      // The copy runs from the last column down to column 1, so no column is overwritten before it
      // is moved. For 3 columns: 2→3, 1→2, 0→1. Rows beyond the view are copied too, because the
      // row slice is All.
      for (int i = regressionMatrix_.Cols; i >= 1; --i )
        regressionData_.Col( i )[ rr ] = regressionData_.Col( i-1 )[ rr ];

      // Column 0 becomes all ones over the whole backing height. Later observation rows therefore
      // already carry the intercept value.
      regressionData_.Col( 0 ).Set( rr, 1.0);
      
      regMatColSlice_.Set( regMatColSlice_.Start, 
        regMatColSlice_.NumElements + 1, regMatColSlice_.Stride );
      
      regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];

      // No refit happens here. Parameters, residuals and the XTXInv cache still describe the model
      // without the intercept until a refit.
      hasIntercept_ = true;
    }

    /// <summary>
    /// Removes a predictor column from the regression matrix.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Removes the predictor column specified by the index.  This corresponds
    /// to indexing the predictors *excluding* the intercept parameter.  
    /// </para>
    /// <para>
    /// If the model has an intercept parameter, when calculating the new
    /// parameters, the intercept is the first parameter in the parameter
    /// vector.  This insures that the value of the intercept is not
    /// changed by adding a new predictor.
    /// </para>
    /// </remarks>
    /// <param name="i">The index of the column to remove.</param> 
    /// <exception cref="SingularMatrixException">If matrix storing the data used 
    /// to generate the parameters is singular.
    /// </exception>
    public void RemovePredictor( int i )
    {
      // The index counts predictors only. With an intercept present, index 0 means regression
      // column 1.
      RemovePredictors( i, 1 );
    }

    /// <summary>
    /// Removes a block of predictor columns from the regression matrix.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Removes the predictor columns specified by the starting index
    /// and number of elements to remove.  This corresponds
    /// to indexing the predictors *excluding* the intercept parameter.  
    /// </para>
    /// <para>
    /// If the model has an intercept parameter, when calculating the new
    /// parameters, the intercept is the first parameter in the parameter
    /// vector.  This insures that the value of the intercept is not
    /// changed by adding a new predictor.
    /// </para>
    /// </remarks>
    /// <param name="startIndex">The zero-based index to start removing
    /// columns from the regression matrix.</param>
    /// <param name="numberToRemove">The number of columns to remove from 
    /// the regression matrix.</param>
    /// <exception cref="IndexOutOfRangeException"><paramref>startIndex</paramref>
    /// and <paramref>numberToRemove</paramref> specify an invalid range.
    /// </exception>
    /// <exception cref="SingularMatrixException">The matrix storing the data used 
    /// to generate the parameters is singular.
    /// </exception>
    public void RemovePredictors( int startIndex, int numberToRemove )
    {
      // The range is checked against predictor columns, intercept excluded. For example, 5
      // predictors, start 1 and remove 2 leave 2 columns to move.
      int numToMove = PredictorMatrix.Cols - startIndex - numberToRemove;

      if ( numToMove < 0 )
      {
        string msg = String.Format( 
          "Invalid index range: start = {0}, number to remove = {1}, " +
          "in RemovePredictors.", startIndex, numberToRemove );

        throw new IndexOutOfRangeException( msg );
      }
      
      Slice rr = Slice.All;

      // Moves the start past the intercept column so that the caller's predictor index lines up
      // with the backing columns.
      if ( hasIntercept_ )
        ++startIndex;
    
      int predIndex;
      // Later columns shift left over the removed block in ascending order. Ascending order is
      // safe because the source is always to the right of the target. Columns past the new width
      // are left as stale data outside the view.
      for ( int i = 0; i < numToMove; ++i )
      {
        predIndex = i + startIndex + numberToRemove;
        if ( predIndex >= regressionMatrix_.Cols)
          break;
        
        regressionData_.Col( i + startIndex )[ rr ] = regressionData_.Col( 
          predIndex )[ rr ];
      }
      regMatColSlice_.Set( regMatColSlice_.Start, 
        regMatColSlice_.NumElements - numberToRemove, 
        regMatColSlice_.Stride );
      
      regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];

      RecalculateParameters();
    }
    
    /// <summary>
    /// Removes the intercept parameter from the model.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Removes the intercept parameter from the regression model.  After the
    /// intercept has been removed, if you re-recalculate the parameters, the
    /// predictors will not be used to calculate the parameters.
    /// </para>
    /// </remarks>
    public void RemoveInterceptParameter()
    {
      // Without an intercept this method does nothing and does not refit.
      if( hasIntercept_ )
      {
        // if the intercept was added explicitly we need to shift the
        // the columns over
        Slice rr = Slice.All;
        // Shifts every column left by one in ascending order, overwriting column 0, the intercept.
        for (int i= 1; i < regressionMatrix_.Cols; ++i )
          regressionData_.Col( i-1 )[ rr ] = regressionData_.Col( i )[ rr ];

        regMatColSlice_.Set( regMatColSlice_.Start, 
          regMatColSlice_.NumElements - 1, 
          regMatColSlice_.Stride );
        
        regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];

        // As with adding the intercept, there is no refit here. The stored parameters still
        // include an intercept term until a refit.
        hasIntercept_ = false;
      }
    }    

    /// <summary>
    /// Add an observation to the regression.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Add an observation vector to a regression with a matrix of fixed
    /// observation vectors.
    /// </para>
    /// <para>
    /// If the model has an intercept parameter, when calculating the new
    /// parameters, the intercept uses the first predictor to calculate
    /// the parameters.  This insures that the value of the intercept is not
    /// changed by adding a new observation.
    /// </para>
    /// </remarks>
    /// <param name="observedPredictorValues"> A row of the new predictors.
    /// </param>
    /// <param name="observation"> The new observation.  The length of
    /// <paramref>observedPredictorValues</paramref> must be equal to the number
    /// of columns in the regression matrix.
    /// </param>
    /// <exception cref="MismatchedSizeException">The number of observed predictors
    /// doesn't match the number of observations.
    /// </exception>
    /// <exception cref="SingularMatrixException">The matrix storing the data used 
    /// to generate the parameters is singular.
    /// </exception>
    public void AddObservation(
      DoubleVector observedPredictorValues,
      double observation
    )
    {
      // The values exclude the intercept, which is filled in automatically at column 0.
      if ( observedPredictorValues.Length != NumberOfPredictors )
        throw new MismatchedSizeException(
          "Number of observed predictor values is not equal to number of "
          + "predictors in AddObservation()." );

      // Grows when the view already uses every backing row. Both stores grow together so that row
      // indices stay aligned.
      if  ( regressionData_.Rows <= regressionMatrix_.Rows )
      {
        regressionData_.Resize( regressionData_.Rows + rowResizeIncrement_, 
          regressionData_.Cols );

        observationData_.Resize( observationData_.Length + 
          rowResizeIncrement_ );
      }

      int startCol;

      if ( hasIntercept_ )
      {
        startCol = 1;
        // Supplies the intercept value for the new row. The caller's vector starts at column 1.
        regressionData_.Row( regressionMatrix_.Rows )[ 0 ] = 1.0;
      }
      else
        startCol = 0;

      Slice cs = new Slice( startCol, observedPredictorValues.Length );	
      regressionData_.Row( regressionMatrix_.Rows )[ cs ] = 
        observedPredictorValues;
      
      // The row slice widens by one. regressionMatrix_.Rows was read before this, so it still
      // indexed the new row.
      regMatRowSlice_.Set( regMatRowSlice_.Start, 
        regMatRowSlice_.NumElements + 1, 
        regMatRowSlice_.Stride );
      
      regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];

      // The new observation goes at the old length, the same index as the new matrix row. The view
      // is then re-taken.
      observationData_[ observations_.Length ] = observation;
      observations_ = observationData_[ regMatRowSlice_ ];

      RecalculateParameters();
    }
    
    /// <summary>
    /// Add observations to the regression.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Add an observations matrix to a regression with a matrix of fixed
    /// observation vectors.
    /// </para>
    /// <para>
    /// If the model has an intercept parameter, when calculating the new
    /// parameters, the intercept uses the first predictor to calculate
    /// the parameters.  This insures that the value of the intercept is not
    /// changed while adding observations.
    /// </para>
    /// </remarks>
    /// <param name="observedPredictorValues">A matrix of the new predictors where
    /// the rows are separate observations and the columns are separate predicitors.
    /// Each row of this matrix must match up with the correspondign element in
    /// the observations DoubleVectors.  The length of
    /// <paramref>observedPredictorValues.Cols</paramref> must be equal
    /// to the number of columns in the regression matrix.
    /// </param>
    /// <param name="observations">A <c>DoubleVector</c> of the new observations.
    /// The length of <paramref>observations</paramref> must equal the number
    /// of rows in <paramref>observedPredictorValues</paramref>.
    /// </param>
    /// <exception cref="MismatchedSizeException">The number of observed predictors
    /// doesn't match the number of observations.
    /// </exception>
    /// <exception cref="SingularMatrixException">The matrix storing the data used 
    /// to generate the parameters is singular.
    /// </exception>
    public void AddObservations(
      DoubleMatrix observedPredictorValues,
      DoubleVector observations
    )
    {
      if ( observedPredictorValues.Cols != NumberOfPredictors )
        throw new MismatchedSizeException(
          "Number of observed predictor values is not equal to number of " +
          "predictors in AddObservations()." );
      if ( observedPredictorValues.Rows != observations.Length )
        throw new MismatchedSizeException(
          "Number of predictor rows is not equal to number of observations " +
          "in AddObservations()." );
      
      // Grows only when the new rows would exceed the backing height. The growth adds the block
      // plus an increment, for example 8 + 5 + 10 extra rows when 8 are already stored and 5 are
      // added.
      if  ( NumberOfObservations + observedPredictorValues.Rows > 
        regressionData_.Rows )
      {
        regressionData_.Resize( regressionData_.Rows + observedPredictorValues.Rows + 
          rowResizeIncrement_, regressionData_.Cols );

        observationData_.Resize( observationData_.Length + 
          observedPredictorValues.Rows + rowResizeIncrement_ );
      }

      // The new rows start right after the current last row.
      Slice rs = new Slice( regressionMatrix_.Rows, observedPredictorValues.Rows );
      int startCol;
				
      if ( hasIntercept_ )
      {
        startCol = 1;
        // Sets the intercept column for the new rows only.
        regressionData_.Col( 0 ).Set( rs, 1.0 );
      }
      else
        startCol = 0;
				
      Slice cs = new Slice( startCol, observedPredictorValues.Cols );
			
      regressionData_[ rs, cs ] = observedPredictorValues;
      
      regMatRowSlice_.Set( regMatRowSlice_.Start, 
        regMatRowSlice_.NumElements + observedPredictorValues.Rows, 
        regMatRowSlice_.Stride );
      
      regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];

      // The observations are written at the same row range as the predictors, which keeps the row
      // pairing.
      observationData_[ rs ] = observations;
      observations_ = observationData_[ regMatRowSlice_ ];

      RecalculateParameters();
    }
    
    /// <summary>
    /// Removes an observation from the regression.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Removes the observation row specified by the index.  
    /// </para>
    /// </remarks>
    /// <param name="row"> The index of the row, or observation, to remove.</param> 
    /// <exception cref="SingularMatrixException">The matrix storing the data used 
    /// to generate the parameters is singular.
    /// </exception>
    public void RemoveObservation( int row )
    {
      // Removes one row. The following rows shift up, so later indices drop by one.
      RemoveObservations( row, 1 );
    }

    /// <summary>
    /// Removes a block of observations from the regression.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Removes the block of observations specified by the starting row index
    /// and number of elements to remove.  
    /// </para>
    /// </remarks>
    /// <param name="startRow">The zero-based index to start removing
    /// rows from the regression matrix.</param>
    /// <param name="numberToRemove">The number of rows to remove from 
    /// the regression matrix.</param>
    /// <exception cref="IndexOutOfRangeException"><paramref>startRow</paramref>
    /// and <paramref>numberToRemove</paramref> specify an invalid range.
    /// </exception>
    /// <exception cref="SingularMatrixException">The matrix storing the data used 
    /// to generate the parameters is singular.
    /// </exception>
    public void RemoveObservations( int startRow, int numberToRemove )
    {
      // For example, 10 rows, start 3 and remove 2 leave 5 rows (5 to 9) to shift up to rows 3 to
      // 7.
      int numToMove = regressionMatrix_.Rows - startRow - numberToRemove;
      
      if ( numToMove < 0 )
      {
        string msg = String.Format( 
          "Invalid index range: start = {0}, number to remove = {1}, " +
          "in RemoveObservations.", startRow, numberToRemove );

        throw new IndexOutOfRangeException( msg );
      }
      
      Slice rr = Slice.All;
      
      int obsIndex;
      int regressionIndex;

      // Predictor rows and observations are shifted in the same loop so the pairing survives.
      // Ascending order is safe because the source lies below the target.
      for ( int i = 0; i < numToMove; ++i )
      {
        obsIndex = i + startRow + numberToRemove;
        regressionIndex = i + startRow;

        if ( obsIndex >= regressionMatrix_.Rows )
          break;

        regressionData_.Row( regressionIndex )[ rr ] = regressionData_.Row( 
          obsIndex )[ rr ];

        observationData_[ regressionIndex ] = observationData_[ obsIndex ];
      }
      
      // Shrinking the row slice hides the stale rows at the bottom. They remain in the backing
      // store and are reused by later additions.
      regMatRowSlice_.Set( regMatRowSlice_.Start, 
        regMatRowSlice_.NumElements - numberToRemove, 
        regMatRowSlice_.Stride );

      regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];

      observations_ = observationData_[ regMatRowSlice_ ];

      RecalculateParameters();
    }

    /// <overloads>
    /// The <c>SetRegressionData</c> method is overloaded.
    /// </overloads>
    /// <summary>
    /// Sets the regression data.
    /// </summary>
    /// <remarks>
    /// <para>Sets the regression data for a LinearRegression from a data frame
    /// and an observation column.</para>
    /// </remarks>
    /// <param name="data">A <c>DataFrame</c>.</param>
    /// <param name="observations">A <c>IDFColumn</c>.</param>
    /// <param name="addIntercept">Flag telling whether or not to add an
    /// intercept parameter to the regression.</param>
    /// <exception cref="MismatchedSizeException">If the number of columns in
    /// <paramref>data</paramref> is not equal to the
    /// number of items in <paramref>observations</paramref>.</exception> 
    /// <seealso cref="AddInterceptParameter"/>
    public void SetRegressionData( DataFrame data, IDFColumn observations, 
      bool addIntercept)
    {
      // Both conversions run before any state changes.
      SetRegressionData( data.ToDoubleMatrix(), observations.ToDoubleVector(), 
        addIntercept );
    }

    /// <summary>
    /// Sets the regression data for the LinearRegression.
    /// </summary>
    /// <remarks>
    /// <para>Sets the regression data for a LinearRegression object.</para>
    /// </remarks>
    /// <param name="A">The matrix of observed predictor values.</param>
    /// <param name="obs">The vector of observed values.</param>
    /// <param name="addIntercept">Flag telling whether or not to add an
    /// intercept parameter to the regression.</param>
    /// <exception cref="MismatchedSizeException">If the number of rows in
    /// <paramref>A</paramref> is not equal to the
    /// number of items in <paramref>obs</paramref>.</exception> 
    /// <seealso cref="AddInterceptParameter"/>
    public void SetRegressionData( DoubleMatrix A, DoubleVector obs, 
      bool addIntercept )
    {
      if ( A.Rows != obs.Length )
        throw new MismatchedSizeException(
          "Number of rows in regression matrix does not match the length of " +
          "the observation vector." );

      // A model that already holds data keeps it, and only records the error, when an
      // observation is NaN or infinite.
      if ( regressionData_ != null )
        for ( int i = 0; i < obs.Length; ++i )
          if ( Double.IsNaN( obs[i] ) || Double.IsInfinity( obs[i] ) )
          {
            SetRegressionData( A, obs );
            return;
          }

      // A fresh backing store is sized with one increment of spare columns, plus one more when an
      // intercept column must be added.
      int maxCols = A.Cols + colResizeIncrement_;
      if ( addIntercept )
      {
        ++maxCols;
        hasIntercept_ = true;
      }
      else
        hasIntercept_ = LinearRegression.FirstColumnIsAllOnes( A );

      // New backing stores replace the old ones, so views held by earlier callers no longer track
      // this object.
      regressionData_ = new DoubleMatrix(
        A.Rows + rowResizeIncrement_, maxCols );

      observationData_ = new DoubleVector(
        A.Rows + rowResizeIncrement_ );

      SetRegressionData( A, obs );
    }

    /// <summary>
    /// Calculates the variance inflation factors.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Calculates the variance inflation factors for each predictor in
    /// the linear model.  Basically, the VIF for a predictor, x<sub>i</sub>,
    /// is the  RSquared value from fitting the model
    /// x<sub>i</sub> = &beta;<sub>0</sub> + &beta;<sub>1</sub>x<sub>i-1</sub>
    /// + &beta;<sub>2</sub>x<sub>i-2</sub> + ... + &beta;<sub>k</sub>x<sub>i-k</sub>
    /// where x<sub>i</sub> is the predictor for which the variance
    /// inflation factor is to be calculated and x<sub>i-&tilde;</sub> are
    /// all the predictors not including the one under consideration.  For example, 
    /// if the model is <i>y</i> = &beta;<sub>0</sub> + 
    /// &beta;<sub>1</sub><i>x</i><sub>1</sub>
    /// + &beta;<sub>2</sub><i>x</i><sub>2</sub> + ... 
    /// + &beta;<sub>k</sub><i>x</i><sub>k</sub> then the 
    /// VIF for <i>x</i><sub>2</sub> is found 
    /// by calculating the RSquared 
    /// from the linear least squares model  <i>x</i><sub>2</sub> = &beta;<sub>0</sub> + 
    /// &beta;<sub>1</sub><i>x</i><sub>1</sub>
    /// + &beta;<sub>2</sub><i>x</i><sub>3</sub> + ... 
    /// + &beta;<sub>k</sub><i>x</i><sub>k</sub>.
    /// </para>
    /// <para>
    /// See the NMath User Guide for more details on variance inflation.
    /// </para>
    /// </remarks>
    /// <returns>A <c>DoubleVecter</c> with length equal to the
    /// number of predictors.
    /// </returns>
    /// <seealso cref="NumberOfPredictors"/>
    /// <seealso cref="VarianceInflationFactor( int )"/>
    public DoubleVector VarianceInflationFactors()
    {
      // One factor per predictor, intercept excluded.
      DoubleVector vifs = new DoubleVector( NumberOfPredictors );
      for ( int i = 0; i < NumberOfPredictors; ++i)
        vifs[i] = VarianceInflationFactor( i );

      return vifs;
    }

    /// <summary>
    /// Calculates the variance inflation factors for a predictor.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Calculates the variance inflation factor for a single predictor in
    /// the linear model.  Basically, the VIF for a predictor, x<sub>i</sub>,
    /// is the  RSquared value from fitting the model
    /// x<sub>i</sub> = &beta;<sub>0</sub> + &beta;<sub>1</sub>x<sub>i-1</sub>
    /// + &beta;<sub>2</sub>x<sub>i-2</sub> + ... + &beta;<sub>k</sub>x<sub>i-k</sub>
    /// where x<sub>i</sub> is the predictor for which the variance
    /// inflation factor is to be calculated and x<sub>i-~</sub> are
    /// all the predictors not including the one under consideration.  For example, 
    /// if the model is <i>y</i> = &beta;<sub>0</sub> + 
    /// &beta;<sub>1</sub><i>x</i><sub>1</sub>
    /// + &beta;<sub>2</sub><i>x</i><sub>2</sub> + ... 
    /// + &beta;<sub>k</sub><i>x</i><sub>k</sub> then the 
    /// VIF for <i>x</i><sub>2</sub> is found 
    /// by calculating the RSquared 
    /// from the linear least squares model  <i>x</i><sub>2</sub> = &beta;<sub>0</sub> + 
    /// &beta;<sub>1</sub><i>x</i><sub>1</sub>
    /// + &beta;<sub>2</sub><i>x</i><sub>3</sub> + ... 
    /// + &beta;<sub>k</sub><i>x</i><sub>k</sub>.
    /// </para>
    /// <para>
    /// See the NMath User Guide for more details on variance inflation.
    /// </para>
    /// </remarks>
    /// <param name="i">Index of the predictor to calculate a variance
    /// inflation factor for.</param>
    /// <returns>The variance inflation factor value.
    /// </returns>
    /// <seealso cref="NumberOfPredictors"/>
    /// <seealso cref="VarianceInflationFactors()"/>
    public double VarianceInflationFactor( int i )
    {
      // Works on a clone so this model is not altered.
      LinearRegression newLinReg = (LinearRegression) Clone();
      // The clone drops predictor i, then refits with that predictor as the response against the
      // remaining predictors plus an intercept.
      newLinReg.RemovePredictor( i );
      newLinReg.SetRegressionData( newLinReg.PredictorMatrix, PredictorMatrix.Col(i), true );
      LinearRegressionAnova anova = new LinearRegressionAnova(newLinReg);
      // VIF = 1 / (1 - R²). For example, R² 0.8 gives 5. R² of 1 divides by zero and yields
      // infinity.
      return 1.0 / ( 1.0 - anova.RSquared );
    }
    
    // Sets the vector of observations and the DoubleMatrix.  Resizes
    // the internal structures if necessary.
    private void SetRegressionData( DoubleMatrix A, DoubleVector obs )
    {
      // Check for NaN or Inifinity
      double num;
      // A NaN or infinite observation aborts before any state changes. IsGood false and the
      // message are set, but the previous data and parameters remain. The predictor matrix is not
      // scanned.
      for( int i = 0; i < obs.Length; ++i )
      {
        num = obs[i];
        if( Double.IsNaN( num ) )
        {
          isGood_ = false;
          errorMessage_  = String.Format(
            "NaN value not allowed in vector at index {0}.", i );
          return;
        }
        
        if ( Double.IsInfinity ( num ) )
        {
          isGood_ = false;
          errorMessage_  = String.Format(
            "Infinity value not allowed in vector at index {0}.", i );
          return;
        }
      }

      // When an intercept is wanted and A lacks a ones column, one extra column is needed. For
      // example, 3 input columns need 4.
      int minCols = A.Cols;

      if ( hasIntercept_ )
      {
        if ( !FirstColumnIsAllOnes( A ) )
          ++minCols;
      }

      if( regressionData_.Cols < minCols || 
        regressionData_.Rows < A.Rows )
      {
        // Only a dimension that is too small grows, to the required size plus an increment.
        // ResizeAndClear zeroes the store, which is acceptable because everything in view is
        // rewritten below.
        int maxCols = ( regressionData_.Cols > minCols ) ?
          regressionData_.Cols : minCols + colResizeIncrement_;

        int maxRows = regressionData_.Rows > A.Rows ?
          regressionData_.Rows : A.Rows + rowResizeIncrement_;

        regressionData_.ResizeAndClear( maxRows, maxCols );
      }

      // Grows to exactly A.Rows with no increment.
      if ( A.Rows > observationData_.Length )
        observationData_.ResizeAndClear( A.Rows );

      // Init the slices to use the entire array.
      isGood_ = true;
      // This fixed text is what ParameterCalculationErrorMessage returns when nothing failed.
      errorMessage_ = "There is no error message.";

      if ( A.Rows > 0 && A.Cols > 0 )
      {
        // Views always start at row and column 0 with stride 1. The mutators depend on this when
        // they index backing rows and columns directly.
        regMatRowSlice_ = new Slice( 0, A.Rows, 1 );

        // The ones column is inserted only when A does not already have one, so an existing ones
        // column is never doubled.
        if ( hasIntercept_ && !FirstColumnIsAllOnes( A ) )
        {
          Slice cs = new Slice( 1, A.Cols );
          regressionData_.Col( 0 ).Set( regMatRowSlice_, 1.0 );
          regressionData_[ regMatRowSlice_, cs ] = A;
          regMatColSlice_ = new Slice( 0, A.Cols + 1, 1 );
        }
        else
        {
          regMatColSlice_ = new Slice( 0, A.Cols, 1 );
          regressionData_[ regMatRowSlice_, regMatColSlice_ ] = A;
        }

        regressionMatrix_ = regressionData_[ regMatRowSlice_, regMatColSlice_ ];

        observationData_[ regMatRowSlice_ ] = obs;
        observations_ = observationData_[ regMatRowSlice_ ];

        RecalculateParameters();
      }
      else
      {
        // Empty input gives empty structures and IsGood false. yHat_, residuals_ and the standard
        // deviations are not reset.
        regressionMatrix_ = new DoubleMatrix( 0, 0 );
        observations_ = new DoubleVector( 0 );
        parameters_ = new DoubleVector( 0 );

        isGood_ = false;
      }
    }

    /// <summary>
    /// Calculates the predicted observations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Calculates the observation vector from the model using the parameters
    /// and predictors.  Note: if the regression model includes an intercept,
    /// the first column of <paramref>A</paramref> must represent the intercept
    /// (e.g. all 1's) and the intercept column of <paramref>A</paramref> must
    /// be the same as that used to generate the data for the model.
    /// </para>
    /// </remarks>
    /// <param name="A">
    /// A matrix where each row is a set of predictors and the length
    /// of each row is equal to the number of predictors in the linear 
    /// model.
    /// </param>
    /// <returns>A predicted value vector where the length of the returned
    /// vector is equal to the number of rows of matrix <paramref>A</paramref>.
    /// </returns>
    public DoubleVector PredictedObservations( DoubleMatrix A )
    {
      // A excludes the intercept column, so its width equals NumberOfPredictors.
      if ( A.Cols != NumberOfPredictors )
        throw new MismatchedSizeException(
          "Independent variable length not equal to number of predictors", 
          A.Cols, NumberOfPredictors);

      DoubleVector yHat;

      if( hasIntercept_ )
      {
        // Parameter 0 is the intercept. The remaining parameters line up with A's columns, and the
        // intercept is added to each row. For example, intercept 2 and slope 3 at x = 4 give 14.
        yHat = ( NMathFunctions.Product( A, 
          parameters_[ new Range( 1, Position.Last ) ] ) );
        for( int i = 0; i < yHat.Length; ++i )
          yHat[i] += parameters_[0];
      }
      else
        yHat = NMathFunctions.Product( A, parameters_ );

      return yHat;
    }

    /// <summary>
    /// Calculates the predicted observations from a set of predictors.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Calculates the observation value from the model using the parameters
    /// and predictors.  Note: if the regression model includes an intercept,
    /// the intercept parameter does *not* have a corresponding variable
    /// in <paramref>x</paramref>.
    /// </para>
    /// </remarks>
    /// <param name="x">
    /// A <c>DoubleVector</c> of predictors to use to find the observation.
    /// The length of the vector is equal to the number of predictors in
    /// the linear model.
    /// </param>
    /// <returns>A predicted value.</returns>
    public double PredictedObservation( DoubleVector x )
    {
      if ( x.Length != NumberOfPredictors )
        throw new MismatchedSizeException( 
          "Independent variable length not equal to number of predictors", 
          x.Length, NumberOfPredictors);

      double yHat;

      if( hasIntercept_ )
      {
        // The same split applies to a single row: a dot product with the slopes, plus the
        // intercept.
        yHat = NMathFunctions.Dot( x, parameters_[ new Range( 1, Position.Last ) ] );
        yHat += parameters_[0];
      }
      else
        yHat = NMathFunctions.Dot( x, parameters_ );

      return yHat;
    }

    /// <summary>
    /// Calculates an interval for an estimate of new observations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Calculates a confidence interval for the mean value of the
    /// dependent variable <i>y</i> for given predictors.
    /// </para>
    /// <para>
    /// If the model includes an intercept,
    /// the intercept does <i>not</i> have a corresponding entry in <i>x</i>.
    /// The intercept parameter is accounted for automatically.
    /// </para>
    /// </remarks>
    /// <param name="x">A <c>DoubleVector</c> representing the set of values
    /// of the predictors used to generate the estimate.  If the model has an
    /// intercept parameter, <i>x</i> should not have a corresponding
    /// predictor.
    /// The intercept parameter is accounted for automatically.
    /// </param>
    /// <param name="confidenceLevel">A <c>double</c> between 0.0 and 1.0
    /// representing the desired interval confidence level.</param>
    /// <seealso cref="Interval"/>
    public Interval PredictionInterval( DoubleVector x, double confidenceLevel )
    {
      DoubleVector modX = null;
      // Rebuilds the full regression row by prefixing the 1 for the intercept, so that it matches
      // the dimension of XTXInv.
      if ( hasIntercept_ )
      {
        modX = new DoubleVector( x.Length + 1 );
        modX[0] = 1.0;
        modX[ new Range( 1, Position.Last, 1 ) ] = x;
      }
      else
        modX = x;

      // Degrees of freedom n - p. For example, 20 observations and 3 parameters give 17.
      int dof = NumberOfObservations - NumberOfParameters;

      TDistribution tDist = new TDistribution( dof );
      // This is sqrt(x' (X'X)⁻¹ x), the leverage term of the mean prediction at x.
      double XdXq = System.Math.Sqrt( NMathFunctions.Dot( modX, 
        NMathFunctions.Product( XTXInv, modX ) ) );

      // Takes the lower-tail quantile at (1 - level) / 2. For example, 0.95 gives 0.025.
      double t = tDist.InverseCDF( ( 1.0 - confidenceLevel ) / 2.0 );

      // Half-width = residual standard deviation × leverage term × t.
      double e = System.Math.Sqrt( Variance ) * XdXq * t;

      double center = PredictedObservation( x );

      return new Interval( center - e, center + e, Interval.Type.Closed );
    }

    /// <summary>
    /// Gets the <c>LinearRegression</c> data for serialization.
    /// </summary>
    /// <param name="si">A <c>SerializationInfo</c>.</param>
    /// <param name="ctx">A <c>StreamingContext</c>.</param>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // The calculator's runtime type is recorded so that the concrete algorithm comes back on
      // deserialization.
      si.AddValue( regressionCalcName_, regressionCalculator_, 
        regressionCalculator_.GetType() );

      si.AddValue( isGoodName_, isGood_ );
      si.AddValue( errorMsgName_, errorMessage_ );
      si.AddValue( regressionDataName_, regressionData_, regressionData_.GetType() );

      // Slices are stored as plain integers, matching the reassembly in the serialization
      // constructor.
      si.AddValue( regMatRowSliceStartName_, regMatRowSlice_.Start );
      si.AddValue( regMatRowSliceNumName_, regMatRowSlice_.NumElements );
      si.AddValue( regMatRowSliceStrideName_, regMatRowSlice_.Stride );

      si.AddValue( regMatColSliceStartName_, regMatColSlice_.Start );
      si.AddValue( regMatColSliceNumName_, regMatColSlice_.NumElements );
      si.AddValue( regMatColSliceStrideName_, regMatColSlice_.Stride );

      si.AddValue( observationDataName_, observationData_, observationData_.GetType() );

      //genearted by setting regression data
      si.AddValue( parametersName_, parameters_, parameters_.GetType() );

      si.AddValue( hasInterceptName_, hasIntercept_ );
      si.AddValue( rowResizeIncrementName_, rowResizeIncrement_ );
      si.AddValue( colResizeIncrementName_, colResizeIncrement_ );
      
      // generated by recalculating the parameters
      si.AddValue( yHatName_, yHat_, yHat_.GetType() );
      si.AddValue( residualsName_, residuals_, residuals_.GetType() );
      si.AddValue( depStdDevName_, depStdDev_ );
      si.AddValue( indStdDevName_, indStdDev_, indStdDev_.GetType() ); 
    }

    /// <summary>
    /// Clones the <c>LinearRegression</c> object.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Returns an independent duplicate of the <c>LinearRegression</c>
    /// object.
    /// </para>
    /// </remarks>
    /// <returns> A deep copy of the <c>LinearRegression</c> object.</returns>
    public object Clone()
    {
      // Every reference field is cloned so the copy shares no storage with this instance. XTXInv_
      // is not copied and is recomputed on demand.
      LinearRegression lin = new LinearRegression();
      lin.regressionCalculator_ = (IRegressionCalculation) 
        regressionCalculator_.Clone();
      lin.isGood_ = isGood_;
      lin.errorMessage_ = errorMessage_;
      lin.regressionData_ = (DoubleMatrix) regressionData_.Clone();
      // regressionMatrix_ and observations_ are cloned separately from their backing stores. In
      // the copy they no longer alias regressionData_ and observationData_ until a mutator
      // re-takes the views.
      lin.regressionMatrix_ = (DoubleMatrix) regressionMatrix_.Clone();
      lin.regMatRowSlice_ = (Slice) regMatRowSlice_.Clone();
      lin.regMatColSlice_ = (Slice) regMatColSlice_.Clone();
      lin.observationData_ = (DoubleVector) observationData_.Clone();
      lin.observations_ = (DoubleVector) observations_.Clone();
      lin.parameters_ = (DoubleVector) parameters_.Clone();
      lin.hasIntercept_ = hasIntercept_;
      lin.rowResizeIncrement_ = rowResizeIncrement_;
      lin.colResizeIncrement_ = colResizeIncrement_;
      lin.yHat_ = (DoubleVector) yHat_.Clone();
      lin.residuals_ = (DoubleVector) residuals_.Clone();
      lin.depStdDev_ = depStdDev_;
      lin.indStdDev_ = (DoubleVector) indStdDev_.Clone();
      return lin;
    }

    internal double CalculateBeta( int index )
    {
      // Standardized coefficient = parameter × sd(x) / sd(y). For example, 2 × 3 / 6 = 1. An
      // intercept column has sd 0 and gives 0. A constant response divides by zero.
      return parameters_[ index ] * ( indStdDev_[ index ] / depStdDev_ );
    }

    // Checks that the first column is 1s. for a DoubleMatrix
    // If so it will be automatically removed from the regression parameters.
    public static bool FirstColumnIsAllOnes( DoubleMatrix A )
    {
      // A matrix with no rows gives an empty column, which counts as all ones.
      return FirstColumnIsAllOnes( A[ Slice.All, 0 ] );
    }

    // Checks that the first column is all 1s for a DoubleVector
    // If so it will be automatically removed from the regression parameters.
    private static bool FirstColumnIsAllOnes( DoubleVector v )
    {
      // Requires an exact 1.0 in every entry, so a value such as 0.9999999 means no intercept.
      for ( int i = 0; i < v.Length; ++i )
        if ( v[i] != 1.0 )
          return false;

      return true;
    }

    // Checks that the first column is a 1s.  For a DataFrame.
    // If so it will be automatically removed from the regression parameters.
    private static bool FirstColumnIsAllOnes( DFNumericColumn c )
    {
      for ( int i = 0; i < c.Count; ++i )
        if ( c[i] != 1.0 )
          return false;

      return true;
    }

    /// <summary>
    /// This is a shared public instance. Constructors clone it so that each regression gets its own
    /// calculator, and any state a fit leaves in the calculator stays per instance.
    /// </summary>
    public static IRegressionCalculation DEFAULT_REGRESSION_CALCULATION = 
      new QRRegressionCalculation();
  }
}
