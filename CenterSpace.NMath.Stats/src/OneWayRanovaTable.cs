namespace CenterSpace.NMath.Stats {
using System;
using System.Runtime.Serialization;

  /// <summary>
  /// Represents a one way repeated measures Analysis of Variance (RANOVA) table.
  /// </summary>
[Serializable]
public class OneWayRanovaTable : DataFrame, ICloneable, ISerializable {
  /// <summary>
  /// Returns the treatment row key.
  /// </summary>
  public static readonly string TreatmentRowKey = "Treatment";

  /// <summary>
  /// Returns the within subjects row key.
  /// </summary>
  public static readonly string WithinSubjectsRowKey = "Within Subjects";

  /// <summary>
  /// Returns the error row key.
  /// </summary>
  public static readonly string ErrorRowKey = "Error";

  /// <summary>
  /// Returns the total row key.
  /// </summary>
  public static readonly string TotalRowKey = "Total";


  /// <summary>
  /// Returns the degrees of freedom column name.
  /// </summary>
  public static readonly string DegreesOfFreedomColName = "Degrees of Freedom";
  /// <summary>
  /// Returns the sum of squares column name.
  /// </summary>
  public static readonly string SumOfSquaresColName = "Sum Of Squares";
  /// <summary>
  /// Returns the mean square column name.
  /// </summary>
  public static readonly string MeanSquareColName = "Mean Square";
  /// <summary>
  /// Returns the F-statistic column name.
  /// </summary>
  public static readonly string FstatisticColName = "F";
  /// <summary>
  /// Returns the p-value column name.
  /// </summary>
  public static readonly string PvalueColName = "P";

  /// <summary>
  /// Returns the row key header name.
  /// </summary>
  private static readonly string RowKeyHeaderName = "Source";

  /// <summary>
  /// Standard serialization constructor.
  /// </summary>
  public OneWayRanovaTable(SerializationInfo si, StreamingContext ctx) : 
    base(si, ctx)  {}

  /// <summary>
  /// Constructs a OneWayRanovaTable whose cells all hold missing values.
  /// </summary>
  public OneWayRanovaTable() {
    RowKeyHeader = RowKeyHeaderName;

    // AddRow fills by position, so the column order here (df, SS, MS, F, P) must match every
    // AddRow call.
    AddColumn(new DFIntColumn(DegreesOfFreedomColName));
    AddColumn(new DFNumericColumn(SumOfSquaresColName));
    AddColumn(new DFNumericColumn(MeanSquareColName));
    AddColumn(new DFNumericColumn(FstatisticColName));
    AddColumn(new DFNumericColumn(PvalueColName));

    string[] keys = { TreatmentRowKey, WithinSubjectsRowKey, ErrorRowKey, TotalRowKey };
    foreach (string key in keys) {
      AddRow(key, StatsSettings.IntegerMissingValue, 
        StatsSettings.NumericMissingValue, StatsSettings.NumericMissingValue,
        StatsSettings.NumericMissingValue, StatsSettings.NumericMissingValue);
    }
  }

  /// <summary>Returns the treatment degrees of freedom.</summary>
  public int DegreesOfFreedomTreatment {
    get { return DegreesOfFreedom(TreatmentRowKey); }
  }

  /// <summary>Returns the within subjects degrees of freedom.</summary>
  public int DegreesOfFreedomWithinSubject {
    get { return DegreesOfFreedom(WithinSubjectsRowKey); }
  }

  /// <summary>Returns the error degrees of freedom.</summary>
  public int DegreesOfFreedomError {
    get { return DegreesOfFreedom(ErrorRowKey); }
  }

  /// <summary>Returns the total degrees of freedom.</summary>
  public int DegreesOfFreedomTotal {
    get { return DegreesOfFreedom(TotalRowKey); }
  }

  /// <summary>Returns the treatment sum of squares.</summary>
  public double SumOfSquaresTreatment {
    get { return SumOfSquares(TreatmentRowKey); }
  }

  /// <summary>Returns the within subjects sum of squares.</summary>
  public double SumOfSquaresWithinSubject {
    get { return SumOfSquares(WithinSubjectsRowKey); }
  }

  /// <summary>Returns the error sum of squares.</summary>
  public double SumOfSquaresError {
    get { return SumOfSquares(ErrorRowKey); }
  }

  /// <summary>Returns the total sum of squares.</summary>
  public double SumOfSquaresTotal {
    get { return SumOfSquares(TotalRowKey); }
  }

  /// <summary>Returns the treatment mean square.</summary>
  public double MeanSquareTreatment {
    get { return MeanSquare(TreatmentRowKey); }
  }

  /// <summary>Returns the error mean square.</summary>
  public double MeanSquareError {
    get { return MeanSquare(ErrorRowKey); }
  }

  /// <summary>
  /// Returns the F-statistic of the treatment.
  /// </summary>
  public double FStatistic {
    get { 
      return (double) this[IndexOfKey(TreatmentRowKey), IndexOfColumn(FstatisticColName)]; 
    }
  }

  /// <summary>
  /// Returns the probability that the F-statistic value would have been larger
  /// than it actually was given the null hypothesis is true.
  /// </summary>
  public double FStatisticPValue {
    get { 
      return (double) this[IndexOfKey(TreatmentRowKey), IndexOfColumn(PvalueColName)]; 
    } 
  }

  /// <summary>
  /// Standard serialization function.
  /// </summary>
  public override void GetObjectData(SerializationInfo si, StreamingContext ctx) {
    base.GetObjectData(si, ctx);
  }

  /// <summary>
  /// Creates a copy of the table, value by value.
  /// </summary>
  public override object Clone() {
    OneWayRanovaTable clone = new OneWayRanovaTable();
    clone.RowKeyHeader = RowKeyHeader;
    for ( int row = 0; row < clone.Rows; row++ ) {
      for ( int col = 0; col < clone.Cols; col++ ) {
        clone[row, col] = this[row, col];
      }
    }
    return clone;
  }

  // Setters, used by OneWayRanova.
  internal void DegreesOfFreedom(string key, int v) {
    this[IndexOfKey(key), IndexOfColumn(DegreesOfFreedomColName)] = v;
  }

  internal void SumOfSquares(string key, double v) {
    this[IndexOfKey(key), IndexOfColumn(SumOfSquaresColName)] = v;
  }

  internal void MeanSquare(string key, double v) {
    this[IndexOfKey(key), IndexOfColumn(MeanSquareColName)] = v;
  }

  // Getters
  private double SumOfSquares(string key) {
    return (double) this[IndexOfKey(key), IndexOfColumn(SumOfSquaresColName)];
  }

  private int DegreesOfFreedom(string key) {
    return (int) this[IndexOfKey(key), IndexOfColumn(DegreesOfFreedomColName)];
  }

  private double MeanSquare(string key) {
    return (double) this[IndexOfKey(key), IndexOfColumn(MeanSquareColName)];
  }
}
}
