namespace CenterSpace.NMath.Stats {
using System;
using System.Runtime.Serialization;

  /// <summary>
  /// Represents an Analysis of Variance (ANOVA) table.
  /// </summary>
[Serializable]
public class OneWayAnovaTable : DataFrame, ICloneable, ISerializable {
  /// <summary>
  /// Returns the between groups row key.
  /// </summary>
  public static readonly string BetweenGroupsRowKey = "Between groups";

  /// <summary>
  /// Returns the within groups row key.
  /// </summary>
  public static readonly string WithinGroupsRowKey = "Within groups";

  /// <summary>
  /// Returns the total row key.
  /// </summary>
  public static readonly string TotalRowKey = "Total         ";


  /// <summary>
  /// Returns the degrees of freedom column name.
  /// </summary>
  public static readonly string DegressOfFreedomColName = "Degrees of Freedom";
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
  private static readonly string RowKeyHeaderName = "Source        ";

  /// <summary>
  /// Standard serialization constructor.
  /// </summary>
  /// <param name="si">
  /// The object that holds the serialized data.
  /// </param>
  /// <param name="ctx">
  /// Context information about the source of the serialized stream.
  /// </param>
  public OneWayAnovaTable(SerializationInfo si, StreamingContext ctx) : 
    base(si, ctx)  {}

  /// <summary>
  /// 
  /// Constructs a default OneWayAnovaTable.
  ///
  /// </summary>
  internal OneWayAnovaTable() {

    //
    // Set the row key header
    //
    RowKeyHeader = RowKeyHeaderName;


    // AddRow fills by position, so the column order here (df, SS, MS, F, P) must match every
    // AddRow call.
    DFIntColumn intCol = new DFIntColumn(DegressOfFreedomColName);
    AddColumn(intCol);

    AddColumn(new DFNumericColumn(SumOfSquaresColName));
    AddColumn(new DFNumericColumn(MeanSquareColName));
    AddColumn(new DFNumericColumn(FstatisticColName));
    AddColumn(new DFNumericColumn(PvalueColName));

    //
    // Put initial values in the table
    //
    AddRow(BetweenGroupsRowKey, StatsSettings.IntegerMissingValue, 
        StatsSettings.NumericMissingValue, StatsSettings.NumericMissingValue,
        StatsSettings.NumericMissingValue, StatsSettings.NumericMissingValue);
		     
    // The three rows are created up front with missing values, in the order between, within,
    // total. Callers and Clone rely on these rows already existing.
    AddRow(WithinGroupsRowKey, StatsSettings.IntegerMissingValue, 
        StatsSettings.NumericMissingValue, StatsSettings.NumericMissingValue,
        StatsSettings.NumericMissingValue, StatsSettings.NumericMissingValue);
		     
    AddRow(TotalRowKey, StatsSettings.IntegerMissingValue, 
        StatsSettings.NumericMissingValue, StatsSettings.NumericMissingValue,
        StatsSettings.NumericMissingValue, StatsSettings.NumericMissingValue);
		     
                 
  }




  /// <summary>
  /// Returns the between group sum of squares.
  /// </summary>
  public double SumOfSquaresBetween {
    get { 
      return SumOfSquares(BetweenGroupsRowKey); 
    }
  }


  /// <summary>
  /// Returns the within group sum of squares.
  /// </summary>
  public double SumOfSquaresWithin {
    get { 
      return SumOfSquares(WithinGroupsRowKey); 
    }
  }


  /// <summary>
  /// Returns the total sum of squares.
  /// </summary>
  public double SumOfSquaresTotal {
    get { 
      return SumOfSquares(TotalRowKey); 
    }
  }


  /// <summary>
  /// Returns the between group degrees of freedom.
  /// </summary>
  public int DegreesOfFreedomBetween {
    get { 
      return DegreesOfFreedom(BetweenGroupsRowKey); 
    }
  }


  /// <summary>
  /// Returns the within group degrees of freedom.
  /// </summary>
  public int DegreesOfFreedomWithin {
    get { 
      return DegreesOfFreedom(WithinGroupsRowKey); 
    }
  }


  /// <summary>
  /// Returns the total degrees of freedom.
  /// </summary>
  public int DegreesOfFreedomTotal {
    get { 
      return DegreesOfFreedom(TotalRowKey); 
    }
  }


  /// <summary>
  /// Returns the between group mean square.
  /// </summary>
  public double MeanSquareBetween {
    get { 
      return MeanSquare(BetweenGroupsRowKey); 
    }
  }


  /// <summary>
  /// Returns the within group mean square.
  /// </summary>
  public double MeanSquareWithin {
    get { 
      return MeanSquare(WithinGroupsRowKey); 
    }
  }


  /// <summary>
  /// Returns the total mean square.
  /// </summary>
  public double MeanSquareTotal {
    get { 
      return MeanSquare(TotalRowKey); 
    }
  }


  /// <summary>
  /// Returns the F-statistic.
  /// </summary>
  public double FStatistic {
    get { 
      // F and its p-value are stored only on the between-groups row. The other rows keep missing
      // values there.
      return (double) this[IndexOfKey(BetweenGroupsRowKey), 
			   IndexOfColumn(FstatisticColName)]; 
    }
  }


  /// <summary>
  /// Returns the probability that the F-statistic value would have been larger
  /// than it actually was given the null hypothesis is true.
  /// </summary>
  public double FStatisticPValue {
    get { 
      return (double) this[IndexOfKey(BetweenGroupsRowKey), 
			   IndexOfColumn(PvalueColName)]; 
    } 
  }


  /// <summary>
  /// Standard serialization function.
  /// </summary>
  /// <param name="si">
  /// Object to be filled with the serialized data.
  /// </param>
  /// <param name="ctx">
  /// Context information describing the destination of the 
  /// serialized stream.
  /// </param>
  public void GetObjectData(SerializationInfo si, StreamingContext ctx) {
    base.GetObjectData(si, ctx);
  }


  /// <summary>
  /// Creates a copy of the ANOVA OneWayAnovaTable.
  /// </summary>
  /// <returns>
  /// A copy of the object.
  /// </returns>
  /// <remarks>
  /// To make an independent copy the Clone method creates a new table
  /// and copies every value of the ANOVA OneWayAnovaTable into it.
  /// </remarks>
  public object Clone() {
    // The new table already has the same rows and columns, so values can be copied cell by cell by
    // position.
    OneWayAnovaTable clone = new OneWayAnovaTable();

    int rows = clone.Rows;
    int cols = clone.Cols;
    for ( int row=0; row<rows; row++ ) {
      for ( int col=0; col<cols; col++ ) {
        // Copies every cell, including any still holding missing values.
        clone[row, col] =this[row,col];
      }
    }

    return clone;
  }



  // Helper functions
  private double SumOfSquares(string source) {
    // Keys are matched exactly. TotalRowKey and the header include their trailing spaces.
    return (double) this[IndexOfKey(source), 
			 IndexOfColumn(SumOfSquaresColName)];
  }

  private int DegreesOfFreedom(string source) {
    return (int) this[IndexOfKey(source), 
		     IndexOfColumn(DegressOfFreedomColName)];
  }

  private double MeanSquare(string source) {
    return (double) this[IndexOfKey(source), 
			 IndexOfColumn(MeanSquareColName)];
  }

}
}
