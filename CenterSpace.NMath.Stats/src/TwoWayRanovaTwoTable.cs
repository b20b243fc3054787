namespace CenterSpace.NMath.Stats {
using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

  /// <summary>
  /// Represents an Analysis of Variance (ANOVA) table for two factors
  /// in a Random One ANOVA
  /// </summary>
  [Serializable]
  public class TwoWayRanovaTwoTable : TwoWayAnovaTable, ICloneable, ISerializable {

    /// <summary>
    /// Standard serialization constructor.
    /// </summary>
    /// <param name="si">
    /// The object that holds the serialized data.
    /// </param>
    /// <param name="ctx">
    /// Context information about the source of the serialized stream.
    /// </param>
    public TwoWayRanovaTwoTable(SerializationInfo si, StreamingContext ctx) : 
      base(si, ctx)
      {}

    /// <summary>
    /// 
    /// Constructs a default TwoWayRanovaTwoTable.
    ///
    /// </summary>
    internal TwoWayRanovaTwoTable() :  base() {}



    /// <summary>
    /// Constructs a TwowayRanovaTable given two factors, pssums of squares,
    /// pssums of cross-products, and LinearRegressionAnova
    /// </summary>
    /// <param name="factorA">
    /// The first factor. 
    /// </param>
    /// <param name="factorB">
    /// The second factor. 
    /// </param>
    /// <param name="factorASumsOfSquares">
    /// The vector of sums of squares for the parameter setting for Factor A.
    /// </param>
    /// <param name="factorBSumsOfSquares">
    /// The vector of sums of squares for the parameter setting for the Factor B.
    /// </param>
    /// <param name="factorInterationSumsOfSquares">
    /// The vector of sums of squares for the parameter setting for Factor 
    /// Interaction.
    /// </param>
    /// <param name="factorAsubjSumsOfSquares">
    /// The vector of sums of squares for the parameter setting for Factor A * 
    /// Subject Interaction.
    /// </param>
    /// <param name="factorBsubjSumsOfSquares">
    /// The vector of sums of squares for the parameter setting for Factor B * 
    /// Subject Interaction.
    /// </param>
    /// <param name="lrAnova">
    /// The LinearRegressionAnova calculations.
    /// </param>
    internal TwoWayRanovaTwoTable(Factor factorA, Factor factorB, 
        DoubleVector factorASumsOfSquares, 
        DoubleVector factorBSumsOfSquares, 
        DoubleVector factorInterationSumsOfSquares, 
        DoubleVector factorAsubjSumsOfSquares, 
        DoubleVector factorBsubjSumsOfSquares, 
        LinearRegressionAnova lrAnova) {
    
      //
      // Get the sums of squares and F-statistics for the main effects
      //

      // factor A row
      // first do subject * factor A interaction
      int A_subjDeg = factorAsubjSumsOfSquares.Length;
      // In this repeated-measures table each main effect is tested against its own
      // factor-by-subject interaction, not against the residual mean square.
      double A_subjss = NMathFunctions.Sum(factorAsubjSumsOfSquares);
      double A_subjms = A_subjss / A_subjDeg;

      // then sums of squares for factor A
      int adf = factorASumsOfSquares.Length;
      double Ass = NMathFunctions.Sum(factorASumsOfSquares);
      double Ams = Ass / adf;

      // calculate the F-statitistic and p-value there will be no t-value
      double Af = Ams / A_subjms;
      // Upper-tail p-value. Numerator df is the factor's entry count, denominator df is the
      // factor-by-subject entry count.
      double pr = new FDistribution(adf, A_subjDeg).CDF(Af);
      // For example, Ass 12 over adf 2 gives Ams 6. With A_subjms 2, Af is 3.
      AddRow(factorA.Name, adf, Ass, Ams, Af, 1.0-pr);

      // Factor B row
      // first do subject * factor B interaction
      int B_subjDeg = factorBsubjSumsOfSquares.Length;
      double B_subjss = NMathFunctions.Sum(factorBsubjSumsOfSquares);
      double B_subjms = B_subjss / B_subjDeg;

      // then sums of squares for factor B
      int bdf = factorBSumsOfSquares.Length;
      double Bss = NMathFunctions.Sum(factorBSumsOfSquares);
      double Bms = Bss / bdf;

      // calculate the F-statitistic and p-value there will be no t-value
      double Bf = Bms / B_subjms;
      pr = new FDistribution(bdf, B_subjDeg).CDF(Bf);
      AddRow(factorB.Name, bdf, Bss, Bms, Bf, 1.0-pr);


      // The interaction row is the only one tested against the regression residual mean square,
      // through the base helper.
      AddAnovaRowForFactor(factorInterationSumsOfSquares, lrAnova, 
                  InteractionRowKey);

      // add rows for error terms
      string rowKey = factorB.Name + subjectInteractionText;
      // The key must be the factor name followed by subjectInteractionText. The SubjectInteraction
      // lookups rebuild it the same way. Error-term rows carry NaN for F and P.
      AddRow(rowKey, B_subjDeg, B_subjss, B_subjms, double.NaN, double.NaN);

      rowKey = factorA.Name + subjectInteractionText;
      AddRow(rowKey, A_subjDeg, A_subjss, A_subjms, double.NaN, 
          double.NaN);


      // Ass is reused here to hold the residual sum of squares for the error row.
      Ass = lrAnova.ResidualSumOfSquares;
      // add error row
      int errorDegreesOfFreedom = lrAnova.ErrorDegreesOfFreedom;
      double meanSq = Ass / errorDegreesOfFreedom;

      AddRow(ErrorRowKey, errorDegreesOfFreedom, Ass, meanSq, double.NaN, 
          double.NaN);

      // add total row
      AddRow(TotalRowKey, 
             lrAnova.ErrorDegreesOfFreedom + lrAnova.ModelDegreesOfFreedom, 
             lrAnova.ResidualSumOfSquares + lrAnova.RegressionSumOfSquares, 
             double.NaN, 
             double.NaN, 
             double.NaN);
    }



    /// <summary>
    /// Returns the Subject Interaction sum of squares for a given factor.
    /// </summary>
    /// <param name="factorName">
    /// Name of the factor to return the subject interaction sum of squares for. 
    /// </param>
    public double SubjectInteractionSumOfSquares(string factorName) {
      // Must build the same key as the constructor, or the row lookup fails.
      string rowName = factorName + subjectInteractionText;
      return SumOfSquares(rowName);
    }


    /// <summary>
    /// 
    /// Returns the Subject Interaction degrees of freedom for a given factor.
    ///
    /// </summary>
    /// <param name="factorName">
    /// The name of the factor to return the subject interaction degrees of 
    /// freedom for. 
    /// </param>
    public double SubjectInteractionDegreesOfFreedom(string factorName) {
      string rowName = factorName + subjectInteractionText;
      return DegreesOfFreedom(rowName);
    }


    /// <summary>
    /// 
    /// Returns the Subject Interaction mean square for a given factor.
    ///
    /// </summary>
    /// <param name="factorName">
    /// The name of the factor to return the subject interaction mean 
    /// square for. 
    /// </param>
    public double SubjectInteractionMeanSquare(string factorName) {
      string rowName = factorName + subjectInteractionText;
      return MeanSquare(rowName);
    }


    /// <summary>
    /// Constant used to build the Subject Interaction rows
    /// </summary>
    private static readonly string subjectInteractionText = ", Subject Interaction";

  }
}
