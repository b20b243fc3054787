namespace CenterSpace.NMath.Stats {
using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

  /// <summary>
  /// Represents an Analysis of Variance (ANOVA) table for two factors with
  /// repeated measures on the first factor.
  /// </summary>
  /// <remarks>
  /// The rows are those of a <see cref="TwoWayAnovaTable"/> plus a subjects row.
  /// The repeated factor and the interaction are tested against the error mean
  /// square; the non-repeated factor, which varies between subjects, is tested
  /// against the subjects mean square.
  /// </remarks>
  [Serializable]
  public class TwoWayRanovaTable : TwoWayAnovaTable, ICloneable, ISerializable {

    /// <summary>
    /// Returns the subjects row key.
    /// </summary>
    public static readonly string SubjectsRowKey = "Subjects";

    /// <summary>
    /// Standard serialization constructor.
    /// </summary>
    public TwoWayRanovaTable(SerializationInfo si, StreamingContext ctx) : 
      base(si, ctx)
      {}

    /// <summary>
    /// Constructs an empty table with the ANOVA columns.
    /// </summary>
    internal TwoWayRanovaTable() : base() {}

    /// <summary>
    /// Constructs the table from the subject and factor sums of squares.
    /// </summary>
    /// <param name="factorA">The repeated factor.</param>
    /// <param name="factorB">The non-repeated factor.</param>
    /// <param name="subjectSumsOfSquares">The sums of squares of the subject
    /// parameters.</param>
    /// <param name="factorSumsOfSquares">The sums of squares of the factor A,
    /// factor B and interaction parameters, in that order.</param>
    /// <param name="lrAnova">The LinearRegressionAnova of the full model.</param>
    internal TwoWayRanovaTable(Factor factorA, Factor factorB, 
        DoubleVector subjectSumsOfSquares, 
        DoubleVector factorSumsOfSquares, 
        LinearRegressionAnova lrAnova) : base(factorA, factorB, factorSumsOfSquares, lrAnova) {

      int subjectDf = subjectSumsOfSquares.Length;
      double subjectSs = NMathFunctions.Sum(subjectSumsOfSquares);
      double subjectMs = subjectSs / subjectDf;
      AddRow(SubjectsRowKey, subjectDf, subjectSs, subjectMs, 
        StatsSettings.NumericMissingValue, StatsSettings.NumericMissingValue);

      // The non-repeated factor is tested against the subjects.
      int row = IndexOfKey(factorB.Name);
      double f = MeanSquare(factorB.Name) / subjectMs;
      this[row, IndexOfColumn(FstatisticColName)] = f;
      this[row, IndexOfColumn(PvalueColName)] = subjectDf > 0 ?
        1.0 - new FDistribution(DegreesOfFreedom(factorB.Name), subjectDf).CDF(f) :
        StatsSettings.NumericMissingValue;
    }

    /// <summary>
    /// Creates a copy of the table, row by row.
    /// </summary>
    public override object Clone() {
      TwoWayRanovaTable clone = new TwoWayRanovaTable();
      clone.RowKeyHeader = RowKeyHeader;
      for ( int row = 0; row < Rows; row++ ) {
        object[] values = new object[Cols];
        for ( int col = 0; col < Cols; col++ ) {
          values[col] = this[row, col];
        }
        clone.AddRow(rowKeys_[row], values);
      }
      return clone;
    }
  }
}
