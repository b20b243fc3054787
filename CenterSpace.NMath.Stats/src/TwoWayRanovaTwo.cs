using System;
using System.Data;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Type 2 repeated measures two-way analysis of variance.
  /// </summary>
  /// <remarks>
  /// <para>Two-way ANOVA is an extension of one-way ANOVA. In this
  /// procedure there are two factors. One factor, Factor A, has j levels;
  /// the other factor, Factor B, has k levels.</para>
  /// <para>Repeated measures ANOVAs are used when the same subject is
  /// tested repeatedly, with each of the treatments being presented to the
  /// same subject. In this situation the repeated measurements on the same
  /// subject are not independent. One or more measurements that are taken
  /// from the same subject tend to be more alike. Such measurements are called
  /// <i>dependent</i>. The interdependence of such measurements is reflected
  /// in the total Sum of Squares and the degrees of freedom in a
  /// Repeated Measures ANOVA. It is for this reason that a different
  /// calculation of total Sum of Squares and degrees of freedom is used
  /// in a Repeated Measures ANOVA.</para>
  /// <para>In repeated measures ANOVAs, Sum of Squares and mean squares are
  /// computed just as they are in the traditional model. However in the
  /// repeated measures ANOVA part of the Sum of Squares is taken out
  /// and put into a Sum of Squares between subjects. This is based
  /// on the same concept of dependence between repeated observations
  /// made on the same subject.</para>
  /// <para>Examples of repeated measures ANOVAs are: measuring reaction times
  /// of the same subject under several treatments; samples of individuals are
  /// exposed to different test conditions; and experiments in which
  /// the parent variable is time, so that multiple measurements are taken
  /// on the same subject.</para>
  /// <para>Two-way repeated measures ANOVA can be of two different types.
  /// The active factor could consist of repeated measures on the same subject,
  /// and the another factor (the passive factor) could be independent;
  /// this is called the Type 1 model. Or both factors could consist of
  /// repeated measures on the same subject; this is called the
  /// Type 2 Model. Even though <c>TwoWayRanovaOne</c> defines
  /// the Type 1 model, it is not derived from this class.</para>
  /// <para>The Type 2 model has three random factors: a Random (or Subject)
  /// factor, and the independent factors A and B that, by convention, are
  /// subscripted i and j. It is expressed:</para>
  /// <img src="TypeIIDataRep.png" />
  /// <para>where yijk represents the score for observation k when Factor A
  /// equals ai and factor B equals bj, and m represents the overall mean. The
  /// terms r, a, and b are the main factor effects, and rab is a residual
  /// term.</para>
  /// <para>A computer friendly version of the model is a regression model. The
  /// main requirement of building a linear regression version of the ANOVA
  /// model is that all the data be put into a regression matrix. In the Type 2
  /// model there will be j(n–1) + k(n–1) subject columns, j-1 A columns,
  /// k-1 B columns, plus j-1 AB columns (one column for every
  /// df in the model.</para>
  /// <para>In two-way ANOVA with repeated measures the main goal is
  /// to test for the main effects (factors A and B) as well as the
  /// interaction effect between factors A and B. For this to be
  /// done, however, it must be determined that the assumption of
  /// compound symmetry has been satisfied. In repeated measures ANOVAs the
  /// assumption of sphericity, also known as compound symmetry, must hold for
  /// hypothesis testing purposes. This assumption refers to the condition that
  /// for every pair of treatment combinations, the correlations are equal. For
  /// example, suppose a study using one independent factor of treatment
  /// intervals was designed to test performance in a manual task after a period
  /// of REM sleep deprivation. The group is exposed to three dreaming
  /// treatments. Sphericity requires that the correlations of three possible
  /// treatment combinations (T1 and T2, T1 and T3, T2 and T3) are all equal.
  /// Therefore, if a study requires repeated treatment combinations (e.g., of
  /// groups), and each of those studies are tested repeatedly (n times), the
  /// correlations for each treatment combination should be equal across the n
  /// tested subjects.</para>
  /// <para>Compound symmetry is a slightly stronger assumption than
  /// sphericity, and its general presence is what dictates the validity
  /// of the hypotheses tested. Violation of this property increases the
  /// probability of a type I error in the hypothesis testing.
  /// </para>
  /// <para>The <i>F</i> test for Factor A is based on the ratio of mean
  /// square of Factor A to the mean square of Subj/A thus the
  /// denominator for the model and the yijk observations.
  /// The <i>F</i> test for factor B is base on the ratio of the mean
  /// square of factor B to mean square of Subj/B thus the denominator
  /// for the model and the yijk observations.
  /// For the A x B (interaction effect) the method of constructing
  /// the <i>F</i> ratios involves dividing the sum of the squared
  /// interaction deviations by the degrees of freedom for the
  /// interaction effects. The resulting ratio is then divided by
  /// the average interaction deviation. Thus, the denominator for the model
  /// contains the regression parameters involving the A x B, Subj/A,
  /// and Subj/B.
  /// </para>.
  /// <para><b>Implementation Notes</b></para>
  /// <para>Two-way repeated measures ANOVA is implemented by creation of a
  /// regression matrix which contains dummy variables
  /// that are same as fixed factors two-way ANOVA models.</para>
  ///
  /// <para><b>References</b></para>
  /// <list type="bullet">
  /// <item><description>Schmidt, G. L. and Toto, C. L. (1991).
  /// A MicroGuide to the Analysis of Variance (ANOVA).
  /// SPSS, Inc.</description></item>
  /// <item><description>Hirsh, B. *Analysis of Variance: Repeated
  /// Measures Designs: Type 1 and Type 2 Two Factor Type.
  /// http://trochim.human.cornell.edu/kb/anova2w.htm.</description></item>
  /// </list>
  /// </remarks>
  [Serializable]
  public class TwoWayRanovaTwo : TwoWayAnova, ICloneable, ISerializable
  {
    #region Properties

    /// <summary>
    /// Returns the two-way repeated measures type 2 ANOVA table.
    /// </summary>
    public TwoWayRanovaTwoTable RanovaTable
    {
      // The cast holds because CreateAnovaTable is the only place here that assigns anovaTable_,
      // and it always stores a TwoWayRanovaTwoTable.
      get { return (TwoWayRanovaTwoTable)anovaTable_; }
    }


    /// <summary>
    /// Returns an array of the ANOVA subject effects.
    /// </summary>
    public AnovaRegressionSubjectParam[] RegressionSubjectParameters
    {
      get
      {
        // Built on first access and cached. Deserialization sets the cache back to null, so it is
        // rebuilt from the restored column indexes.
        if ( subjectParameters_ == null )
        {
          // There is one parameter per subject dummy for each non-reference level of A and of B.
          // For example, 4 subjects (3 dummies), 2 A levels and 3 B levels give 3 * (2 + 3 - 2) =
          // 9 parameters.
          int numSubjectParams = numSubjectDummyVars_ *
            (factorA_.NumberOfLevels + factorB_.NumberOfLevels - 2);

          subjectParameters_ = new AnovaRegressionSubjectParam[numSubjectParams];

          //Factor A subject parameters
          int nextCol = factorASubjSScol_ + 1;
          // The A entries fill the front of the array and the B entries continue from here, so
          // this index is not reset between the two loops.
          int nextIndex = 0;
          // The last level is contrast coded as -1 in every column and has no column of its own,
          // so it gets no parameter.
          for ( int i = 0; i < factorA_.NumberOfLevels-1; i++ )
          {
            Object level = factorA_.Levels[i];

            for ( int j = 0; j < numSubjectDummyVars_; j++ )
            {
              // Indexes into parameterSumsOfSquares_ run one ahead of regressionMatrix_ columns,
              // which is why nextCol starts at factorASubjSScol_ + 1. Every other reader of
              // parameterSumsOfSquares_ in this class uses the same offset.
              subjectParameters_[nextIndex++] =
                new AnovaRegressionSubjectParam(
                  lr_, nextCol, parameterSumsOfSquares_[nextCol], j,
                  factorA_.Name, level, 1);
              // Columns are laid out A level major, subject dummy minor, matching the nested loops
              // in FillInRegressionMatrix.
              nextCol++;

            }

          }

          // Factor B subject parameters
          nextCol = factorBSubjSScol_ + 1;

          // The B block has the same layout as the A block. Only the starting column changes.
          for ( int i = 0; i < factorB_.NumberOfLevels-1; i++ )
          {
            Object level = factorB_.Levels[i];

            for ( int j = 0; j < numSubjectDummyVars_; j++ )
            {
              subjectParameters_[nextIndex++] =
                new AnovaRegressionSubjectParam(
                  lr_, nextCol, parameterSumsOfSquares_[nextCol], j,
                  factorB_.Name, level, 1);
              nextCol++;
            }

          }

        }

        return subjectParameters_;
      }
    }

    #endregion Properties

    #region Methods

    #region Constructors

    /// <summary>
    /// Constructs an <c>TwoWayRanovaTwo</c> by fitting the two-way
    /// repeated measures type 2 ANOVA model.
    /// </summary>
    /// <param name="data">
    ///   Data frame whose columns are Factor A, or a Factor B,
    ///   and a data column.
    /// </param>
    /// <param name="factorAcolIndex">Zero-based index of Factor A column.</param>
    /// <param name="factorBcolIndex">Zero-based index of Factor B column.</param>
    /// <param name="dataColIndex">Zero-based index of data column.</param>
    /// <exception cref="ArgumentNullException"><paramref name="data"/> is a
    ///   null reference (<c>Nothing</c> in VisualBasic).</exception>
    /// <exception cref="ArgumentException"><paramref name="factorAcolIndex"/>,
    ///   <paramref name="factorBcolIndex"/>, or
    ///   <paramref name="dataColIndex"/> is out of range.</exception>
    public TwoWayRanovaTwo( DataFrame data,
      int factorAcolIndex, int factorBcolIndex, int dataColIndex )
      : base( data, factorAcolIndex, factorBcolIndex, dataColIndex )
    {
    }

    /// <summary>
    /// Constructs an empty <c>TwoWayRanovaTwo</c>.
    /// </summary>
    protected TwoWayRanovaTwo()
    {
    }

    #endregion Constructors

    #region ISerializable Members

    // De-serialization constructor.
    /// <summary>
    /// Deserializes an <c>TwoWayRanovaTwo</c> from stream.
    /// </summary>
    /// <param name="si">Serialization information object.</param>
    /// <param name="ctx">Stream context object.</param>
    [CLSCompliant( false )]
    public TwoWayRanovaTwo( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx )
    {
      // These must be read under the same names that GetObjectData writes. They restore the column
      // layout that FillInRegressionMatrix computed, without rebuilding the matrix.
      numSubjectDummyVars_ = si.GetInt32( numSubjectDummyVarsName_ );
      subjectCol_ = si.GetInt32( subjectColName_ );
      factorAssCol_ = si.GetInt32( factorAssColName_ );
      factorASubjSScol_ = si.GetInt32( factorASubjSScolName_ );
      factorBssCol_ = si.GetInt32( factorBssColName_ );
      factorBSubjSScol_ = si.GetInt32( factorBSubjSScolName_ );
      factorInteractionCol_ = si.GetInt32( factorInteractionColName_ );

      // Lazy evaluate this.
      subjectParameters_ = null;
    }


    /// <summary>
    /// Serializes an <c>TwoWayRanovaTwo</c>.
    /// </summary>
    /// <param name="info">The serialization information object.</param>
    /// <param name="context">The stream context.</param>
    public override void GetObjectData( SerializationInfo info,
      StreamingContext context )
    {
      // The base state is written first, and the deserialization constructor reads it back through
      // base(si, ctx) before these fields.
      base.GetObjectData( info, context );
      info.AddValue( numSubjectDummyVarsName_, numSubjectDummyVars_ );
      info.AddValue( subjectColName_, subjectCol_ );
      info.AddValue( factorAssColName_, factorAssCol_ );
      info.AddValue( factorASubjSScolName_, factorASubjSScol_ );
      info.AddValue( factorBssColName_, factorBssCol_ );
      info.AddValue( factorBSubjSScolName_, factorBSubjSScol_ );
      info.AddValue( factorInteractionColName_, factorInteractionCol_ );
    }

    #endregion ISerializable Members

    #region ICloneable Members

    /// <summary>
    /// Returns a copy of this <c>TwoWayRanovaTwo</c>.
    /// </summary>
    public override object Clone()
    {
      // The protected empty constructor skips fitting, so every field the table and parameter
      // accessors read has to be copied by hand below.
      TwoWayRanovaTwo cloned = new TwoWayRanovaTwo();
      // The matrix and the regression objects are cloned. observations_ and
      // parameterSumsOfSquares_ are shared with the original instead.
      cloned.regressionMatrix_ = (DoubleMatrix)regressionMatrix_.Clone();
      cloned.observations_ = observations_; // clone by reference ok

      cloned.lr_ = (LinearRegression)lr_.Clone();

      cloned.cells_ = new DFNumericColumn[cells_.GetLength( 0 ), cells_.GetLength( 1 )];
      for ( int i = 0; i < cells_.GetLength( 0 ); i++ )
      {
        for ( int j = 0; j < cells_.GetLength( 1 ); j++ )
        {
          // The clone gets its own array, but each cell column is the same object as in the
          // original.
          cloned.cells_[i, j] = cells_[i, j]; // clone by reference ok.
        }
      }

      cloned.factorA_ = (Factor)factorA_.Clone();
      cloned.factorB_ = (Factor)factorB_.Clone();

      cloned.lrAnova_ = (LinearRegressionAnova)lrAnova_.Clone();
      cloned.parameterSumsOfSquares_ = parameterSumsOfSquares_;

      // These indexes must be copied before CreateAnovaTable, which slices parameterSumsOfSquares_
      // by them.
      cloned.numSubjectDummyVars_ = numSubjectDummyVars_;
      cloned.subjectCol_ = subjectCol_;
      cloned.factorAssCol_ = factorAssCol_;
      cloned.factorASubjSScol_ = factorASubjSScol_;
      cloned.factorBssCol_ = factorBssCol_;
      cloned.factorBSubjSScol_ = factorBSubjSScol_;
      cloned.factorInteractionCol_ = factorInteractionCol_;

      // The table is rebuilt from the copied sums of squares rather than copied.
      cloned.CreateAnovaTable();
      subjectParameters_ = null;

      return cloned;
    }

    #endregion ICloneable Members

    #region Protected Methods

    /// <summary>
    /// Creates <c>regressionMatrix_</c> and initializes it to the appropriate
    /// dummy variables.
    /// </summary>
    /// <param name="data">Data frame containing the data.</param>
    /// <param name="factorAColIndex">Zero-based index of Factor A column in
    /// data frame.</param>
    /// <param name="factorBColIndex">Zero-based index of Factor B column in
    /// data frame.</param>
    /// <param name="dataColIndex">Zero-based index of data column in
    /// data frame.</param>
    protected override void FillInRegressionMatrix( DataFrame data,
      int factorAColIndex, int factorBColIndex, int dataColIndex )
    {

      // Every cell is assumed to hold the same subject count as cell [0,0]. The subject coding
      // below depends on that count.
      int numSubjects = cells_[0, 0].Count; // subj in each cell
      // With n subjects there are n - 1 effect coded subject columns.
      numSubjectDummyVars_ = numSubjects - 1;
      int numDummyA = factorA_.Levels.Length - 1;
      int numDummyB = factorB_.Levels.Length - 1;
      // The matrix needs one row per observation. The loops below write one row per cell entry, so
      // data.Rows is expected to equal the total of all cell counts.
      int rows = data.Rows;

      // regessionMatrix_ does not contain a column for the data
      // nor a column for for Factor A x Factor B.
      int cols = numSubjectDummyVars_  +   // (n - 1)
                 numDummyA*(1 + numSubjectDummyVars_) +  // Factor A + (n - 1) subjs
                 numDummyB*(1 + numSubjectDummyVars_) +  // Factor B + (n - 1) subjs
                 numDummyA * numDummyB; // Factor A x Factor B

      // For example, with 4 subjects, 2 A levels and 3 B levels: 3 + 1*(1+3) + 2*(1+3) + 1*2 = 17
      // columns.
      regressionMatrix_ = new DoubleMatrix( rows, cols );

      // Observed data
      observations_ = new DoubleVector( rows );


      #region Transform data into regression structure

      Slice all = new Slice( 0, 1 ); // all cols

      // row is the current row in the regressionMatrix_ matrix
      // factAcol is the column index of Factor A for the current obs in the
      //   regresssionMatrix_ matrix
      // factBcol is the column index of Factor B for the current obs in the
      //   regresssionMatrix_ matrix
      // subjcol index of question subj for this obs in reg matrix...
      for ( int subjcol = 0, row = 0, i = 0; i < factorA_.NumberOfLevels; i++ )
      {
        // Rows are written cell by cell: A level outer, B level inner, then subjects within the
        // cell. The k-th entry of every cell is treated as the same subject.
        for ( int j = 0; j < factorB_.NumberOfLevels; j++ )
        {
          // A factor of DataFrame has only a single level; thus every
          // observation for a particular subject is contained in its own
          // row of the DataFrame. Because Repeated Measures ANOVA contains
          // multiple observations of a subject, the repeated obs of
          // "Factor A, Factor B" (which is actually subject ID)
          // are in DataFrame as multiple chunks of
          // n rows each.
          subjcol = 0;

          // loop over cell[i,j].Count or number of subjects
          for ( int k = 0; k < cells_[i, j].Count; k++ )
          {

            // for each obs (regression matrix row) do a redundant
            // dummy description so every detail of the observation
            // is documented. Could just code these descriptions with
            // pretest, but no reason to do this...

            // so for subject 1 we build this set of columns
            // 1 0 0 0 0 0 .... 0 (Subjects or rows of the data frame)
            // 1 0 0 0 0 0 .....0 (Factor A)
            // 1 0 0 0 0 0 .....0 (Subjects x Factor A)
            // 1 0 0 0 0 0 .....0 (Subjects x A)
            // 1 0 0 0 0 0 .....0 (Factor B)
            // 1 0 0 0 0 0 .....0 (Subjects x Factor B)
            // 1 0 0 0 0 0 .....0 (Subjects x B)
            // 1 0 0 0 0 0 .....0 (Factor A x Factor B)

            int col = 0;

            // subject dummy vars
            subjectCol_ = col;
            // Effect coding: subject s gets 1 in column s. The last subject (subjcol == n - 1)
            // gets -1 in every subject column, so the subject effects sum to zero. Any subject
            // beyond n - 1 would get all zeros.
            for ( int dummyvar = 0; dummyvar < numSubjectDummyVars_; dummyvar++ )
            {
              // The -1 test is checked before the equality test. This matters only for the last
              // subject, which never equals a dummy index anyway.
              if ( subjcol == numSubjectDummyVars_ )
              {
                regressionMatrix_[row, col] = -1;
              }
              else if ( subjcol == dummyvar )
              {
                regressionMatrix_[row, col] = 1;
              }
              else
              {
                regressionMatrix_[row, col] = 0;
              }
              col++;
            }

            // factor A dummy vars
            factorAssCol_ = col;
            // Same effect coding for A: a level i below the last gets 1 in column i, and the last
            // level gets -1 in all A columns.
            for ( int dummyvar = 0; dummyvar < numDummyA; dummyvar++ )
            {
              if ( i == dummyvar )
              {
                regressionMatrix_[row, col] = 1;
              }
              else if ( i == factorA_.NumberOfLevels - 1 )
              {
                // contrast coded last factor level
                regressionMatrix_[row, col] = -1;
              }
              else
              {
                regressionMatrix_[row, col] = 0;
              }
              col++;
            }

            // Subject x Factor A dummy vars
            // given _numDummyA X _numDummyVars
            // Factor A subject regression transform;
            // thus = A dummy variables times subj regress transforms
            // (which correspond to rows in the data frame corresponding
            // to the same Factor A observation

            factorASubjSScol_ = col;
            // Each entry is the product of an A dummy and a subject dummy already written in this
            // row. Both blocks are written before this point, so this block must stay after them.
            for ( int dummyVarA = 0; dummyVarA < numDummyA; dummyVarA++ )
            {
              for ( int dummyVarSubj = 0; dummyVarSubj < numSubjectDummyVars_; dummyVarSubj++ )
              {
                // factAcol is the first column so the factor A dummy var index + it
                // times the number of dummmy subj vars
                regressionMatrix_[row, col] =
                  regressionMatrix_[row, factorAssCol_ + dummyVarA] * regressionMatrix_[row, dummyVarSubj];
                col++;
              }
            }

            // factor B dummy vars
            factorBssCol_ = col;
            // Same effect coding for B, with the last B level taken as -1.
            for ( int dummyvar = 0; dummyvar < numDummyB; dummyvar++ )
            {
              if ( j == dummyvar )
              {
                regressionMatrix_[row, col] = 1;
              }
              else if ( j == factorB_.NumberOfLevels - 1 )
              {
                // contrast coded last factor level
                regressionMatrix_[row, col] = -1;
              }
              else
              {
                regressionMatrix_[row, col] = 0;
              }
              col++;
            }

            // Subject x Factor B dummy vars
            // given _numDummyB X _numDummyVars
            // Factor B subject regression transform;
            // thus = B dummy variables times subj regress transforms
            // (which correspond to rows in the data frame corresponding
            // to the same Factor B observation
            factorBSubjSScol_ = col;
            // This reads the B dummies and subject dummies written earlier in this row, so it must
            // stay after both.
            for ( int dummyVarB = 0; dummyVarB < numDummyB; dummyVarB++ )
            {
              for ( int dummyVarSubj = 0; dummyVarSubj < numSubjectDummyVars_; dummyVarSubj++ )
              {
                // factBcol is the first column so the factor B dummy var index + it
                // times the number of dummmy subj vars
                regressionMatrix_[row, col] =
                  regressionMatrix_[row, factorBssCol_ + dummyVarB] * regressionMatrix_[row, dummyVarSubj];
                col++;
              }
            }

            // factor A x Factor B dummy vars
            // used for computing interaction testing
            factorInteractionCol_ = col;
            // Interaction columns are laid out A dummy major, B dummy minor.
            // MakeInteractionParameters is given factorInteractionCol_ + 1 and depends on this
            // order.
            for ( int dummyVarA = 0; dummyVarA < numDummyA; dummyVarA++ )
            {
              for ( int dummyVarB = 0; dummyVarB < numDummyB; dummyVarB++ )
              {
                regressionMatrix_[row, col] =
                  regressionMatrix_[row, factorBssCol_ + dummyVarB] * regressionMatrix_[row, factorAssCol_ + dummyVarA];
                col++;
              }
            }

            // The observation row is aligned with the regression matrix row, taken from the same
            // cell and subject index.
            observations_[row] = cells_[i, j][k];

            // subjcol is reset to 0 for each cell, so the subject columns identify a subject by
            // its position within the cell.
            subjcol++;
            row++;

          }
        }
      }
      #endregion
    }

    /// <summary>
    /// Returns an array of ANOVA's factor effect parameters.
    /// </summary>
    protected override void GetRegressionFactorParameters()
    {
      // Factor parameters: factor main dummy effects
      int numFactorParameters = factorA_.NumberOfLevels + factorB_.NumberOfLevels - 2;
      // There is one parameter per non-reference level of each factor. For example, 2 A levels and
      // 3 B levels give 1 + 2 = 3 parameters.
      factorParameters_ = new AnovaRegressionFactorParam[numFactorParameters];
      int nextParam = 0;

      // Factor A's main dummy effects
      int nextCol = factorAssCol_ + 1;  // first column is for subjects
      // The +1 on nextCol is the same one-ahead offset between parameterSumsOfSquares_ and matrix
      // columns that the subject and table slices use.
      for ( int i = 0; i < factorA_.NumberOfLevels - 1; i++ )
      {
        factorParameters_[nextParam++] =
          new AnovaRegressionFactorParam( lr_, nextCol,
          parameterSumsOfSquares_[nextCol], factorA_.Name,
          factorA_.Levels[i], 1 );
        nextCol++;
      }

      // Factor B's main dummy effects
      nextCol = factorBssCol_ + 1;  // first column is for subjects
      // Levels.Length - 1 is the same count as NumberOfLevels - 1 used for A.
      for ( int i = 0; i < factorB_.Levels.Length - 1; i++ )
      {
        factorParameters_[nextParam++] =
          new AnovaRegressionFactorParam( lr_, nextCol,
          parameterSumsOfSquares_[nextCol], factorB_.Name,
          factorB_.Levels[i], 1 );
        nextCol++;
      }


    }

    /// <summary>
    /// Creates an <c>TwoWayRanovaTwoTable</c>.
    /// </summary>
    /// <remarks>
    /// <para>Uses the results of the regression analysis to compute the
    /// pieces of the two-way repeated measures Anova table.</para>
    /// <para>There are several important values to
    /// consider. Total), in summary they are:
    /// </para>
    /// <para>
    ///<img src="RAnovaSSSummary.png" />
    /// </para>
    /// </remarks>
    protected override void CreateAnovaTable()
    {
      // Factor A is tested ss ratios between the
      // SS(A) vs SS(SubjectA) and the corpresponding df's (critical
      // items for this are in ParameterSumsOfSquares:
      // take slice at DummyA +1, which is where the first A
      // parameter st
      Slice a =
        new Slice( factorAssCol_ + 1, factorA_.NumberOfLevels - 1 );

      // Each slice starts one past its block's first matrix column, matching the parameter
      // indexing, and spans that block's column count.
      Slice b =
        new Slice( factorBssCol_ + 1, factorB_.NumberOfLevels - 1 );

      // For example, 2 A levels and 3 subject dummies give a slice of 1 * 3 = 3 Subject x A sums.
      Slice sa =
        new Slice( factorASubjSScol_ + 1, ( factorA_.NumberOfLevels - 1 ) * numSubjectDummyVars_ );
      Slice sb =
        new Slice( factorBSubjSScol_ + 1, ( factorB_.NumberOfLevels - 1 ) * numSubjectDummyVars_ );
      // For example, 2 A levels and 3 B levels give 1 * 2 = 2 interaction sums.
      Slice sab =
        new Slice( factorInteractionCol_ + 1, ( factorA_.NumberOfLevels - 1 ) * ( factorB_.NumberOfLevels - 1 ) );


      // Pass these sum of squares to create the table.
      anovaTable_ =
        new TwoWayRanovaTwoTable( factorA_, factorB_,
        parameterSumsOfSquares_[a], parameterSumsOfSquares_[b],
        parameterSumsOfSquares_[sab], parameterSumsOfSquares_[sa],
        parameterSumsOfSquares_[sb], lrAnova_
        );
    }


    /// <summary>
    /// Returns array of ANOVA's interaction effect parameters. For every
    /// Factor A observation there are n-1 regression columns, so factor
    /// interactions are laid out Ainteraction1B--n-1 dum vars1 ... n-1 dumvars
    /// n-1 A dum vars).
    /// </summary>
    protected override void GetRegressionInteractionParameters()
    {
      // The +1 keeps the interaction block on the same parameter indexing as the factor and
      // subject blocks.
      interactionParameters_ = MakeInteractionParameters( factorInteractionCol_ + 1 );
    }

    #endregion Protected Methods

    #endregion Methods

    #region Fields

    /// <summary>
    /// Column index of subject0 in matrix <c>regressionMatrix_</c>.
    /// </summary>
    private int subjectCol_;

    /// <summary>
    /// Column index of first Factor A columns.
    /// </summary>
    private int factorAssCol_;

    /// <summary>
    /// Column index of first Factor A by subject columns.
    /// </summary>
    private int factorASubjSScol_;


    /// <summary>
    /// Column index of first Factor B columns.
    /// </summary>
    private int factorBssCol_;


    /// <summary>
    /// Column index of first Factor B by subject columns.
    /// </summary>
    private int factorBSubjSScol_;
    /// <summary>
    /// Column index of the first Factor A x Factor B column. It is the last block, so it ends at
    /// the matrix's final column.
    /// </summary>
    private int factorInteractionCol_;

    /// <summary>
    /// Number of subject regression columns for each Factor A.
    /// </summary>
    private int numSubjectDummyVars_;

    #region ISerializable Members

    /// <summary>
    /// These keys are shared by GetObjectData and the deserialization constructor. Renaming one
    /// breaks reading of previously serialized data.
    /// </summary>
    private static readonly String numSubjectDummyVarsName_ = "numSubjectDummyVars";
    private static readonly String subjectColName_ = "subjectCol";
    private static readonly String factorAssColName_ = "factorAssCol";
    private static readonly String factorASubjSScolName_ = "factorASubjSScol";
    private static readonly String factorBssColName_ = "factorBssCol";
    private static readonly String factorBSubjSScolName_ = "factorBSubjSScol";
    private static readonly String factorInteractionColName_ = "factorInteractionCol";

    #endregion ISerializable Members

    //Maintained inside a lazy on demand property.
    /// <summary>
    /// Subject parameters for ANOVA table.
    /// </summary>
    private AnovaRegressionSubjectParam[] subjectParameters_ = null;

    #endregion Fields
  }
}
