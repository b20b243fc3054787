using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
  /// <summary>
  /// Represents an analysis of variance table for one factor repeated measures designs.
  /// </summary>
  /// <remarks>
  /// <para>Analysis of variance (ANOVA) is a commonly used statistical technique for 
  /// investigating designs, whether experimental or observational. ANOVA splits the 
  /// variation in the data into independent (additive) portions due to different 
  /// factors that can then used to investigate the variation under each factor.</para>
  /// <para><see cref="OneWayRanovaTable"/> class represents a one way repeated measures 
  /// ANOVA table</para>.
  /// \ingroup Datasets 
  /// </remarks>
  [Serializable]
  public class OneWayRanova : ICloneable, ISerializable {

    // Serialization key constants.
    const string numRowsName_ = "numRows";
    const string numColsName_ = "numCols";
    const string rowMeansName_ = "rowMeans";
    const string columnMeansName_ = "columnMeans";
    const string grandMeanName_ = "grandMean";
    const string rAnovaTableName_ = "rAnovaTable";
    // The number of rows of the data matrix.
    int numRows_;
    // The number of columns of the data matrix.
    int numCols_;
    // The means of the row values.
    DoubleVector rowMeans_;
    // The means of the column values.
    DoubleVector columnMeans_;
    // The grand mean of the values in the data matrix.
    double grandMean_;
    // The Anova table.
    OneWayRanovaTable rAnovaTable_;

    /// <overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="OneWayRanova"/> class.
    /// </summary>
    /// </overloads>
    /// <summary>
    /// Initializes a new instance of the <see cref="OneWayRanova"/> class.
    /// </summary>
    /// <remarks>
    /// <para>Objects constructed with this constructor must have their 
    /// <see cref="SetData()"/> methods called prior to conducting the analysis. 
    /// It is useful when used in conjuction with serialization.
    /// </para> 
    /// </remarks>
    public OneWayRanova() {
      // Both public data constructors chain here. The deserialization constructor does not, so
      // there the table, including its RowKeyHeader, comes from the stream instead.
      rAnovaTable_ = new OneWayRanovaTable();
      rAnovaTable_.RowKeyHeader = "Source";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OneWayRanova"/> class using the given 
    /// data matrix.
    /// </summary>
    /// <param name="data">The data matrix.</param>
    public OneWayRanova(DoubleMatrix data)
      : this() {
      // use the SetData() method to perform required computations
      SetData(data);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OneWayRanova"/> class using the given 
    /// data frame.
    /// </summary>
    /// <param name="data">The data frame.</param>
    public OneWayRanova(DataFrame data)
      : this() {
      DoubleMatrix dataMat = data.ToDoubleMatrix();
      // use the SetData() method to perform required computations
      SetData(dataMat);
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    /// <param name="si">See <see cref="SerializationInfo"/>.</param>
    /// <param name="ctx">See <see cref="StreamingContext"/>.</param>
    public OneWayRanova(SerializationInfo si, StreamingContext ctx) {
      // Values are read by key, so the keys must match those written in GetObjectData, but the
      // order of the reads does not matter.
      numRows_ = si.GetInt32(numRowsName_);
      numCols_ = si.GetInt32(numColsName_);
      rowMeans_ = (DoubleVector)si.GetValue(rowMeansName_, typeof(DoubleVector));
      columnMeans_ = (DoubleVector)si.GetValue(columnMeansName_,
                                               typeof(DoubleVector));
      grandMean_ = si.GetDouble(grandMeanName_);
      rAnovaTable_ = (OneWayRanovaTable)si.GetValue(rAnovaTableName_,
                                                    typeof(OneWayRanovaTable));
    }

		/// <summary> Table containing the repeated measures ANOVA output.
    /// </summary>
    /// <value>A class of type <see cref="OneWayRanovaTable"/></value>
    public OneWayRanovaTable RanovaTable {
      get {
        return rAnovaTable_;
      }
    }
    
    /// <summary>
    /// The grand mean.
    /// </summary>
    /// <value>A <c>double</c>.</value>
    public double GrandMean {
      get {
        return grandMean_;
      }
    }

    /// <summary>
    /// The means of each row.
    /// </summary>
    /// <value>A <see cref="DoubleVector"/></value>
    public DoubleVector SubjectMeans {
      get {
        return rowMeans_;
      }
    }

    /// <summary>
    /// Sets the data table on which to perform the repeated measures ANOVA.
    /// </summary>
    /// <param name="data">The data matrix.</param>
    public void SetData(DoubleMatrix data)
    {
      // check for NaN in the matrix
      data = StatsFunctions.NaNRemoveRows(data);
      // Counts are taken after rows containing NaN are dropped, so a subject with any missing
      // treatment is left out entirely. Every degree of freedom below reflects only complete rows.
      numRows_ = data.Rows;
      numCols_ = data.Cols;

      // calculate means along each row and column of data
      columnMeans_ = NMathFunctions.Mean(data);
      // Transposing gives one mean per row (subject), beside the one per column (treatment) above.
      // Each sum of means times its count equals the total of all cells, so the grand mean below
      // is exact. For example, with 2 rows, 3 columns and every value 4, the column means sum to
      // 12, the row means sum to 8, and 20 / 5 = 4.
      rowMeans_ = NMathFunctions.Mean(data.Transpose());
      // calculate the grand mean
      grandMean_ = ((NMathFunctions.Sum(columnMeans_) + NMathFunctions.Sum(rowMeans_)) / (data.Rows + data.Cols));
      // Set the degrees of freedom
      rAnovaTable_.DegreesOfFreedom(OneWayRanovaTable.TreatmentRowKey, columnMeans_.Length - 1);
      rAnovaTable_.DegreesOfFreedom(OneWayRanovaTable.WithinSubjectsRowKey, rowMeans_.Length - 1);
      rAnovaTable_.DegreesOfFreedom(OneWayRanovaTable.ErrorRowKey,
                                        (rAnovaTable_.DegreesOfFreedomWithinSubject * rAnovaTable_.DegreesOfFreedomTreatment));
      rAnovaTable_.DegreesOfFreedom(OneWayRanovaTable.TotalRowKey, (numRows_ * numCols_) - 1);

      // These need columnMeans_, rowMeans_ and grandMean_ already set. The error sum of squares
      // below is the remainder after subtracting the other two from the total, so all three must
      // run first.
      ComputeSSTr(data);
      ComputeSSBl(data);
      ComputeSST(data);      

      // Set the SSE
      rAnovaTable_.SumOfSquares(OneWayRanovaTable.ErrorRowKey,
        (rAnovaTable_.SumOfSquaresTotal - rAnovaTable_.SumOfSquaresWithinSubject - rAnovaTable_.SumOfSquaresTreatment));

      // Set the mean squares
      rAnovaTable_.MeanSquare(OneWayRanovaTable.TreatmentRowKey, rAnovaTable_.SumOfSquaresTreatment / rAnovaTable_.DegreesOfFreedomTreatment);
      rAnovaTable_.
        MeanSquare(OneWayRanovaTable.WithinSubjectsRowKey,
                   rAnovaTable_.SumOfSquaresWithinSubject / rAnovaTable_.DegreesOfFreedomWithinSubject);
      // The error mean square is the denominator of the F statistic written next.
      rAnovaTable_.MeanSquare(OneWayRanovaTable.ErrorRowKey,
                              rAnovaTable_.SumOfSquaresError / rAnovaTable_.
                                                               DegreesOfFreedomError);
      rAnovaTable_.
        MeanSquare(OneWayRanovaTable.TotalRowKey,
                   rAnovaTable_.SumOfSquaresTotal / rAnovaTable_.DegreesOfFreedomTotal);

      // fill F statistic and P value
      rAnovaTable_[rAnovaTable_.IndexOfKey(OneWayRanovaTable.TreatmentRowKey),
                       rAnovaTable_.
                         IndexOfColumn(OneWayRanovaTable.FstatisticColName)] = rAnovaTable_.MeanSquareTreatment / rAnovaTable_.MeanSquareError;

      // The F cell must be written before this point, because the p-value below reads it back
      // through FStatistic. Degrees of freedom are treatment then error, the same order
      // FStatisticCriticalValue uses.
      FDistribution fdist = new FDistribution(rAnovaTable_.DegreesOfFreedomTreatment,
                                              rAnovaTable_.DegreesOfFreedomError);
      // 1 - CDF is the upper-tail probability, so a larger F gives a smaller p-value.
      rAnovaTable_[rAnovaTable_.
        IndexOfKey(OneWayRanovaTable.TreatmentRowKey),
                   rAnovaTable_.IndexOfColumn(OneWayRanovaTable.PvalueColName)] =
        1 - fdist.CDF(rAnovaTable_.FStatistic);
    }


    /// <summary>
    /// Sets the data frame on which to perform the repeated measures ANOVA.
    /// </summary>
    /// <param name="data">The data frame.</param>
    public void SetData(DataFrame data)
    {
      SetData(data.ToDoubleMatrix());
    }

    /// <summary>
    /// Calculated the critical value for f-statistic.
    /// </summary>
    /// <param name="alpha">The significance level.</param>
    /// <returns>The critical value for this function.</returns>
    public double FStatisticCriticalValue(double alpha)
    {
      
      // Requires SetData to have run so the degrees of freedom are filled. The result is the upper
      // alpha quantile; for example, alpha = 0.05 gives the 95th percentile of this F
      // distribution.
      FDistribution fDistribution = new FDistribution(rAnovaTable_.DegreesOfFreedomTreatment,
                                                      rAnovaTable_.DegreesOfFreedomError);
      return fDistribution.InverseCDF(1.0 - alpha);
    }


    /// <summary>
    /// Treatment sum of squares is numRows_ * Σ(column mean - grand mean)². For example, column
    /// means 3 and 5 with grand mean 4 over 2 rows give (1 + 1) * 2 = 4.
    /// </summary>
    private void ComputeSSTr(DoubleMatrix data) 
    // compute SSTr
    {
      double means, temptr;
      double tempS2 = 0.0;
      for (int i = 0; i < columnMeans_.Length; i++) 
      {
        means = (columnMeans_[i] -
                 grandMean_);
        temptr = means*means;
        tempS2 += temptr;
      }
      tempS2 *= numRows_;
      rAnovaTable_.SumOfSquares(OneWayRanovaTable.TreatmentRowKey, tempS2);

    }

    #region ISerializable Members

    ///  <summary>
    /// Implements the <see cref="ISerializable"/> interface.
    /// </summary>
    ///  <param name="si">See <see cref="SerializationInfo"/>.</param>
	  ///  <param name="ctx">See <see cref="StreamingContext"/>.</param>
    public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx) 
    {
      // Requires SetData to have run, since GetType is called on the mean vectors, which are null
      // until then.
      si.AddValue(rAnovaTableName_, rAnovaTable_, typeof(OneWayRanovaTable));
      si.AddValue(numRowsName_, numRows_);
      si.AddValue(numColsName_, numCols_);
      si.AddValue(rowMeansName_, rowMeans_, rowMeans_.GetType());
      si.AddValue(columnMeansName_, columnMeans_, columnMeans_.GetType());
      si.AddValue(grandMeanName_, grandMean_);
    }

    #endregion

    #region ICloneable Members
    /// <summary>
    /// Creates a deep copy of this <see cref="OneWayRanova"/> object.
    /// </summary>
    /// <returns>A new object of the same type as this object
    /// with a deep copy of the other data members.</returns>
    public object Clone() 
    {
      // The fresh table from the default constructor is replaced by a clone, so the copy shares no
      // table or vector with this object. Like serialization, this requires SetData to have run
      // first.
      OneWayRanova newOneWayRanova = new OneWayRanova();
      newOneWayRanova.rAnovaTable_ = (OneWayRanovaTable)rAnovaTable_.Clone();
      newOneWayRanova.numRows_ = numRows_;
      newOneWayRanova.numCols_ = numCols_;
      newOneWayRanova.rowMeans_ = (DoubleVector)rowMeans_.Clone();
      newOneWayRanova.columnMeans_ = (DoubleVector)columnMeans_.Clone();
      newOneWayRanova.grandMean_ = grandMean_;
      return newOneWayRanova;
    }

    #endregion

    /// <summary>
    /// Subject sum of squares is numCols_ * Σ(row mean - grand mean)². For example, row means 2 and
    /// 6 with grand mean 4 over 3 columns give (4 + 4) * 3 = 24.
    /// </summary>
    private void ComputeSSBl(DoubleMatrix data) 
    // compute SSBl
    {
      double mean, tempbl;
      double tempSbl = 0.0;
      for (int i = 0; i < rowMeans_.Length; i++) 
      {
        mean = (rowMeans_[i] -
                grandMean_);
        tempbl = mean*mean;
        tempSbl += tempbl;
      }
      tempSbl *= numCols_;
      rAnovaTable_.SumOfSquares(OneWayRanovaTable.WithinSubjectsRowKey, tempSbl);
    }

    /// <summary>
    /// Total sum of squares runs over every cell, so it equals treatment + subject + error by
    /// construction.
    /// </summary>
    void ComputeSST(DoubleMatrix data)
    // compute SST
    {
      double tempSST = 0.0;
      for (int i = 0; i < data.Rows; i++)
      {
        for (int j = 0; j < data.Cols; j++)
        {
          double tempO, tempT;
          tempO = (data[i, j] -
                   grandMean_);
          tempT = tempO*tempO;
          tempSST += tempT;
        }
      }
      rAnovaTable_.SumOfSquares(OneWayRanovaTable.TotalRowKey, tempSST);
    }
  }
}
