/*
 * Fits a two-factor analysis of variance as a linear regression and exposes the results as a
 * table, per-parameter objects, cell data and means. The constructor reads the two factors from
 * the data frame, groups the response into one column per level pair, and builds an effect-coded
 * design matrix with one row per observation. It then fits the full regression and computes one
 * sequential sum of squares for each design column. The table and the parameter objects take their
 * values from that sums-of-squares vector by position. Subclasses override the virtual steps to
 * insert extra columns, so every index into that vector depends on the column order the design
 * matrix uses.
 */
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
  /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/docs/*' />
  [Serializable()]
  public class TwoWayAnova : ICloneable, ISerializable
  {
    #region Constructors

    /// <summary>
    /// Constructs a two-way analysis of variance.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/constructor[@name="DataFrame int int int"]/*' />
    public TwoWayAnova(
      DataFrame data,
      int factorAColIndex,
      int factorBColIndex,
      int dataColIndex
      )
    {
      // Only the response column is checked for NaN, and this happens before any grouping or
      // fitting.
      if ( StatsFunctions.NaNCheck(data[dataColIndex]) )
      {
        throw new InvalidArgumentException(
          "Data for two-way ANOVA cannot contain missing values (NaNs).");
      }

      // Any InvalidArgumentException thrown during the computation is rethrown with this
      // conversion message. That includes the unbalanced-cell error raised while grouping, so the
      // original message is lost.
      try
      {
        ComputeAnova(data, factorAColIndex, factorBColIndex, dataColIndex);
      }
      catch (InvalidArgumentException)
      {
        throw new InvalidArgumentException("Data in column \"" +
          data[dataColIndex].Label +
          "\" could not be converted to floating-point values.");
      }
    }

    #endregion Constructors

    #region Protected constructors

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/constructor[@name="" SerializationInfo StreamingContext"]/*' />
    public TwoWayAnova(SerializationInfo si, StreamingContext ctx)
    {
      // Values are read back under the same static key names that GetObjectData writes, so the
      // keys must stay identical in both places.
      regressionMatrix_ = (DoubleMatrix) si.GetValue(regressionMatrixName_,
        typeof(DoubleMatrix));
      observations_ = (DoubleVector) si.GetValue(observationsName_,
        typeof(DoubleVector));
      lr_ = (LinearRegression) si.GetValue(lrName_,
        typeof(LinearRegression));
      cells_ = (DFNumericColumn[,]) si.GetValue(cellsName_,
        typeof(DFNumericColumn[,]));
      factorA_ = (Factor) si.GetValue(factorAName_,
        typeof(Factor));
      factorB_ = (Factor) si.GetValue(factorBName_,
        typeof(Factor));
      lrAnova_ = (LinearRegressionAnova) si.GetValue(lrAnovaName_,
        typeof(LinearRegressionAnova));
      parameterSumsOfSquares_ = (DoubleVector) si.GetValue(
        parameterSumsOfSquaresName_, typeof(DoubleVector));
      anovaTable_ = (TwoWayAnovaTable) si.GetValue(anovaTableName_,
        typeof(TwoWayAnovaTable));

      // The cached parameter arrays are never serialized. Leaving them null makes the lazy
      // properties rebuild them from lr_ and parameterSumsOfSquares_ on first use.
      factorParameters_ = null;
      interactionParameters_ = null;
      interceptParameter_ = null;
    }

    /// <summary>
    /// Gives Clone an empty instance whose fields it then assigns directly, without running the
    /// computation.
    /// </summary>
    protected TwoWayAnova() {}
    #endregion Protected constructors

    #region Public Properties

    /// <summary>
    /// The table of the analysis of variance statistics.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="P:AnovaTable_"]/*' />
    public TwoWayAnovaTable AnovaTable
    {
      get
      {
        return anovaTable_;
      }
    }

    /// <summary>
    /// The mean of all observations in all cells.
    /// </summary>
    public double GrandMean
    {
      get
      {
        // Slot 0 is the intercept of the full fit. Under this sum-to-zero coding with equal cell
        // sizes, the intercept equals the mean of the cell means, which is the grand mean.
        return lr_.Parameters[0];
      }
    }

    /// <summary>
    /// An array containing the parameters that are used as factor
    /// linear regression coefficients.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="P:RegressionFactorParameters_"]/*' />
    public AnovaRegressionFactorParam[] RegressionFactorParameters
    {
      get
      {
        // The array is built on first access and cached. The virtual builder picks the starting
        // sums-of-squares slot, which differs in subclasses.
        if ( factorParameters_ == null )
        {
          GetRegressionFactorParameters();
        }

        return factorParameters_;
      }
    }

    /// <summary>
    /// An array containing the parameters that are used as factor
    /// interaction linear regression coefficients.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="P:RegressionInteractionParameters_"]/*' />
    public AnovaRegressionInteractionParam[] RegressionInteractionParameters
    {
      get
      {
        if ( interactionParameters_ == null )
        {
          GetRegressionInteractionParameters();
        }

        return interactionParameters_;
      }
    }

    /// <summary>
    /// The parameter that is used as the linear regression
    /// intercept coefficient.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="P:RegressionInterceptParameter_"]/*' />
    public AnovaRegressionParameter RegressionInterceptParameter
    {
      get
      {
        if ( interceptParameter_ == null )
        {
          GetRegressionInterceptParameter();
        }

        return interceptParameter_;
      }
    }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Returns the one-dimensional data array associated with a cell.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:GetCellData_"]/*' />
    public DFNumericColumn GetCellData(
      string factorAName,
      object factorALevel,
      string factorBName,
      object factorBLevel
      )
    {
      object l1, l2;
      // Any name other than factor A's is taken to mean the arguments were given in B-then-A
      // order, and the two levels are swapped. The name is not checked against factor B.
      if ( factorAName.Equals(factorA_.Name) )
      {
        l1 = factorALevel;
        l2 = factorBLevel;
      }
      else
      {
        l1 = factorBLevel;
        l2 = factorALevel;
      }

      // Levels are matched with Equals, so the level object must have the same type and value as
      // the stored level. For example, a boxed int does not match a stored string.
      int levelIndexF1 = Array.IndexOf(factorA_.Levels, l1);
      int levelIndexF2 = Array.IndexOf(factorB_.Levels, l2);

      if ( levelIndexF1 < 0 || levelIndexF2 < 0 )
      {
        string exceptionMessage = 
          "No cell for factor A = " +
          "{0}, factor A level = {1}, factor B = {2}, factor B level = {3}";
        exceptionMessage = string.Format(exceptionMessage, factorAName, 
          factorALevel, factorBName, factorBLevel);
          
        throw new InvalidArgumentException(exceptionMessage);
      }

      // A clone is returned, so changes made by the caller do not reach the stored cell used by
      // the means.
      return (DFNumericColumn) cells_[levelIndexF1, levelIndexF2].Clone();
    }

    /// <summary>
    /// Returns the mean of the cell.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:GetMeanForCell_string System.Object string System.Object"]/*' />
    public double GetMeanForCell(
      string factorAName,
      object factorALevel,
      string factorBName,
      object factorBLevel
      )
    {
      return StatsFunctions.Mean(GetCellData(factorAName, factorALevel, factorBName, factorBLevel));
    }

    /// <summary>
    /// Returns the mean of a factor level.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:GetMeanForFactorLevel"]/*' />
    public double GetMeanForFactorLevel(string factorName, object factorLevel)
    {
      double mean = 0.0;
      int factorNum;
      object[] exMsg;

      // Find out which factor.
      if ( factorName.Equals(factorA_.Name) )
      {
        // Factor A. Find out which level.
        factorNum = Array.IndexOf(factorA_.Levels, factorLevel);

        if ( factorNum < 0 )
        {
          exMsg = new object[5] { "No level = ", factorLevel,
            " for factor ", factorName, " in two way ANOVA." };
          throw new InvalidArgumentException(String.Concat(exMsg)); 
        }

        // Average the means of the cells in which
        // this level and all levels for Factor B occur.
        for (int j=0; j < factorB_.NumberOfLevels; j++)
        {
          // This is an unweighted mean of cell means. Because MakeCellData requires equal cell
          // sizes, it equals the plain mean of the level's observations. For example, cell means
          // of 4 and 6 give 5.
          mean += StatsFunctions.Mean(cells_[factorNum, j]);
        }
        // The divisor is the number of factor B levels, one term per cell in this row of the grid.
        mean /= factorB_.NumberOfLevels;
      }
      // same thing for factor B
      else if ( factorName.Equals(factorB_.Name) )
      {
        factorNum = Array.IndexOf(factorB_.Levels, factorLevel);

        if ( factorNum < 0 )
        {
          exMsg = new object[5] { "No level = ", factorLevel,
            " for factor ", factorName, " in two way ANOVA." };
          throw new InvalidArgumentException(String.Concat(exMsg)); 
        }

        // This mirrors the factor A branch down a column of the cell grid, averaging over every
        // factor A level.
        for (int i=0; i < factorA_.NumberOfLevels; i++)
        {
          mean += StatsFunctions.Mean(cells_[i, factorNum]);
        }
        mean /= factorA_.NumberOfLevels;
      }

      else
      {
        throw new InvalidArgumentException("No factor: " + factorName +
          " for two way ANOVA.");
      }

      return mean;
    }

    /// <summary>
    /// Returns the <see cref="AnovaRegressionFactorParam"/> for the specified 
    /// factor and factor level.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:GetRegressionFactorParameter"]/*' />
    public AnovaRegressionFactorParam GetRegressionFactorParameter(
      string factorName, object factorLevel)
    {
      // The property getter builds the cache if needed, so this search works right after
      // construction or deserialization.
      AnovaRegressionFactorParam[] factorParameters = RegressionFactorParameters;
      for (int i=0; i < factorParameters.Length; i++)
      {
        if (    factorParameters[i].FactorName.Equals(factorName)
             && factorParameters[i].FactorLevel.Equals(factorLevel) )
        {
          return factorParameters[i];
        }
      }

      // A null return means no parameter exists. That includes the last level of each factor,
      // which has no column of its own under effect coding.
      return null;
    }

    /// <summary>
    /// Returns the <see cref="AnovaRegressionInteractionParam"/> for the specified 
    /// factor A level and factor B level.
    /// </summary>
    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:GetRegressionInteractionParameter"]/*' />
    public AnovaRegressionInteractionParam GetRegressionInteractionParameter(
      string factorAName,
      object factorALevel,
      string factorBName,
      object factorBLevel
      )
    {
      AnovaRegressionInteractionParam[] interactionParameters =
        RegressionInteractionParameters;

      for (int i=0; i < interactionParameters.Length; i++)
      {
        // The names and levels are matched in the given order first, then with A and B swapped, so
        // callers may pass the factors either way round.
        if (   interactionParameters[i].FactorAName.Equals(factorAName)
            && interactionParameters[i].FactorALevel.Equals(factorALevel)
            && interactionParameters[i].FactorBName.Equals(factorBName)
            && interactionParameters[i].FactorBLevel.Equals(factorBLevel) )
        {
          return interactionParameters[i];
        }
        else if (   interactionParameters[i].FactorAName.Equals(factorBName)
                 && interactionParameters[i].FactorALevel.Equals(factorBLevel)
                 && interactionParameters[i].FactorBName.Equals(factorAName)
                 && interactionParameters[i].FactorBLevel.Equals(factorALevel) )
        {
          return interactionParameters[i];
        }
      }

      return null;
    }
    #endregion Public Methods

    #region ISerializable Members

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:GetObjectData"]/*' />
    public virtual void GetObjectData(
      SerializationInfo info,
      StreamingContext context
      )
    {
      // GetType is called on each field, so all fields must be set before serialization. The
      // lazily built parameter arrays are not written.
      info.AddValue(regressionMatrixName_, regressionMatrix_,
        regressionMatrix_.GetType());
      info.AddValue(observationsName_, observations_, observations_.GetType());
      info.AddValue(lrName_, lr_, lr_.GetType());
      info.AddValue(cellsName_, cells_, cells_.GetType());
      info.AddValue(factorAName_, factorA_, factorA_.GetType());
      info.AddValue(factorBName_, factorB_, factorB_.GetType());
      info.AddValue(lrAnovaName_, lrAnova_, lrAnova_.GetType());
      info.AddValue(parameterSumsOfSquaresName_, parameterSumsOfSquares_,
        parameterSumsOfSquares_.GetType());
      info.AddValue(anovaTableName_, anovaTable_, anovaTable_.GetType());
    }

    #endregion

    #region Cloneable

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:Clone"]/*' />
    public virtual object Clone()
    {
      // The matrix, regression, factors, ANOVA and table are cloned. The observations, the
      // sums-of-squares vector and each cell column are assigned directly, and the cached
      // parameter arrays are left null.
      TwoWayAnova result = new TwoWayAnova();
      result.regressionMatrix_ = (DoubleMatrix) regressionMatrix_.Clone();
      // This field is assigned directly instead of cloned.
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
      result.anovaTable_ = (TwoWayAnovaTable) anovaTable_.Clone();
      return result;
    }

    #endregion Cloneable

    #region Public override Methods

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:ToString"]/*' />
    public override string ToString()
    {
      return AnovaTable.ToString();
    }
    #endregion Public override Methods

    #region Protected methods

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:GetRegressionFactorParameters"]/*' />
    protected virtual void GetRegressionFactorParameters()
    {
      // Slot 0 holds the intercept, so the factor parameters start at slot 1.
      factorParameters_ = MakeFactorParameters(1);
    }

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:MakeFactorParameters"]/*' />
    protected AnovaRegressionFactorParam[] MakeFactorParameters(
      int sumOfSquaresIndex)
    {
      // Each factor with L levels contributes L-1 parameters, because its last level is coded as
      // -1 in every column. With 3 and 2 levels this gives 2 + 1 = 3 parameters.
      AnovaRegressionFactorParam[] factorParameters =
        new AnovaRegressionFactorParam[
          factorA_.NumberOfLevels + factorB_.NumberOfLevels - 2];

      int pindex = 0;
      // Factor A's parameters take the slots after the start index. With 3 A levels and a start of
      // 1, they use slots 1 and 2.
      for ( int i = 0; i < factorA_.NumberOfLevels - 1; i++ )
      {
        factorParameters[pindex++] = new AnovaRegressionFactorParam(lr_,
          sumOfSquaresIndex,
          parameterSumsOfSquares_[sumOfSquaresIndex],
          factorA_.Name,
          factorA_.Levels[i],
          1);
        sumOfSquaresIndex++;
      }
      // Factor B continues from where factor A stopped. With 2 B levels, the single B parameter
      // uses slot 3 in the example above.
      for ( int i = 0; i < factorB_.Levels.Length - 1; i++ )
      {
        factorParameters[pindex++] = new AnovaRegressionFactorParam(lr_,
          sumOfSquaresIndex,
          parameterSumsOfSquares_[sumOfSquaresIndex],
          factorB_.Name,
          factorB_.Levels[i],
          1);
        sumOfSquaresIndex++;
      }

      return factorParameters;
    }

    /// <include file='CodeOfDoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:GetRegressionInteractionParameters_Anova"]/*' />
    protected virtual void GetRegressionInteractionParameters()
    {
      // See documentation: Anova_Derivations.pdf.
      int si = factorA_.NumberOfLevels + factorB_.NumberOfLevels - 1;

      // The interaction slots follow the intercept and both factors' columns, L + M - 1. With L=3
      // and M=2 they begin at slot 4.
      interactionParameters_ = MakeInteractionParameters(si);
    }

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:MakeInteractionParameters"]/*' />
    protected AnovaRegressionInteractionParam[] MakeInteractionParameters(
      int sumOfSquaresIndex)
    {
      // See documentation: Anova_Derivations.pdf.
      int nip = (factorA_.Levels.Length - 1) * (factorB_.Levels.Length - 1);
      // There is one interaction parameter per pair of non-last levels, in A-major order. This
      // matches the order of the product columns written by MakeRegressionMatrixRow, so slot k
      // lines up with design column k-1.
      AnovaRegressionInteractionParam[] iParams =
        new AnovaRegressionInteractionParam[nip];

      int ip = 0;
      // For L=3 and M=2 this produces pairs (A0,B0) and (A1,B0), at slots 4 and 5 when starting
      // from 4.
      for (int i=0; i < factorA_.Levels.Length - 1; i ++)
      {
        for (int j=0; j < factorB_.Levels.Length - 1; j ++)
        {
          iParams[ip++] = new AnovaRegressionInteractionParam(lr_,
            sumOfSquaresIndex,
            parameterSumsOfSquares_[sumOfSquaresIndex],
            factorA_.Name,
            factorA_.Levels[i],
            factorB_.Name,
            factorB_.Levels[j] );
          sumOfSquaresIndex ++;
        }
      }

      return iParams;
    }

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:CreateAnovaTable"]/*' />
    protected virtual void CreateAnovaTable()
    {
      // Slot 0 (the intercept) is left out, so the table receives only the per-column sums of
      // squares, in design-column order.
      Range r = new Range(1, Position.End);
      anovaTable_ = new TwoWayAnovaTable(factorA_, factorB_,
        parameterSumsOfSquares_[r], lrAnova_);
    }

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:FillInRegressionMatrix"]/*' />
    protected virtual void FillInRegressionMatrix(
      DataFrame data,
      int factorAColIndex,
      int factorBColIndex,
      int dataColIndex
      )
    {
      // Regression matrix: number of parameters is
      // L + M - 1 + (L-1)(M-1) = LM
      int numParams =
        factorA_.NumberOfLevels - 1 +
        factorB_.NumberOfLevels - 1 +
        (factorA_.NumberOfLevels - 1) * (factorB_.NumberOfLevels - 1);

      // Create refression matrix.
      // There is one row for every data point.
      regressionMatrix_ = new DoubleMatrix(data.Rows, numParams);

      // response observations
      observations_ = new DoubleVector(data.Rows);

      // coefficient vectors for factor A and factor B
      DoubleVector factorAcoeff = new DoubleVector(factorA_.NumberOfLevels - 1);
      DoubleVector factorBcoeff = new DoubleVector(factorB_.NumberOfLevels - 1);

      // Fill in regression matrix.
      int ri = 0; // regression matrix row index
      // Rows are written cell by cell, factor A level first, then factor B level, then each
      // observation in the cell. Observations therefore follow the grouping order, not the row
      // order of the data frame.
      for ( int a = 0; a < factorA_.NumberOfLevels; a++ )
      {
        for ( int b = 0; b < factorB_.NumberOfLevels; b++ )
        {
          // Build coefficient vectors.
          for ( int i = 0; i < factorA_.NumberOfLevels - 1; i++ )
          {
            // Effect coding: a non-last level puts 1 in its own column and 0 elsewhere, while the
            // last level puts -1 in every column. With 3 levels, level 0 is [1,0], level 1 is
            // [0,1] and level 2 is [-1,-1].
            if ( i == a )
            {
              factorAcoeff[i] = 1.0;
            }
            else if ( a == factorA_.NumberOfLevels - 1 )
            {
              // Reached only for the last level, because i never reaches NumberOfLevels - 1 and so
              // i == a cannot hold for it.
              factorAcoeff[i] = -1.0;
            }
            else
            {
              factorAcoeff[i] = 0.0;
            }
          }
          for ( int i = 0; i < factorB_.NumberOfLevels - 1; i++ )
          {
            if ( i == b )
            {
              factorBcoeff[i] = 1.0;
            }
            else if ( b == factorB_.NumberOfLevels - 1 )
            {
              factorBcoeff[i] = -1.0;
            }
            else
            {
              factorBcoeff[i] = 0.0;
            }
          }
          // Every observation in a cell shares the same design row, so the row is built once per
          // cell and copied for each observation.
          DoubleVector r = MakeRegressionMatrixRow(factorAcoeff, factorBcoeff);
          // A cell's count sets how many rows it fills. Equal counts are required, so the total
          // row count matches data.Rows in a balanced design.
          for ( int i = 0; i < cells_[a,b].Count; i++ )
          {
            // Fills the whole row in place with the coded values for this cell.
            regressionMatrix_.Row(ri)[Slice.All] = r;
            observations_[ri] = cells_[a,b][i];
            ri++;
          }
        }
      }
    }

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:ComputeAnova"]/*' />
    protected virtual void ComputeAnova(
      DataFrame data,
      int factorAColIndex,
      int factorBColIndex,
      int dataColIndex
      )
    {
      // for each factor: reference to the factor col and a list of levels.
      factorA_ = data.GetFactor(factorAColIndex);
      // Both factors must exist before MakeCellData, because the grouping and the cell grid are
      // sized by their levels.
      factorB_ = data.GetFactor(factorBColIndex);

      // Fill in cellData with the response observations for each
      // combination of factorA and factorB levels.
      MakeCellData(data, factorAColIndex, factorBColIndex, dataColIndex);

      // Fill in regression matrix, build linear regression object,
      // and conduct linear regression.
      FillInRegressionMatrix(data, factorAColIndex, factorBColIndex, 
        dataColIndex);
      // The full model includes every design column, with the intercept flag set to true. This fit
      // supplies the grand mean, the parameter values and the overall ANOVA.
      lr_ = new LinearRegression(regressionMatrix_, observations_,
        true);

      // Built before the sums of squares so that the table step receives a ready overall ANOVA.
      lrAnova_ = new LinearRegressionAnova(lr_);

      // The sums of squares must be computed before the table is created, since the table reads
      // them by position.
      ComputeFactorSumsOfSquares();

      // This call is virtual, so an override that depends on subclass fields must have those
      // fields set by an earlier virtual step, such as FillInRegressionMatrix.
      CreateAnovaTable();
    }

    /// <include file='Codedoc/TwoWayAnovaDoc.xml' path='docs/class[@name="TwoWayAnova"]/member[@name="M:ComputeFactorSumsOfSquares"]/*' />
    protected void ComputeFactorSumsOfSquares()
    {
      // Slot 0 is for the intercept and slot i+1 for design column i. For example, 5 columns give
      // 6 slots.
      parameterSumsOfSquares_ = new DoubleVector(
        regressionMatrix_.Cols + 1);
        // +1 because we'll have an intercept

      LinearRegression newLR = new LinearRegression();
      LinearRegressionAnova newLRAnova;

      // The slice is reset inside the loop to cover columns 0 through i. Its starting value here
      // is never used for a fit.
      Slice s = new Slice(1, 1); // index into regression matrix

      double ssRegression = 0;
      // Fits only the first design column with the intercept flag true, and sums the squared
      // deviations of its predictions from the observation mean.
      newLR.SetRegressionData(regressionMatrix_[Slice.All, new Slice(0,1)], 
        observations_, true);

      double m1 = NMathFunctions.Mean(newLR.Observations);
      DoubleVector yHat = newLR.PredictedObservations(newLR.PredictorMatrix);
      double tmp;
      for (int i=0; i < yHat.Length; i++)
      {
        tmp = yHat[i] - m1;
        ssRegression += tmp * tmp;
      }

      // Refits the same column with the intercept flag false, so the change in spread between the
      // two fits is attributed to the intercept.
      newLR.SetRegressionData(regressionMatrix_[Slice.All, new Slice(0,1)],
        observations_, false);
      m1 = NMathFunctions.Mean(newLR.Observations);
      yHat = newLR.PredictedObservations(newLR.PredictorMatrix);
      double ssResiduals = 0;
      for (int i=0; i < yHat.Length; i++)
      {
        tmp = yHat[i] - m1;
        ssResiduals += tmp * tmp;
      }
      // The intercept's slot holds the no-intercept spread minus the with-intercept spread from
      // the two single-column fits above.
      parameterSumsOfSquares_[0] = ssResiduals - ssRegression;

      // Resets the running total so that slot 1 gets the full regression sum of squares of column
      // 0 alone.
      ssRegression = 0;
      for ( int i = 0; i < regressionMatrix_.Cols; i++ )
      {
        // Widens the fit to columns 0 through i, adding one column per pass. Each slot therefore
        // holds a sequential sum of squares, and slots 1 through Cols add up to the full model's
        // regression sum of squares.
        s.Set(0, i+1, 1);
        newLR.SetRegressionData(regressionMatrix_[Slice.All, s],
          observations_, true);
        if ( !newLR.IsGood )
        {
          throw new NMathException("Catastrophic failure. Contact CenterSpace " +
            "Software technical support (support@stats-vendor.example).  This error " +
            "should not occur.");
        }
        newLRAnova = new LinearRegressionAnova(newLR);
        // This is the gain from adding column i. For example, if columns 0..0 give 10 and columns
        // 0..1 give 14, slots 1 and 2 hold 10 and 4.
        parameterSumsOfSquares_[i+1] =
          newLRAnova.RegressionSumOfSquares - ssRegression;
        ssRegression = newLRAnova.RegressionSumOfSquares;
      }
    }

    #endregion Protected methods

    #region Private methods

    private void GetRegressionInterceptParameter()
    {
      // Uses parameter index 0 of the full fit and the intercept's slot 0 sum of squares.
      interceptParameter_ = new AnovaRegressionParameter(
        lr_, 0, parameterSumsOfSquares_[0]);
    }

    /// <summary>
    /// The row holds the A codes, then the B codes, then every A-by-B product. With 2 A columns and
    /// 1 B column that gives 2 + 1 + 2 = 5 entries.
    /// </summary>
    private DoubleVector MakeRegressionMatrixRow(
      DoubleVector factorAcoeff,
      DoubleVector factorBcoeff
      )
    {
      // data vector
      DoubleVector row = new DoubleVector(
        factorAcoeff.Length + factorBcoeff.Length +
        factorAcoeff.Length * factorBcoeff.Length);

      // insert the coefficients for the factors
      Slice s = new Slice(0, factorAcoeff.Length);
      // Copies the A codes into the first Length(A) entries.
      row[s] = factorAcoeff;
      // Moves the slice to start right after the A codes, with a length equal to the B codes.
      s.Set(factorAcoeff.Length, factorBcoeff.Length, 1);
      row[s] = factorBcoeff;

      // insert the coefficients for the factor interactions
      int ci = factorAcoeff.Length + factorBcoeff.Length;
      // Products are written in A-major order. This order must match MakeInteractionParameters,
      // which assigns sums-of-squares slots in the same nested order.
      for ( int i = 0; i < factorAcoeff.Length; i++ )
      {
        for ( int j = 0; j < factorBcoeff.Length; j++ )
        {
          // For the last A level of 3 ([-1,-1]) with B level 0 ([1]), the products are [-1,-1].
          row[ci] = factorAcoeff[i] * factorBcoeff[j];
          ci++;
        }
      }

      return row;
    }

    // Use GetGroupings() to fill in cellData.
    private void MakeCellData(
      DataFrame data,
      int factorAColIndex,
      int factorBColIndex,
      int dataColIndex
      )
    {
      // The groupings give, for each A level and B level pair, the data frame rows belonging to
      // that cell.
      Subset[,] s = Subset.GetGroupings(factorA_, factorB_);
      // data that gets analyzed.
      cells_ = new DFNumericColumn[factorA_.NumberOfLevels, factorB_.NumberOfLevels];
      for ( int i = 0; i < factorA_.NumberOfLevels; i++ )
      {
        for ( int j = 0; j < factorB_.NumberOfLevels; j++ )
        {
          // The design must be balanced. Every cell must be non-empty and hold as many rows as
          // cell [0,0]. An empty or uneven cell throws.
          if ( s[i,j].Length == 0 ||
            s[i,j].Length != s[0,0].Length )
          {
            throw new InvalidArgumentException("Data has missing elements.");
          }
          // A numeric column slice is used as it is. Any other column type is converted into a new
          // numeric column.
          if ( data[dataColIndex, s[i,j]] is DFNumericColumn )
          {
            cells_[i,j] = (DFNumericColumn) data[dataColIndex, s[i,j]];
          }
          else
          {
            // Each converted cell gets the same label; only its position in the grid identifies
            // the cell.
            cells_[i,j] =
              new DFNumericColumn("cells", data[dataColIndex, s[i,j]]);
          }
        }
      }
    }

    #endregion Private methods

    #region Protected Fields

    // Linear regression matrix.
    protected DoubleMatrix regressionMatrix_ = null;

    // Data vector.
    protected DoubleVector observations_ = null;

    // Linear regression object on data.
    protected LinearRegression lr_ = null;

    // Experimental data partitioned in each combination of
    // factor A and factor B levels.
    protected DFNumericColumn[,] cells_ = null;

    // Factor A.
    protected Factor factorA_;

    // Factor B.
    protected Factor factorB_;

    // Object representing an analysis of variance
    // on lr_.
    protected LinearRegressionAnova lrAnova_ = null;

    // For storing sums of squares corresponding to different
    // parameters.
    protected DoubleVector parameterSumsOfSquares_;

    // A data frame containing the results of the anova.
    protected TwoWayAnovaTable anovaTable_ = null;

    /// <summary>
    /// These lazy caches are built on first property access and are null after deserialization or
    /// cloning.
    /// </summary>
    protected AnovaRegressionFactorParam[] factorParameters_ = null;
    protected AnovaRegressionInteractionParam[] interactionParameters_ = null;
    protected AnovaRegressionParameter interceptParameter_ = null;

    #endregion Protected Fields

    #region Static fields

    // For serialization
    static private readonly String regressionMatrixName_ =
      "regressionMatrix";
    /// <summary>
    /// Serialization keys. Each must stay the same in GetObjectData and in the serialization
    /// constructor, or stored values cannot be read back.
    /// </summary>
    static private readonly String observationsName_ = "observations";
    static private readonly String lrName_ = "lr";
    static private readonly String cellsName_ = "cells";
    static private readonly String factorAName_ = "factorA";
    static private readonly String factorBName_ = "factorB";
    static private readonly String lrAnovaName_ = "lrAnova";
    static private readonly String parameterSumsOfSquaresName_ =
      "parameterSumsOfSquares";
    static private readonly String anovaTableName_ = "anovaTable";
    #endregion Static fields
  }
}
