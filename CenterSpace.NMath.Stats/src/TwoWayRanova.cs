using System;
using System.Data;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Represents analysis-of-variance for experimental designs involving
  /// two factors, without and with factor interaction.
  /// </summary>
  /// <include file='Codedoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/docs/*' />
  [Serializable()]
  public class TwoWayRanova : TwoWayAnova, ICloneable, ISerializable
  {
    #region Constructors

    /// <summary>
    /// Constructs a repeated measures two-way analysis of variance.
    /// </summary>
    /// <include file='Codedoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/constructor[@name="DataFrame int int int"]/*' />
    public TwoWayRanova(
      DataFrame data,
      int repeatedFactorColIndex,
      int nonRepeatedFactorColIndex,
      int dataColIndex
      )
      : base(
        data,
        repeatedFactorColIndex,
        nonRepeatedFactorColIndex,
        dataColIndex)
    {
    }

    #endregion Constructors

    #region Protected constructors

    /// <include file='Codedoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/constructor[@name="SerializationInfo StreamingContext"]/*' />
    public TwoWayRanova(SerializationInfo si, StreamingContext ctx) 
      : base(si, ctx)
    {
      // The base constructor has already restored the shared fields. Only the subject bookkeeping
      // is added here, and the subject parameter cache is rebuilt lazily.
      numSubjectDummyVars_ = si.GetInt32(numSubjectDummyVarsName_);
      nonRepeatedSubjectCounts_ = (int[]) si.GetValue(
        nonRepeatedSubjectCountsName_,
        typeof(int[]));

      subjectParameters_ = null;
    }

    protected TwoWayRanova() : base() {}
    #endregion Protected constructors

    #region Public Properties
    /// <include file='Codeoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/member[@name="P:RanovaTable"]/*' />
    public TwoWayRanovaTable RanovaTable
    {
      get
      {
        // The base CreateAnovaTable is overridden, so anovaTable_ always holds a TwoWayRanovaTable
        // for this class.
        return (TwoWayRanovaTable) anovaTable_;
      }
    }
 
    /// <summary>
    /// An array containing the parameters that are used as subject
    /// linear regression coefficients.
    /// </summary>
    /// <include file='Codeoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/member[@name="P:RegressionSubjectParameters"]/*' />
    public AnovaRegressionSubjectParam[] RegressionSubjectParameters
    {
      get
      {
        if ( subjectParameters_ == null )
        {
          subjectParameters_ =
            new AnovaRegressionSubjectParam[numSubjectDummyVars_];

          object factorBLevel;
          int svIndex = 1; // sum of squares vector index
          int pIndex = 0; // subjectParameters index
          // This walks the non-repeated levels from first to last. That must match the column
          // order of the subject dummy variables, which take sums-of-squares slots
          // 1..numSubjectDummyVars_, straight after the intercept. Each level contributes count-1
          // parameters.
          for ( int i = 0; i < factorB_.NumberOfLevels; i++ )
          {
            factorBLevel = factorB_.Levels[i];
            for ( int j = 0; j < nonRepeatedSubjectCounts_[i] - 1; j++ )
            {
              subjectParameters_[pIndex++] = new AnovaRegressionSubjectParam(
                lr_,
                svIndex,
                parameterSumsOfSquares_[svIndex],
                j,
                factorB_.Name,
                factorBLevel,
                1 );
              svIndex ++;
            }
          }
        }

        return subjectParameters_;
      }
    }

    #endregion Public Properties

    #region ISerializable Members
    #region GetObjectData
    /// <include file='Codeoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/member[@name="M:GetObjectData"]/*' />
    public override void GetObjectData(
      SerializationInfo info,
      StreamingContext context
      )
    {
      base.GetObjectData(info, context);
      info.AddValue(nonRepeatedSubjectCountsName_,
        nonRepeatedSubjectCounts_,
        nonRepeatedSubjectCounts_.GetType() );
      info.AddValue(numSubjectDummyVarsName_, numSubjectDummyVars_);
    }
    #endregion

    #region Cloneable
    #region Clone
    /// <include file="Codeoc/TwoWayRanovaDoc.xml" path='docs/class[@name="TwoWayRanova"]/member[@name="M:Clone"]/*' />
    public override object Clone()
    {
      // Unlike the base Clone, the table is rebuilt from the copied sums of squares instead of
      // being cloned.
      TwoWayRanova result = new TwoWayRanova();
      result.regressionMatrix_ = (DoubleMatrix) regressionMatrix_.Clone();
      result.observations_ = observations_;
      result.lr_ = (LinearRegression) lr_.Clone();
      result.cells_ = new DFNumericColumn[cells_.GetLength(0), cells_.GetLength(1)];
      for ( int i = 0; i < cells_.GetLength(0); i++ )
      {
        for ( int j = 0; j < cells_.GetLength(1); j++ )
        {
          result.cells_[i, j] = cells_[i, j];
        }
      }
      result.factorA_ = (Factor) factorA_.Clone();
      result.factorB_ = (Factor) factorB_.Clone();
      result.lrAnova_ = (LinearRegressionAnova) lrAnova_.Clone();
      result.parameterSumsOfSquares_ = parameterSumsOfSquares_;
      result.nonRepeatedSubjectCounts_ = (int[]) nonRepeatedSubjectCounts_.Clone();
      result.numSubjectDummyVars_ = numSubjectDummyVars_;

      result.CreateAnovaTable();
      // This clears the source's own cache, not the result's. The result's cache is null already
      // because the object is new.
      subjectParameters_ = null;
      return result;
    }
    #endregion Clone
    #endregion Cloneable
    #endregion ISerializable Members
    #region Protected methods

    /// <include file='Codeoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/member[@name="M:FillInRegressionMatrix"]/*' />
    protected override void FillInRegressionMatrix(
      DataFrame data,
      int repeatedFactorColIndex,
      int nonRepeatedFactorColIndex,
      int dataColIndex
      )
    {
      // The base design uses factor A as the repeated factor and factor B as the non-repeated one.
      // Subject columns are placed in front of it, so the intercept stays at slot 0, subjects take
      // slots 1..numSubjectDummyVars_, and factor and interaction slots shift up by that amount.
      base.FillInRegressionMatrix(data, repeatedFactorColIndex,
        nonRepeatedFactorColIndex, dataColIndex);

      int nonRepeatedFactorNumLevels = factorB_.NumberOfLevels;
      int repeatedFactorNumLevels = factorA_.NumberOfLevels;

      // Number of subjects under each level of the non-repeated factor.
      nonRepeatedSubjectCounts_ = new int[nonRepeatedFactorNumLevels];

      // total number of subject dummy variables = total number of
      // subjects - nonRepeatedFactorNumLevels.
      numSubjectDummyVars_ = 0;
      for ( int i = 0; i < factorB_.NumberOfLevels; i++ )
      {
        // Subject counts come from the first repeated level. This relies on every subject
        // appearing once under every repeated level, in the same row order within each cell.
        nonRepeatedSubjectCounts_[i] = cells_[0, i].Count;
        numSubjectDummyVars_ += cells_[0, i].Count - 1;
      }

      // matrix with room for subject binary variables
      DoubleMatrix newRegressionMatrix =
        new DoubleMatrix(regressionMatrix_.Rows, regressionMatrix_.Cols +
        numSubjectDummyVars_);

      // slices for originals and for modified
      // assumption: modified will always have more columns than
      // original.
      Slice origCols =
        new Slice(newRegressionMatrix.Cols - regressionMatrix_.Cols,
          regressionMatrix_.Cols);
      Slice sRows = Slice.All;

      // everything in original under newly added columns.
      newRegressionMatrix[sRows, origCols] = regressionMatrix_;

      int sparesRowsStartIndex = 0;
      int sparesColsStartIndex = 0;
      for ( int i = 0; i < repeatedFactorNumLevels; i++ )
      {
        for ( int j = 0; j < nonRepeatedFactorNumLevels; j++ )
        {
          // For each repeated level, the row block of each non-repeated group gets its own
          // effect-coded subject block. The column start resets per repeated level, so the same
          // subject shares columns across repeated levels. For example, counts (3,2) give columns
          // 0..1 for group 0 and column 2 for group 1.
          sRows.Set(sparesRowsStartIndex, nonRepeatedSubjectCounts_[j], 1);
          origCols.Set(sparesColsStartIndex, nonRepeatedSubjectCounts_[j] - 1, 1);

          FillInSubjectMatrix(newRegressionMatrix[sRows, origCols]);

          sparesRowsStartIndex += nonRepeatedSubjectCounts_[j];
          sparesColsStartIndex += nonRepeatedSubjectCounts_[j] - 1;
        }
        // reset column start index for variables in current
        // repeated measure.
        sparesColsStartIndex = 0;
      }

      regressionMatrix_ = newRegressionMatrix;
    }

    /// <include file='Codeoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/member[@name="M:GetRegressionFactorParameters_Ranova"]/*' />
    protected override void GetRegressionFactorParameters()
    {
      // Factor sums of squares follow the intercept and all subject dummy columns.
      factorParameters_ =
        MakeFactorParameters(numSubjectDummyVars_ + 1);
    }

    /// <include file='Codeoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/member[@name="M:MakeSpareMatrix"]/*' />
    protected void FillInSubjectMatrix(DoubleMatrix subjectMatrix)
    {
      // The block is n rows by n-1 columns. Subjects 0..n-2 get a 1 on their own column and the
      // last subject gets -1 in every column. For example, n=3 gives rows (1,0), (0,1) and
      // (-1,-1). A group with one subject gives a zero-width block.
      subjectMatrix.Set(Slice.All, Slice.All, 0.0);
      Slice r = new Slice(0, subjectMatrix.Rows - 1);
      subjectMatrix.Diagonal().Set(r, 1.0);
      subjectMatrix.Row(subjectMatrix.Rows -1).Set(Slice.All, -1.0);
    }

    /// <include file='Codeoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/member[@name="M:CreateAnovaTable"]/*' />
    protected override void CreateAnovaTable()
    {
      // Slots 1..numSubjectDummyVars_ are the subject terms; the rest are factor and interaction
      // terms. Range here takes an end index, so r2 runs to the last slot.
      Range r1 = new Range(1, numSubjectDummyVars_);
      Range r2 = new Range(numSubjectDummyVars_ + 1,
        parameterSumsOfSquares_.Length - 1);
      anovaTable_ = new TwoWayRanovaTable(factorA_, factorB_,
        parameterSumsOfSquares_[r1], parameterSumsOfSquares_[r2], lrAnova_);
    }

    /// <include file='Codeoc/TwoWayRanovaDoc.xml' path='docs/class[@name="TwoWayRanova"]/member[@name="M:GetRegressionInteractionParameters_Ranova"]/*' />
    protected override void GetRegressionInteractionParameters()
    {
      // See documentation: RAnova_Documentation.pdf.

      // The sum of squares for the interaction parameters
      // is after the subject parameters.
      int sumOfSquaresIndex =
        numSubjectDummyVars_ + factorA_.NumberOfLevels + factorB_.NumberOfLevels - 1;
      // For example, 5 subject dummy variables with L=3 and M=2 put the first interaction slot at
      // 5+3+2-1 = 9.
      interactionParameters_ = MakeInteractionParameters(sumOfSquaresIndex);
    }
    #endregion Protected methods

    #region Private Fields
    // For serialization.
    static private readonly String nonRepeatedSubjectCountsName_ =
      "nonRepeatedSubjectCounts";
    static private readonly String numSubjectDummyVarsName_ =
      "numSubjectDummyVars";

    // The ith entry in this array holds the number of subjects under
    // the ith level of the non-repeated factor.
    private int[] nonRepeatedSubjectCounts_;

    /// <summary>
    /// This equals the total number of subjects minus the number of non-repeated levels. It is also
    /// the number of extra regression columns.
    /// </summary>
    private int numSubjectDummyVars_;

    private AnovaRegressionSubjectParam[] subjectParameters_ = null;
    #endregion Private Fields
  }
}
