using System;
using System.Data;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{

/// <summary>
/// Single precision Principal Components Analysis (PCA) functions.
/// </summary>
/// <remarks>
/// <para>
/// Instances of the PCA type are opaque aside from indexing to obtain the
/// principal components.  There are four properties useful for extracting
/// the results of the PCA that are computed on demand.  They are Loadings,
/// Scores, StandardDeviations, and VarianceProportions.  The indexer is included
/// as a convenience function for extracting the principal components of the
/// principal component analysis.
/// </para>
/// <para>
/// PCA decomposes a data matrix, <c>x</c> using the singular value decomposition
/// (<see cref="FloatSVDecomp"/>) to obtain the matrix <c>v</c>,
/// where <c>x = u * d * v<sup>T</sup></c>, where <c>d</c> is a diagonal matrix
/// that represents the vector d_ in this class, containing the singular values.
/// The principal components are the vectors forming the columns of 
/// <c>v</c>, also referred to as loadings.
/// </para>
/// <para>
/// Optionally the data are centered by subtracting each column's mean, and
/// scaled by dividing each column by its norm, before the decomposition.
/// </para>
/// </remarks>
[Serializable()]
public class FloatPCA : ICloneable, ISerializable
{
  #region Construction

  /// <summary>
  /// Performs principal components analysis on a FloatMatrix.
  /// </summary>
  /// <param name="data">
  /// Matrix on which to compute the principal components (typically not transposed).
  /// </param>
  /// <remarks>
  /// Data are centered before principal components are computed, and not scaled.
  /// </remarks>
  public FloatPCA( FloatMatrix data )
    : this( data, DEFAULT_CENTER, DEFAULT_SCALE, true )
  {
  }


  /// <summary>
  /// Performs principal components analysis on a <see cref="FloatMatrix" />
  /// by decomposing with singular value decomposition.
  /// </summary>
  /// <param name="data">
  /// Observation matrix on which to compute the principal components
  /// (typically not transposed).
  /// </param>
  /// <param name="center">
  /// Whether to center the data by subtracting the column means before
  /// computing the principal components.
  /// </param>
  /// <param name="scale">
  /// Whether to scale the data by dividing through each column's norm.
  /// </param>
  /// <remarks>
  /// Centering the data is frequently advisable prior to computing the
  /// principal components.
  /// </remarks>
  public FloatPCA( FloatMatrix data, bool center, bool scale )
    : this( data, center, scale, true )
  {
  }

  /// <summary>
  /// Constructs a FloatPCA from the serialized info.
  /// </summary>
  /// <param name="si">Serialization info.</param>
  /// <param name="ctx">Streaming context.</param>
  public FloatPCA( SerializationInfo si, StreamingContext ctx )
  {
    // The keys must match those written by GetObjectData.
    x_ = (FloatMatrix)si.GetValue( xName_, typeof( FloatMatrix ) );
    v_ = (FloatMatrix)si.GetValue( vName_, typeof( FloatMatrix ) );
    d_ = (FloatVector)si.GetValue( dName_, typeof( FloatVector ) );
    center_ = si.GetBoolean( centerName_ );
    scale_ = si.GetBoolean( scaleName_ );
    means_ = (FloatVector)si.GetValue( meansName_, typeof( FloatVector ) );
    norms_ = (FloatVector)si.GetValue( normsName_, typeof( FloatVector ) );
  }

  #endregion

  #region Properties

  /// <summary>
  /// Returns the preprocessed matrix on which the principal components were
  /// computed.
  /// </summary>
  /// <value>Matrix of preprocessed date.</value>
  public FloatMatrix Data
  {
    get { return x_; }
  }

  /// <summary>
  /// Number of data points.
  /// </summary>
  /// <value>Number of observations in the pca.</value>
  public int NumberOfObservations
  {
    // Each row is one observation.
    get { return x_.Rows; }
  }

  /// <summary>
  /// Number of variables.
  /// </summary>
  /// <value>Number of varaibles in the pca.</value>
  public int NumberOfVariables
  {
    // Each column is one variable.
    get { return x_.Cols; }
  }

  /// <summary>
  /// Whether data were centered (the column mean substracted) prior to computing
  /// the principal components.
  /// </summary>
  /// <value>Whether the data are centered.</value>
  public bool IsCentered
  {
    get { return center_; }
  }

  /// <summary>
  /// Wheter data were scaled (the column colum divided by its norm) prior to
  /// computing the principal components.
  /// </summary>
  /// <value>Whether columns are scaled.</value>
  public bool IsScaled
  {
    get { return scale_; }
  }

  /// <summary>
  /// FloatVector of column means of the data matrix for a PCA.
  /// </summary>
  /// <value>FloatVector of column means.</value>
  public FloatVector Means
  {
    // These are the column means of the input, computed before any centering.
    get { return means_; }
  }

  /// <summary>
  /// FloatVector of column norms (square root of the sum of squares) of data matrix for a PCA.
  /// </summary>
  /// <value>Column norms.</value>
  public FloatVector Norms
  {
    // These norms are computed after centering, when centering is enabled.
    get { return norms_; }
  }

  /// <summary>
  /// Loadings (principal components) of the PCA.
  /// </summary>
  /// <value>The principal components matrix.</value>
  public FloatMatrix Loadings
  {
    get { return v_; }
  }

  /// <summary>
  /// Scores (transformed data) of the PCA.
  /// </summary>
  /// <value>Matrix of scores.</value>
  /// <remarks>
  /// The Scores property returns the product of the preprocessed data and the
  /// loadings; when the data were scaled, the product is multiplied by the
  /// square root of the number of observations minus one.
  /// </remarks>
  public FloatMatrix Scores
  {
    get
    {
      if ( scale_ )
      {
        // With scaling, d_ already equals the standard deviations, so the product is multiplied
        // back by sqrt(n - 1) to put the scores on the data scale.
        return NMathFunctions.Product( x_, v_ ) * ( ( float ) Math.Sqrt( x_.Rows - 1 ) );
      }
      else
      {
        return NMathFunctions.Product( x_, v_ );
      }
    }
  }

  /// <summary>
  /// Property for extracting the eigen values of the matrix.
  /// </summary>
  /// <value>Variances of the projected data.</value>
  /// <remarks>
  /// Variances, projected data where each variable has mean zero.
  /// The sum of the elements is the trace of the covarianc matrix of
  /// the given data.
  /// </remarks>
  public FloatVector Eigenvalues
  {
    // Each eigenvalue is a squared standard deviation.
    get { return NMathFunctions.Pow( StandardDeviations, 2f ); }
  }

  /// <summary>
  /// Returns the standard deviations of each projected variable.
  /// </summary>
  /// <value>Standard deviations of the projected data.</value>
  public FloatVector StandardDeviations
  {
    get
    {
      if ( scale_ )
      {
        // With scaling by norms, the singular values are used as the standard deviations directly.
        return d_;
      }
      else
      {
        // Without scaling, a singular value divided by sqrt(n - 1) is the standard deviation of
        // that component. With d = 6 and 10 rows, this gives 6 / 3 = 2.
        return d_ / ( ( float ) Math.Sqrt( x_.Rows - 1 ) );
      }
    }
  }

  /// <summary>
  /// Expected proportion of total variance explained by each variable.
  /// </summary>
  /// <value>The proportion of variance accounted for by each variable.</value>
  public FloatVector VarianceProportions
  {
    get
    {
      // Squared singular values are proportional to the variances, so their shares give the
      // proportions. For d = {3, 1}, the proportions are {0.9, 0.1}.
      FloatVector vp = NMathFunctions.Pow( d_, 2f );
      return vp / NMathFunctions.Sum( vp );
    }
  }

  /// <summary>
  /// Expected cumulative proportion of total variance explained by the first i variables.
  /// </summary>
  /// <value>The expected cumulative proportion of variance.</value>
  public FloatVector CumulativeVarianceProportions
  {
    get { return NMathFunctions.CumulativeSum( VarianceProportions ); }
  }

  /// <summary>
  /// Returns the i-th principal component.
  /// </summary>
  /// <value>The i-the principal component.</value>
  public FloatVector this[ int index ]
  {
    get
    {
      // The range is checked against the column count, which is the number of loadings.
      if ( ( index < 0 ) || ( index >= NumberOfVariables ) )
      {
        throw new InvalidArgumentException( "Principal component number out of range." );
      }
      return v_.Col( index );
    }
  }

  #endregion

  #region Methods

  /// <summary>
  /// Returns a deep copy of the FloatPCA.
  /// </summary>
  /// <returns>A deep clone.</returns>
  public Object Clone()
  {
      // The private parameterless constructor skips the decomposition; every field is set below.
      FloatPCA pcaClone = new FloatPCA();
      pcaClone.x_ = (FloatMatrix)x_.Clone();
      pcaClone.v_ = (FloatMatrix)v_.Clone();
      pcaClone.d_ = (FloatVector)d_.Clone();
      pcaClone.center_ = center_;
      pcaClone.scale_ = scale_;
      pcaClone.means_ = (FloatVector)means_.Clone();
      pcaClone.norms_ = (FloatVector)norms_.Clone();

      return pcaClone;
  }

  /// <summary>
  /// Implemented for <see cref="System.Runtime.Serialization.ISerializable"/>.
  /// </summary>
  public virtual void GetObjectData( SerializationInfo si,
                                     StreamingContext ctx )
  {
    si.AddValue( xName_, x_ );
    si.AddValue( vName_, v_ );
    si.AddValue( dName_, d_ );
    si.AddValue( centerName_, center_ );
    si.AddValue( scaleName_, scale_ );
    si.AddValue( meansName_, means_ );
    si.AddValue( normsName_, norms_ );
  }

  /// <summary>
  /// Computes number of principal components needed in the PCA to capture the
  /// given variance proportion.
  /// </summary>
  /// <param name="varianceProportion">
  /// Percentage of variance to find threshold for.
  /// </param>
  /// <returns>Threshold for the PCA.</returns>
  public int Threshold( double varianceProportion )
  {
    // Bounds are inclusive. 0 yields 1 because at least one component is always returned.
    if ( varianceProportion < 0 || varianceProportion > 1 )
    {
      throw new InvalidArgumentException( "Variance proportion in PCA must be between 0 and 1." );
    }

    int i = 0;
    // The property is recomputed on every pass through this loop.
    while ( i < d_.Length - 1 &&
            CumulativeVarianceProportions[ i ] < varianceProportion )
    {
      i++;
    }
    // A count, not an index. For cumulative proportions {0.6, 0.9, 1.0} and 0.85, the loop stops
    // at i = 1 and the method returns 2. If the target is never reached, the result is
    // the number of singular values.
    return ( i + 1 );
  }

  #endregion

  #region Private Methods

  /// <summary>
  /// Centers columns about theri mean.
  /// </summary>
  private void CenterColumns()
  {
    for ( int i = 0; i < x_.Rows; i++ )
      {
    for ( int j = 0; j < x_.Cols; j++ )
      {
        // means_ must already hold the column means of x_.
        x_[ i, j ] = x_[ i, j ] - means_[ j ];
      }
      }
  }

  /// <summary>
  /// Scales column norms.
  /// </summary>
  private void ScaleColumns()
  {
    for ( int i = 0; i < x_.Rows; i++ )
      {
    for ( int j = 0; j < x_.Cols; j++ )
      {
        // A column with zero norm yields NaN or infinity here.
        x_[ i, j ] = x_[ i, j ] / norms_[ j ];
      }
      }
  }

  private FloatPCA()
  {
  }
  #endregion

  #region Private Constructors

  private FloatPCA( FloatMatrix data, bool center, bool scale, bool clone )
  {
    if ( clone )
      {
    // The data is cloned by default because centering and scaling overwrite x_.
    x_ = (FloatMatrix)( data.Clone() );
      }
    else
      {
    x_ = data;
      }

    center_ = center;
    // The means are taken before centering, so they describe the raw data and are stored either
    // way.
    means_ = NMathFunctions.Mean( x_ );
    if ( center_ )
      {
    CenterColumns();
      }

    scale_ = scale;
    // The norms are computed after centering, so with centering they measure the spread around the
    // mean. They are stored even when scaling is off.
    norms_ = NMathFunctions.Sqrt( NMathFunctions.Sum( x_ * x_ ) );
    if ( scale_ )
      {
    ScaleColumns();
      }

    // The decomposition runs on the preprocessed x_. Its right vectors become the loadings and its
    // singular values d_.
    FloatSVDecomp svd = new FloatSVDecomp( x_ );
    v_ = svd.RightVectors;
    d_ = svd.SingularValues;
  }

  #endregion

  #region Private Members

  /// <summary>
  /// Serialization keys. Renaming any of them breaks reading previously serialized instances.
  /// </summary>
  private static string xName_ = "x";
  private static string vName_ = "v";
  private static string dName_ = "d";
  private static string centerName_ = "center";
  private static string scaleName_ = "scale";
  private static string meansName_ = "means";
  private static string normsName_ = "norms";

  private FloatMatrix x_;
  private FloatMatrix v_;
  private FloatVector d_;
  private bool center_;
  private bool scale_;
  private FloatVector means_;
  private FloatVector norms_;

  /// <summary>
  /// By default, data is centered but not scaled.
  /// </summary>
  private static bool DEFAULT_CENTER = true;
  private static bool DEFAULT_SCALE = false;

  #endregion
}
}
