using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Principle component analysis.
   /// </summary>
   /// <remarks>
   /// <para>
   /// The <c>PCA</c> class, in its simplest application, accepts a data
   /// matrix of <i>p</i> observations (rows) of <i>d</i> variables
   /// (columns).  The columns of the data matrix constitute a basis, but
   /// usually not an orthogonal one.  The PCA transformation produces a
   /// matrix of loadings that transform the set of vectors spanned by the
   /// columns of the data matrix into a minimal-size set of mutually
   /// perpendicular vectors.  This new basis, called the <i>principal
   /// components</i> loads high-variance dimensions first.  In
   /// statistical terms, the matrix of system loadings is a transformation
   /// matrix whose columns are the eigenvectors of the covariance matrix
   /// between the retained variables.  If the data is normally distributed
   /// and/or the relationships are linear, these components will be
   /// independent or as close to independent as can be measured.
   /// </para>
   /// <para>
   /// The <c>PCA</c> class has some other functions as well.  First, the
   /// columns of the data matrix can be centered and scaled before
   /// decomposition, in order to avoid artifacts stemming from differences
   /// in measurement units and/or magnitudes between columns.  Also, if
   /// <c>PCA</c> is called with more columns (independent variables) than
   /// rows (observations), it will throw a exception, so the class doubles
   /// as a tool for eliminating redundant variables in a data set.
   /// </para>
   /// <para>
   /// Given the principal components, the data matrix can be transformed
   /// into a matrix of <i>scores</i>, equal in dimension to the data
   /// set, for use in model building.  The primary statistical value of the
   /// scores is that when used in a regression, collinearity has been
   /// eliminated, allowing for much higher resolution of the loadings of
   /// each principal component on the dependent
   /// variable(s). Geometrically, the scores are the data set transformed
   /// from the original space to the principal component space.  Each
   /// column of the score matrix has a mean and variance.  The score
   /// for the first principal component has the highest variance of
   /// all of the columns, the second principal component score has the
   /// second largest variance of all the columns of the score matrix, and
   /// so on.
   /// </para>
   /// </remarks>
   [Serializable]
   public class DoublePCA : ICloneable, ISerializable
   {
      #region Constructors


      /// <summary>
      /// Constructor for derived classes.
      /// </summary>
      protected DoublePCA() {}


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Constructor[@name="Data"]/*'/>
      public DoublePCA( DoubleMatrix data ) :
         this( data, DEFAULT_CENTER, DEFAULT_SCALE, true )
      {}

      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Constructor[@name="DataCentered"]/*'/>
      public DoublePCA( DoubleMatrix data, bool center, bool scale ) :
         this( data, center, scale, true ) {}


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Constructor[@name="DataFrame"]/*'/>
      public DoublePCA( DataFrame data ) :
         this( data.ToDoubleMatrix(), DEFAULT_CENTER, DEFAULT_SCALE, false )
      {}

      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Constructor[@name="DataFrameCentered"]/*'/>
      public DoublePCA( DataFrame data, bool center, bool scale ) :
         this( data.ToDoubleMatrix(), center, scale, false ) {}

      /// <summary>
      /// The inflating constructor
      /// </summary>
      /// <param name="si">The <see cref="SerializationInfo"/> containing
      /// the data required to inflate the object.</param>
      /// <param name="ctx">The <see cref="StreamingContext"/> containing
      /// the streaming context.</param>
      public DoublePCA( SerializationInfo si, StreamingContext ctx )
      {
         // Restores exactly the seven fields written by GetObjectData, under the same names, so
         // the SVD is not recomputed and x_ keeps whatever centering and scaling it had when
         // saved.
         x_ = (DoubleMatrix) si.GetValue( xName_, typeof( DoubleMatrix ) );
         v_ = (DoubleMatrix) si.GetValue( vName_, typeof( DoubleMatrix ) );
         d_ = (DoubleVector) si.GetValue( dName_, typeof( DoubleVector ) );
         center_ = si.GetBoolean( centerName_ );
         scale_ = si.GetBoolean( scaleName_ );
         means_ = (DoubleVector) si.GetValue( meansName_, 
                                              typeof( DoubleVector ) );
         norms_ = (DoubleVector) si.GetValue( normsName_, 
                                              typeof( DoubleVector ) ); 
      }

      private DoublePCA( DoubleMatrix data, bool center, 
                         bool scale, bool clone )
      {
         if ( clone )
         {
            x_ = (DoubleMatrix) data.Clone();
         }
         else
         {
            x_ = data;
         }

         center_ = center;
         // Means are taken from the raw data before centering, so Means always reports the
         // original column means whether or not centering is applied.
         means_ = NMathFunctions.Mean( x_ );
         if ( center_ )
         {
            // Centering must happen before the norms are computed, because the norms are then
            // taken of the centered columns and scaling divides each centered column by its own
            // length.
            CenterColumns();
         }

         scale_ = scale;
         // Each norm is the square root of the column's sum of squares, computed after any
         // centering. For a centered column of 3, -3, 0 the norm is sqrt(18), about 4.243; a
         // column that is all zero gives a norm of zero, and scaling then divides by zero.
         norms_ = NMathFunctions.Sqrt( NMathFunctions.Sum( x_ * x_ ) );
         if ( scale_ )
         {
            ScaleColumns();
         }

         // Decomposes the prepared data, x = U * Sigma * V', so the right singular vectors are the
         // loadings and the singular values drive the standard deviations and variance shares.
         DoubleSVDecomp svd = new DoubleSVDecomp( x_ );
         v_ = svd.RightVectors;
         d_ = svd.SingularValues;
      }

      #endregion Constructors

      #region Properties

      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="DataMatrix"]/*'/>
      public DoubleMatrix Data
      {
         get { return x_; }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="NumberOfObservations"]/*'/>
      public int NumberOfObservations
      {
         get { return x_.Rows; }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="NumberOfVariables"]/*'/>
      public int NumberOfVariables
      {
         get { return x_.Cols; }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="IsCentered"]/*'/>
      public bool IsCentered
      {
         get { return center_; }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="IsScaled"]/*'/>
      public bool IsScaled
      {
         get { return scale_; }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="Means"]/*'/>
      public DoubleVector Means
      {
         get { return means_; }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="Norms"]/*'/>
      public DoubleVector Norms
      {
         get { return norms_; }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="Loadings"]/*'/>
      public DoubleMatrix Loadings
      {
         get { return v_; }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="Scores"]/*'/>
      public DoubleMatrix Scores
      {
         get
         {
            if ( scale_ )
            {
               // With scaling, every column has unit length, so d_ already equals the standard
               // deviation; multiplying the projection by sqrt(rows - 1) puts the scores on the
               // same footing as the unscaled case.
               return NMathFunctions.Product( x_, v_ ) * 
                  Math.Sqrt( x_.Rows - 1 );
            }
            else
            {
               return NMathFunctions.Product( x_, v_ );
            }
         }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="Eigenvalues"]/*'/>
      public DoubleVector Eigenvalues
      {
         // Each eigenvalue is the square of a component standard deviation, so it is the variance
         // of that component.
         get { return NMathFunctions.Pow( StandardDeviations, 2.0 ); }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="StandardDeviations"]/*'/>
      public DoubleVector StandardDeviations
      {
         get
         {
            if ( scale_ )
            {
               // A scaled column has unit length, so d_ is returned as it stands here. Without
               // scaling, d_ / sqrt(n - 1) turns singular values into sample standard deviations.
               // For example, d = 6 with 10 rows gives 6 / 3 = 2.
               return d_;
            }
            else
            {
               return d_ / Math.Sqrt( x_.Rows - 1 );
            }
         }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="VarianceProportions"]/*'/>
      public DoubleVector VarianceProportions
      {
         get
         {
            // The shares rest on squared singular values, so the sqrt(n - 1) factor cancels and
            // the result does not depend on scaling. For example, d = 3 and 1 give 9/10 and 1/10.
            DoubleVector variances = NMathFunctions.Pow( d_, 2.0 );
            return variances / NMathFunctions.Sum( variances );
         }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="CumulativeVarianceProportions"]/*'/>
      public DoubleVector CumulativeVarianceProportions
      {
         get
         {
            return NMathFunctions.CumulativeSum( VarianceProportions );
         }
      }


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Property[@name="Indexer"]/*'/>
      public DoubleVector this[ int index ]
      {
         get
         {
            // The check uses the number of variables, but v_ has one column for each right
            // singular vector.
            if ( index < 0 || index >= NumberOfVariables )
            {
               throw new InvalidArgumentException( 
                  "Principal component number out of range." );
            }

            return v_.Col( index );
         }
      }

      #endregion Properties

      #region Methods

      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Method[@name="Clone"]/*'/>
      public object Clone()
      {
         DoublePCA that = new DoublePCA();

         that.x_ = (DoubleMatrix) x_.Clone();
         that.v_ = (DoubleMatrix) v_.Clone();
         that.d_ = (DoubleVector) d_.Clone();
         that.center_ = center_;
         that.scale_ = scale_;
         that.means_ = (DoubleVector) means_.Clone();
         that.norms_ = (DoubleVector) norms_.Clone();

         return that;
      }

      /// <summary>
      /// Inflates a serialized object.
      /// </summary>
      /// <remarks>
      /// This function allows a DoublePCA object to be correctly deserialized.
      /// </remarks>
      /// <param name="si">A <see cref="SerializationInfo"/> containing the data
      /// required to inflate the object.</param>
      /// <param name="ctx">A <see cref="StreamingContext"/> containing
      /// source and destination of the serialized stream.</param>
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


      /// <include file='Developer/Statistics/code-doc/DoublePCA.xml'
      /// path='CodeDoc/Method[@name="Threshold"]/*'/>
      public int Threshold( double varianceProportion )
      {
         if ( varianceProportion < 0.0 || varianceProportion > 1.0 )
         {
            throw new InvalidArgumentException(
               "Variance proportion in PCA must be between 0 and 1." );
         }

         int threshold = 0;
         // Counts the components that come before the cumulative share first reaches the requested
         // proportion, then adds one to include that component. For cumulative shares 0.6, 0.85
         // and 1.0 with a requested 0.8, the loop stops at index 1 and the result is 2.
         while ( threshold < d_.Length - 1 &&
                 CumulativeVarianceProportions[ threshold ] < 
                    varianceProportion )
         {
            ++threshold;
         }

         // If the requested proportion is never reached, the loop stops at the last singular value
         // and the result is the number of singular values.
         return threshold + 1;
      }
      #endregion Methods

      #region Implementation

      private void CenterColumns()
      {
         for ( int row = 0; row < x_.Rows; ++row )
         {
            for ( int col = 0; col < x_.Cols; ++col )
            {
               // Works in place on x_, which the constructor has already cloned or taken over.
               x_[ row, col ] = x_[ row, col ] - means_[ col ];
            }
         }
      }

      private void ScaleColumns()
      {
         for ( int row = 0; row < x_.Rows; ++row )
         {
            for ( int col = 0; col < x_.Cols; ++col )
            {
               // A zero norm gives NaN or infinity in that column.
               x_[ row, col ] = x_[ row, col ] / norms_[ col ];
            }
         }
      }


      // Instance variables

      // Pricipal components are linear combinations of the
      // original variables and are orthogonal to each other.

      // The data matrix with observations on the rows and
      // variables on the columns.
      protected DoubleMatrix x_;

      // Loadings matrix.  Linear combinations of the original
      // variables (columns of x) needed to reconstruct the
      // variables of the principal components.  Eigenvectors of the
      // estimated covariance matrices. 
      protected DoubleMatrix v_;

      // The diagonal of the diagonal matrix \Sigma that solves
      // svdecomp of x.  
      protected DoubleVector d_;

      // Are the columns centered?
      protected bool center_;

      // Are the columns scaled?
      protected bool scale_;

      // Column means.
      protected DoubleVector means_;

      // Column magnitudes.
      protected DoubleVector norms_;


      // Serialization names of the instance variables.
      private static string xName_ = "x";
      private static string vName_ = "v";
      private static string dName_ = "d";
      private static string centerName_ = "center";
      private static string scaleName_ = "scale";
      private static string meansName_ = "means";
      private static string normsName_ = "norms";

      // Defaults are R defaults.
      private static bool DEFAULT_CENTER = true;
      /// <summary>
      /// With these defaults the data is centered but not scaled.
      /// </summary>
      private static bool DEFAULT_SCALE = false;

      #endregion Implementation
   }
}
