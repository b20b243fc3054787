namespace CenterSpace.NMath.Stats {
using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

/// <summary>
/// Represents an Analysis of Variance (ANOVA) table with two factors.
/// </summary>
[Serializable]
public class TwoWayAnovaTable : DataFrame, ICloneable, ISerializable {
  /// <summary>
  /// Returns the interaction row key.
  /// </summary>
  public static readonly string InteractionRowKey = "Interaction";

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
  public static readonly string DegressOfFreedomColName = "Degrees of Freedom";
  /// <summary>
  /// Returns the sum of squares column name.
  /// </summary>
  public static readonly string SumOfSquaresColName = "SumOfSquares";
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
  protected static readonly string RowKeyHeaderName = "Source";

  /// <summary>
  /// Standard serialization constructor.
  /// </summary>
  /// <param name="si">
  /// The object that holds the serialized data.
  /// </param>
  /// <param name="ctx">
  /// Context information about the source of the serialized stream.
  /// </param>
  public TwoWayAnovaTable(SerializationInfo si, StreamingContext ctx) : base(si, ctx)
    {}

  /// <summary>
  /// Private constructor used by the Clone function.
  /// </summary>
  /// <param name="clone">
  /// Argument is used simply for overload resolution.
  /// </param>
  private TwoWayAnovaTable(bool clone) { }

  /// <summary>
  /// 
  /// Constructs a default TwoWayAnovaTable.
  ///
  /// </summary>
  internal TwoWayAnovaTable() {

    //
    // Set the row key header
    //
    RowKeyHeader = RowKeyHeaderName;


    // AddRow fills columns by position, so the column order set here (df, SS, MS, F, P) must match
    // the argument order of every AddRow call. Degrees of freedom sit in an int column, and
    // DegreesOfFreedom casts them to int.
    DFIntColumn dfCol = new DFIntColumn(DegressOfFreedomColName);
    AddColumn(dfCol);

    AddColumn(new DFNumericColumn(SumOfSquaresColName));


    AddColumn(new DFNumericColumn(MeanSquareColName));


    AddColumn(new DFNumericColumn(FstatisticColName));


    AddColumn(new DFNumericColumn(PvalueColName));
  }



  /// <summary>
  /// 
  /// Constructs an AnovaTable given two factors, psum of squares, and
  /// LinearRegressionAnova.
  ///
  /// </summary>
  /// <param name="factorA">
  /// The first factor. 
  /// </param>
  /// <param name="factorB">
  /// The second factor. 
  /// </param>
  /// <param name="parameterSumsOfSquares">
  /// The vector of sums of squares for the parameter settings for the model.
  /// </param>
  /// <param name="lrAnova">
  /// LinearRegressionAnova object for the experiment
  /// </param>
  internal TwoWayAnovaTable(Factor factorA, Factor factorB, DoubleVector 
      parameterSumsOfSquares, LinearRegressionAnova lrAnova) : this() {

    // add row for each factor
    Slice slice = new Slice(0, factorA.NumberOfLevels - 1);
    // The parameter sums of squares are laid out as factor A, then factor B, then their
    // interaction. Each block has one entry per parameter: a-1, b-1 and (a-1)(b-1) entries, where
    // a and b are the level counts.
    DoubleVector factorSumOfSquares = parameterSumsOfSquares[slice];
    AddAnovaRowForFactor(factorSumOfSquares, lrAnova, factorA.Name);

    // Factor B block starts right after factor A's a-1 entries. For example, with a=3 and b=4 it
    // covers indices 2..4.
    slice.Set(factorA.NumberOfLevels - 1, factorB.NumberOfLevels - 1, 1);
    factorSumOfSquares = parameterSumsOfSquares[slice];
    AddAnovaRowForFactor(factorSumOfSquares, lrAnova, factorB.Name);

    // Interaction block starts after both main-effect blocks. With a=3 and b=4 it starts at
    // 3+4-2=5 and takes 2*3=6 entries, indices 5..10.
    slice.Set(factorA.NumberOfLevels + factorB.NumberOfLevels - 2, 
        (factorA.NumberOfLevels - 1) * (factorB.NumberOfLevels - 1), 1);
    factorSumOfSquares = parameterSumsOfSquares[slice];
    AddAnovaRowForFactor(factorSumOfSquares, lrAnova, InteractionRowKey);

    // add error row

    int errorDegreesOfFreedom;
    // Error row uses the regression residuals. It has no F-statistic or p-value, so those cells
    // get the missing value.
    double errorSumOfSquares =  lrAnova.ResidualSumOfSquares;
    errorDegreesOfFreedom = lrAnova.ErrorDegreesOfFreedom;
    double errorMeanSquare = errorSumOfSquares / errorDegreesOfFreedom;

    // Total row df and SS are the sums of the error and model parts from the regression, not a
    // re-sum of the rows above. Its mean square, F and P are left missing.
    AddRow(ErrorRowKey, errorDegreesOfFreedom, errorSumOfSquares, 
                    errorMeanSquare, StatsSettings.NumericMissingValue, 
                    StatsSettings.NumericMissingValue);

    // add total row
    AddRow(TotalRowKey, 
                lrAnova.ErrorDegreesOfFreedom + lrAnova.ModelDegreesOfFreedom, 
                lrAnova.ResidualSumOfSquares + lrAnova.RegressionSumOfSquares, 
                StatsSettings.NumericMissingValue, 
                StatsSettings.NumericMissingValue, 
                StatsSettings.NumericMissingValue);
  }


  /// <summary>
  /// Returns the interaction sum of squares.
  /// </summary>
  public double InteractionSumOfSquares {
    get { 
      return SumOfSquares(InteractionRowKey); 
    }
  }


  /// <summary>
  /// Returns the error sum of squares.
  /// </summary>
  public double ErrorSumOfSquares {
    get { 
      return SumOfSquares(ErrorRowKey); 
    }
  }


  /// <summary>
  /// Returns the total sum of squares.
  /// </summary>
  public double TotalSumOfSquares {
    get { 
      return SumOfSquares(TotalRowKey); 
    }
  }


  /// Returns the interaction degrees of freedom.
  public int InteractionDegreesOfFreedom {
    get { 
      return DegreesOfFreedom(InteractionRowKey); 
    }
  }


  /// <summary>
  /// Returns the error degrees of freedom.
  /// </summary>
  public int ErrorDegreesOfFreedom {
    get { 
      return DegreesOfFreedom(ErrorRowKey); 
    }
  }


  /// <summary>
  /// Returns the total degrees of freedom.
  /// </summary>
  public int TotalDegreesOfFreedom {
    get { 
      return DegreesOfFreedom(TotalRowKey); 
    }
  }


  /// <summary>
  /// Returns the interaction mean square.
  /// </summary>
  public double InteractionMeanSquare {
    get { 
      return MeanSquare(InteractionRowKey); 
    }
  }


  /// <summary>
  /// Returns the error mean square.
  /// </summary>
  public double ErrorMeanSquare {
    get { 
      return MeanSquare(ErrorRowKey); 
    }
  }



  /// <summary>
  /// Returns the interaction F-statistic.
  /// </summary>
  public double InteractionFstatistic {
    get { 
      return Fstatistic(InteractionRowKey); 
    }
  }


  /// <summary>
  /// Returns the probability that the interaction F-statistic value would
  /// have been larger than it actually was given the null hypothesis is true.
  /// </summary>
  public double InteractionFstatisticPvalue {
    get { 
      return FstatisticPvalue(InteractionRowKey); 
    } 
  }


  /// <summary>
  /// Returns the sum of squares for a given factor.
  /// </summary>
  /// <param name="factorName">
  /// Name of the factor to return the 
  /// sum of squares for. 
  /// </param>
  public double SumOfSquares(string factorName) {
    // Rows are found by key and columns by name, so lookups do not depend on row order. The key
    // must match exactly what was passed to AddRow.
    return (double) this[IndexOfKey(factorName),
			 IndexOfColumn(SumOfSquaresColName)];
  }


  /// <summary>
  /// Returns the degrees of freedom for a given factor.
  /// </summary>
  /// <param name="factorName">
  /// The name of the factor to return the degrees of freedom for. 
  /// </param>
  public int DegreesOfFreedom(string factorName) {
    return (int) this[IndexOfKey(factorName),
		     IndexOfColumn(DegressOfFreedomColName)];
  }

    /// <summary>
    /// Returns the mean square for a given factor.
    /// </summary>
    /// <param name="factorName">
    /// The name of the factor to return the mean square for. 
    /// </param>
    public double MeanSquare(string factorName) {
      return (double) this[IndexOfKey(factorName),
			   IndexOfColumn(MeanSquareColName)];
    }

    /// <summary>
    /// Returns the F-statistic for a given factor.
    /// </summary>
    /// <param name="factorName">
    /// The name of the factor to return the F-statistic for. 
    /// </param>
  public double Fstatistic(string factorName) {
    return (double) this[IndexOfKey(factorName),
			 IndexOfColumn(FstatisticColName)];
  }

    /// <summary>
    /// Returns the p-value for the F-statistic test
    /// </summary>
    /// <param name="factorName">
    /// The name of the factor to return the p-value for.
    /// </param>
    public double FstatisticPvalue(string factorName) {
      return (double) this[IndexOfKey(factorName), 
			   IndexOfColumn(PvalueColName)];
    }

    /// <summary>
    /// Creates a new ANOVA TwowayAnovaTable.
    /// </summary>
    /// <returns>
    /// A copy of the object.
    /// </returns>
    /// <remarks>
    /// To make an independent copy the Clone method clones all the elements
    /// elements of the ANOVA Table.
    /// </remarks>
    public override object Clone() {
      // Uses the private constructor so the default columns are not added. Every column is then
      // cloned from this table, keeping the original order.
      TwoWayAnovaTable clone = new TwoWayAnovaTable(true);


      int num_cols  = this.Cols;
      for ( int col=0; col<num_cols; col++ ) {
	clone.columns_.Add(columns_[col].Clone() as DFColumn);
      }

      // Row keys are copied into a new list, so keys added to the clone do not change this table's
      // keys.
      clone.rowKeys_ = rowKeys_.Clone() as System.Collections.ArrayList;

      // The clone's creation date is the time of cloning, not the source table's date.
      clone.creationDate_ = System.DateTime.Now;
      clone.rowKeyHeader_ = this.rowKeyHeader_;

      return clone;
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
    /// Add a row to the table for a given factor's responses sums of squares.
    /// </summary>
    protected virtual void AddAnovaRowForFactor(DoubleVector factorSumOfSquares,
        LinearRegressionAnova lrAnova, string factorName) {

       // calculate the stuff we need to construct the table
        int factorDegreesOfFreedom = factorSumOfSquares.Length;
        // Degrees of freedom equal the number of parameter entries for the factor. The sum of
        // squares is their total.
        double factorSumOfSquare = 0.0;

        for (int i = 0; i < factorSumOfSquares.Length; i++) {
	      factorSumOfSquare += factorSumOfSquares[i];
        }

        // For example, entries 2, 3 and 1 give SS 6, df 3 and MS 2. With a residual mean square of
        // 0.5, F is 4.
        double factorMeanSquare = factorSumOfSquare / factorDegreesOfFreedom;
        double fstatistic = factorMeanSquare / lrAnova.MeanSquaredResidual;

        double probFstat;
        // If there are no degrees of freedom for the error,
        // then the probability is set to the missing value
        if (lrAnova.ErrorDegreesOfFreedom == 0) {
          // With zero error degrees of freedom the F distribution is undefined, so the p-value is
          // stored as missing.
          probFstat =  StatsSettings.NumericMissingValue;
        } else {
          // The p-value is the upper tail, P(F' > F), with the factor df as numerator and the
          // error df as denominator.
          FDistribution fdist = new FDistribution(factorDegreesOfFreedom, 
              lrAnova.ErrorDegreesOfFreedom);
          probFstat = (1.0 - fdist.CDF(fstatistic));
        }


        AddRow(factorName, factorDegreesOfFreedom, factorSumOfSquare, 
		         factorMeanSquare, fstatistic, probFstat);
    }

}
}
