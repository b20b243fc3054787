using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Modulus;
using Modulus96.Instrument;
using Xunit;

public class ResultsTests
{
    // A one-step luminescence result: blanks reading 5, standards at 1..16 in duplicate, and
    // unknowns of concentration 3 (undiluted) and 6 (diluted 1:2, so reported as 12). Every reading
    // carries the blank's 5 on top of the curve's signal.
    internal static Protocol MakeResult(string curveFit, Func<double, double> curve)
    {
        ProtocolSerializable step = new ProtocolSerializable();
        step.Label = "Assay";
        step.CurveFit = curveFit;
        step.Units = "ng/ml";
        int n = 0;
        Action<SelectState, string, float, double> add = (state, group, concDil, conc) =>
        {
            WellDetails wd = new WellDetails();
            wd.WellLabel = "" + (char)('A' + n / 12) + (n % 12 + 1);
            wd.IsAssigned = true;
            wd.SelectState = state;
            wd.StandardReplicateGroupId = group;
            wd.ConcDil = concDil;
            wd.RunNumber = 1;
            wd.Result = new ArrayList { (float)(5 + (state == SelectState.BLANK ? 0 : curve(conc))) };
            step.WellList.Add(wd);
            n++;
        };
        add(SelectState.BLANK, "blank", 0, 0);
        add(SelectState.BLANK, "blank", 0, 0);
        foreach (double c in new double[] { 1, 2, 4, 8, 16 })
        {
            add(SelectState.STANDARD, "STD" + c, (float)c, c);
            add(SelectState.STANDARD, "STD" + c, (float)c, c);
        }
        add(SelectState.UNKNOWN, "UNK01", 1, 3);
        add(SelectState.UNKNOWN, "UNK02", 2, 6);
        Protocol protocol = new Protocol();
        protocol.SetProtocolSerializable(step);
        return protocol;
    }

    private static float Analysed(Protocol protocol, int well)
    {
        return Convert.ToSingle(protocol.ProtocolList[0].WellList[well].AnalyzedValue[0]);
    }

    [Fact]
    public void LinearFitGivesItsCoefficientsAndTheUnknownsAndIsSavedWithTheResult()
    {
        Protocol result = MakeResult("Linear", c => 10 + 3 * c);
        Instrument.CalculateCFData(result, 0, 0);

        Assert.Equal(10.0, (double)Instrument.CFAnalysis.SolutionVector[0], 3);
        Assert.Equal(3.0, (double)Instrument.CFAnalysis.SolutionVector[1], 3);
        Assert.Equal(1.0, Instrument.CFAnalysis.R2, 6);
        Assert.Equal(3f, Analysed(result, 12), 3);
        Assert.Equal(12f, Analysed(result, 13), 3);   // 6 times the dilution
        Assert.Equal(-999f, Analysed(result, 0));      // blanks have none
        Assert.Equal(new double[] { 1, 1, 2, 2, 4, 4, 8, 8, 16, 16 }, Instrument.GetXSymbolPoints(result, 0));
        Assert.Equal(13.0, Instrument.GetYSymbolPoints(result, 0)[0], 3);

        // The analysed result written back to its file keeps the fit and the concentrations.
        string file = Path.Combine(Path.GetTempPath(), "results-" + Guid.NewGuid().ToString("N") + ".xml");
        XMLUtility.SerializeData(file, result.ProtocolList);
        Protocol back = new Protocol();
        back.DeserializeData(file);
        File.Delete(file);
        Assert.Equal(12f, Analysed(back, 13), 3);
        Assert.Equal(3.0, Convert.ToDouble(((ArrayList)back.ProtocolList[0].CFCoeff[0])[1]), 3);
        Assert.Equal(1.0, Convert.ToDouble(back.ProtocolList[0].r2Value[0]), 6);
    }

    [Theory]
    [InlineData("Quadratic Fit", new double[] { 2, 0.5, 0.25 })]
    [InlineData("Cubic Fit", new double[] { 1, 2, 0.3, 0.02 })]
    [InlineData("2 Parameters", new double[] { 0.5, 1.2 })]
    [InlineData("4 Parameters", new double[] { 100, 5000, 4, 1.5 })]
    [InlineData("Cubic Spline", new double[0])]
    [InlineData("Point to Point", new double[0])]
    public void EachFitGivesBackItsCurveAndTheUnknowns(string curveFit, double[] coefficients)
    {
        Func<double, double> curve;
        if (curveFit == "2 Parameters")
            curve = c => Math.Pow(10, 0.5 + 1.2 * Math.Log10(c));
        else if (curveFit == "4 Parameters")
            curve = c => 100 + 4900 / (1 + Math.Pow(4 / c, 1.5));
        else if (coefficients.Length > 0)
            curve = c => { double y = 0; for (int i = coefficients.Length - 1; i >= 0; i--) y = y * c + coefficients[i]; return y; };
        else
            curve = c => 10 + 3 * c;   // the interpolating fits reproduce a line exactly

        Protocol result = MakeResult(curveFit, curve);
        Instrument.CalculateCFData(result, 0, 0);

        Assert.Equal(coefficients.Length, Instrument.CFAnalysis.SolutionVector.Count);
        for (int i = 0; i < coefficients.Length; i++)
            Assert.Equal(coefficients[i], (double)Instrument.CFAnalysis.SolutionVector[i], 2);
        Assert.Equal(1.0, Instrument.CFAnalysis.R2, 4);
        Assert.Equal(3f, Analysed(result, 12), 2);
        Assert.Equal(12f, Analysed(result, 13), 2);
    }

    [Fact]
    public void FitsRefuseTooFewStandardsAndDataTheyCannotTake()
    {
        Protocol result = MakeResult("Cubic Fit", c => c);
        // Only two concentrations left: a cubic needs four.
        result.ProtocolList[0].WellList.RemoveRange(6, 6);
        Exception ex = Assert.Throws<InvalidOperationException>(() => Instrument.CalculateCFData(result, 0, 0));
        Assert.Equal("Insufficient number of data points!", ex.Message);

        // Log-log needs positive signals: readings below the blank cannot be fitted.
        result = MakeResult("2 Parameters", c => -c);
        ex = Assert.Throws<InvalidOperationException>(() => Instrument.CalculateCFData(result, 0, 0));
        Assert.Equal("Input data is not correct for curve fitting.", ex.Message);
    }

    [Fact]
    public void DoseResponseFitsEachSampleGroupAndItsEC50()
    {
        Protocol result = MakeResult("Dose-Response", c => 0);
        ProtocolSerializable step = result.ProtocolList[0];
        step.WellList.Clear();
        double[] ec50 = { 2, 20 };
        for (int g = 0; g < 2; g++)
        {
            foreach (double dose in new double[] { 0.1, 0.3, 1, 3, 10, 30, 100, 300 })
            {
                WellDetails wd = new WellDetails();
                wd.WellLabel = "X" + step.WellList.Count;
                wd.IsAssigned = true;
                wd.SelectState = SelectState.UNKNOWN;
                wd.SampleGroupId = "S" + (g + 1);
                wd.ConcDil = (float)dose;
                wd.Result = new ArrayList { (float)(50 + 950 / (1 + Math.Pow(ec50[g] / dose, 1.0))) };
                step.WellList.Add(wd);
            }
        }
        WellDetails blank = new WellDetails();
        blank.WellLabel = "H12";
        blank.IsAssigned = true;
        blank.SelectState = SelectState.BLANK;
        blank.StandardReplicateGroupId = "blank";
        blank.Result = new ArrayList { 0f };
        step.WellList.Add(blank);
        Instrument.CalculateDoseResponseData(result, 0, 0);

        Assert.Equal(2, Instrument.DoseResponseCoeff.Count);
        Assert.Equal(new string[] { "S1", "S2" }, step.DoseResponseGroupID.ToArray());
        Assert.Equal(2.0, Instrument.EC50XValues[0], 2);
        Assert.Equal(20.0, Instrument.EC50XValues[1], 1);
        Assert.Equal(525.0, Instrument.EC50YValues[1], 1);   // half way between bottom and top
        Assert.Equal(1.0, Convert.ToDouble(Instrument.DoseResponseR2[1]), 4);
        Assert.Equal(20f, step.WellList[15].EC50Value, 1);
        Assert.Equal(16, Instrument.GetXSymbolPoints(result, 0).Length);
    }

    [Fact]
    public void TwoValuesPerWellAreRatioedLessTheirBlanks()
    {
        // Two-wavelength absorbance: OD holds the 260 nm read, then the 280 nm read.
        ProtocolSerializable step = new ProtocolSerializable();
        step.Type = OperationType.Absorbance;
        step.WaveLengthCount = new int[] { 2, 1 };
        step.CurveFit = "OD 260/280";
        float[][] od = { new float[] { 0.05f, 0.04f }, new float[] { 0.95f, 0.54f }, new float[] { 0.45f, 0.24f } };
        SelectState[] states = { SelectState.BLANK, SelectState.UNKNOWN, SelectState.UNKNOWN };
        for (int i = 0; i < 3; i++)
        {
            WellDetails wd = new WellDetails();
            wd.WellLabel = "A" + (i + 1);
            wd.IsAssigned = true;
            wd.SelectState = states[i];
            wd.StandardReplicateGroupId = i == 0 ? "blank" : "UNK0" + i;
            wd.OD = new ArrayList(od[i]);
            wd.Result = new ArrayList(od[i]);
            step.WellList.Add(wd);
        }
        Protocol result = new Protocol();
        result.SetProtocolSerializable(step);

        ArrayList blanks = Instrument.getAverageBlankValue(result, 0);
        Assert.Equal(0.05f, (float)blanks[0], 5);
        Assert.Equal(0.04f, (float)blanks[1], 5);

        Instrument.CalculateOD260Data(result, 0, 0);
        Assert.Equal(0.9f / 0.5f, Convert.ToSingle(step.WellList[1].AnalyzedValue[0]), 4);
        Assert.Equal(2f, step.WellList[2].AvgCalcConc, 4);

        // A one-wavelength read has no 260/280 ratio.
        step.WaveLengthCount = new int[] { 1, 1 };
        Assert.Throws<InvalidOperationException>(() => Instrument.CalculateOD260Data(result, 0, 0));
    }
}
