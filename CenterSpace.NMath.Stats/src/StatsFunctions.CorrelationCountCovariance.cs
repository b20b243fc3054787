using System;
using System.Collections;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// NMath static functions for statistical analysis.
  /// </summary>
  public partial class StatsFunctions : NMathFunctions
  {
    //
    // Correlation functions
    //

    /// <summary>
    /// Returns the correlation between two <see cref="IDFColumn"/>s.
    /// </summary>
    /// <param name="data1">The first data column.</param>
    /// <param name="data2">The second data column.</param>
    /// <returns>The correlation of the two data sets.</returns>     
    public static double Correlation(IDFColumn data1, IDFColumn data2)
    {
      // Pairs are matched by position, so both columns must have the same number of rows. This
      // check counts rows, not missing values; missing entries are not skipped here.
      if (data1.Count != data2.Count)
      {
        throw new MismatchedSizeException(
            "Correlation", data1.Count, data2.Count);
      }
      if (data1.Count == 0)
      {
        throw new InvalidArgumentException(
            "Data in correlation method has zero length.");
      }
      // With one row each deviation from the mean is zero, so the standard deviations would be
      // zero. Rejecting it here gives a clearer message than the zero-deviation check below.
      if (data1.Count == 1)
      {
        throw new InvalidArgumentException(
            "Single data point is insufficient for correlation.");
      }

      double correlation;
      int num = data1.Count;
      double sum1 = 0;
      double sum2 = 0;
      double prod12;
      double mean1;
      double mean2;
      double dev1;
      double dev2;
      double sumdev12 = 0;

      // The branches below differ only in how each value is read. Numeric and int columns are
      // indexed directly, and any other column goes through ConvertToDouble. Each branch runs the
      // same three passes: sums and means, the cross-deviation sum, then the squared-deviation
      // sums.
      if (data1 is DFNumericColumn)
      {
        DFNumericColumn c1 = (DFNumericColumn)data1;
        if (data2 is DFNumericColumn)
        {
          DFNumericColumn c2 = (DFNumericColumn)data2;
          for (int i = 0; i < num; i++)
          {
            sum1 += c1[i];
            sum2 += c2[i];
          }
          mean1 = sum1 / num;
          mean2 = sum2 / num;

          // This pass needs both means, so it cannot be merged into the summing loop above.
          // Summing deviations from the mean also avoids the cancellation of the one-pass
          // sum-of-products formula.
          for (int i = 0; i < num; i++)
          {
            sumdev12 += (c1[i] - mean1) * (c2[i] - mean2);
          }

          // sum1 and sum2 are reused to hold the squared-deviation sums. The means were already
          // taken from them, so they must be cleared before the next loop.
          sum1 = 0;
          sum2 = 0;

          for (int i = 0; i < num; i++)
          {
            sum1 += (c1[i] - mean1) * (c1[i] - mean1);
            sum2 += (c2[i] - mean2) * (c2[i] - mean2);
          }
        }
        else if (data2 is DFIntColumn)
        {
          DFIntColumn c2 = (DFIntColumn)data2;
          for (int i = 0; i < num; i++)
          {
            sum1 += c1[i];
            sum2 += c2[i];
          }
          mean1 = sum1 / num;
          mean2 = sum2 / num;

          for (int i = 0; i < num; i++)
          {
            sumdev12 += (c1[i] - mean1) * (c2[i] - mean2);
          }

          sum1 = 0;
          sum2 = 0;

          for (int i = 0; i < num; i++)
          {
            sum1 += (c1[i] - mean1) * (c1[i] - mean1);
            sum2 += (c2[i] - mean2) * (c2[i] - mean2);
          }
        }
        else
        {
          // ConvertToDouble is called again on every pass rather than cached. A value that fails
          // to parse raises FormatException, which is rethrown as NMathFormatConvertException
          // naming this method.
          try
          {
            for (int i = 0; i < num; i++)
            {
              sum1 += c1[i];
              sum2 += ConvertToDouble(data2[i]);
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                  (c1[i] - mean1) * (ConvertToDouble(data2[i]) - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 += (c1[i] - mean1) * (c1[i] - mean1);
              sum2 +=
                (ConvertToDouble(data2[i]) - mean2) *
                (ConvertToDouble(data2[i]) - mean2);
            }
          }
          catch (FormatException ex)
          {
            throw new NMathFormatConvertException("Correlation", DOUBLE, ex);
          }
        }
      }
      else if (data1 is DFIntColumn)
      {
        DFIntColumn c1 = (DFIntColumn)data1;
        if (data2 is DFNumericColumn)
        {
          DFNumericColumn c2 = (DFNumericColumn)data2;
          for (int i = 0; i < num; i++)
          {
            sum1 += c1[i];
            sum2 += c2[i];
          }
          mean1 = sum1 / num;
          mean2 = sum2 / num;

          for (int i = 0; i < num; i++)
          {
            sumdev12 += (c1[i] - mean1) * (c2[i] - mean2);
          }

          sum1 = 0;
          sum2 = 0;

          for (int i = 0; i < num; i++)
          {
            sum1 += (c1[i] - mean1) * (c1[i] - mean1);
            sum2 += (c2[i] - mean2) * (c2[i] - mean2);
          }
        }
        else if (data2 is DFIntColumn)
        {
          DFIntColumn c2 = (DFIntColumn)data2;
          for (int i = 0; i < num; i++)
          {
            sum1 += c1[i];
            sum2 += c2[i];
          }
          mean1 = sum1 / num;
          mean2 = sum2 / num;

          for (int i = 0; i < num; i++)
          {
            sumdev12 += (c1[i] - mean1) * (c2[i] - mean2);
          }

          sum1 = 0;
          sum2 = 0;

          for (int i = 0; i < num; i++)
          {
            sum1 += (c1[i] - mean1) * (c1[i] - mean1);
            sum2 += (c2[i] - mean2) * (c2[i] - mean2);
          }
        }
        else
        {
          try
          {
            for (int i = 0; i < num; i++)
            {
              sum1 += c1[i];
              sum2 += ConvertToDouble(data2[i]);
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                  (c1[i] - mean1) * (ConvertToDouble(data2[i]) - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 += (c1[i] - mean1) * (c1[i] - mean1);
              sum2 +=
                (ConvertToDouble(data2[i]) - mean2) *
                (ConvertToDouble(data2[i]) - mean2);
            }
          }
          catch (FormatException ex)
          {
            throw new NMathFormatConvertException("Correlation", DOUBLE, ex);
          }
        }
      }
      else
      {
        // One try covers all three data2 cases, because data1 is always converted here. A bad
        // value in either column is reported the same way.
        try
        {
          if (data2 is DFNumericColumn)
          {
            DFNumericColumn c2 = (DFNumericColumn)data2;
            for (int i = 0; i < num; i++)
            {
              sum1 += ConvertToDouble(data1[i]);
              sum2 += c2[i];
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                  (ConvertToDouble(data1[i]) - mean1) * (c2[i] - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 +=
                (ConvertToDouble(data1[i]) - mean1) *
                (ConvertToDouble(data1[i]) - mean1);
              sum2 += (c2[i] - mean2) * (c2[i] - mean2);
            }
          }
          else if (data2 is DFIntColumn)
          {
            DFIntColumn c2 = (DFIntColumn)data2;
            for (int i = 0; i < num; i++)
            {
              sum1 += ConvertToDouble(data1[i]);
              sum2 += c2[i];
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                  (ConvertToDouble(data1[i]) - mean1) * (c2[i] - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 +=
                (ConvertToDouble(data1[i]) - mean1) *
                (ConvertToDouble(data1[i]) - mean1);
              sum2 += (c2[i] - mean2) * (c2[i] - mean2);
            }
          }
          else
          {
            for (int i = 0; i < num; i++)
            {
              sum1 += ConvertToDouble(data1[i]);
              sum2 += ConvertToDouble(data2[i]);
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                  (ConvertToDouble(data1[i]) - mean1) *
                  (ConvertToDouble(data2[i]) - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 +=
                (ConvertToDouble(data1[i]) - mean1) *
                (ConvertToDouble(data1[i]) - mean1);
              sum2 +=
                (ConvertToDouble(data2[i]) - mean2) *
                (ConvertToDouble(data2[i]) - mean2);
            }
          }
        }
        catch (FormatException ex)
        {
          throw new NMathFormatConvertException("Correlation", DOUBLE, ex);
        }
      }

      // All three divisors are num (population form). For the correlation this cancels, since r =
      // (S12/n) / sqrt(S11/n * S22/n) = S12 / sqrt(S11 * S22). Example: x = {1,2,3}, y = {2,4,6}
      // gives S12 = 4, S11 = 2, S22 = 8, r = 4 / sqrt(16) = 1.
      prod12 = sumdev12 / num;
      dev1 = Math.Sqrt(sum1 / num);
      dev2 = Math.Sqrt(sum2 / num);

      //  Check for zero standard deviation, avoid divide by zero
      if ((dev1 * dev2) == 0)
      {
        throw new InvalidArgumentException(
            "One of the standard deviations is zero.");
      }

      correlation = prod12 / (dev1 * dev2);

      return correlation;
    }

    /// <summary>
    /// Only the first min(length) positions are compared, so a longer vector's extra values are
    /// ignored instead of raising a size mismatch. A pair is used only if neither value is NaN.
    /// </summary>
    public static double NaNCorrelation(DoubleVector data1, DoubleVector data2)
    {
      int n = (data1.Length < data2.Length)
          ? data1.Length : data2.Length;

      // Holds the positions of usable pairs. These are boxed ints in an ArrayList, so each read
      // needs the (int) cast.
      ArrayList idx = new ArrayList();
      for (int i = 0; i < n; i++)
      {
        if (!Double.IsNaN(data1[i]) && !Double.IsNaN(data2[i]))
        {
          idx.Add(i);
        }

      }
      if (idx.Count == 0)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has zero non-NaN pairs.");
      }
      // A single usable pair leaves both deviations zero, so it is rejected as in Correlation.
      if (idx.Count == 1)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has one non-NaN pair.");
      }
      double sum1 = 0;
      double sum2 = 0;

      for (int i = 0; i < idx.Count; i++)
      {
        sum1 += data1[(int)idx[i]];
        sum2 += data2[(int)idx[i]];
      }
      double mean1 = sum1 / idx.Count;
      double mean2 = sum2 / idx.Count;

      double sumdev12 = 0;
      for (int i = 0; i < idx.Count; i++)
      {
        sumdev12 +=
            (data1[(int)idx[i]] - mean1) * (data2[(int)idx[i]] - mean2);
      }

      // Divides by the count of usable pairs, not by n, so the mean, covariance and deviations all
      // use the same population.
      double prod12 = sumdev12 / idx.Count;

      sum1 = 0;
      sum2 = 0;
      for (int i = 0; i < idx.Count; i++)
      {
        sum1 +=
            (data1[(int)idx[i]] - mean1) * (data1[(int)idx[i]] - mean1);
        sum2 +=
            (data2[(int)idx[i]] - mean2) * (data2[(int)idx[i]] - mean2);
      }

      double dev1 = Math.Sqrt(sum1 / idx.Count);
      double dev2 = Math.Sqrt(sum2 / idx.Count);

      //  Check for zero standard deviation, avoid divide by zero
      if ((dev1 * dev2) == 0)
      {
        throw new InvalidArgumentException(
            "One of the standard deviations is zero.");
      }
      double correlation = prod12 / (dev1 * dev2);

      return correlation;
    }

    public static double NaNCorrelation(double[] data1, double[] data2)
    {
      int n = (data1.Length < data2.Length)
          ? data1.Length : data2.Length;
      ArrayList idx = new ArrayList();
      for (int i = 0; i < n; i++)
      {
        if (!Double.IsNaN(data1[i]) && !Double.IsNaN(data2[i]))
        {
          idx.Add(i);
        }
      }
      if (idx.Count == 0)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has zero non-NaN pairs.");
      }
      if (idx.Count == 1)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has one non-NaN pair.");
      }
      double sum1 = 0;
      double sum2 = 0;

      for (int i = 0; i < idx.Count; i++)
      {
        sum1 += data1[(int)idx[i]];
        sum2 += data2[(int)idx[i]];
      }

      double mean1 = sum1 / idx.Count;
      double mean2 = sum2 / idx.Count;

      double sumdev12 = 0;
      for (int i = 0; i < idx.Count; i++)
      {
        sumdev12 +=
            (data1[(int)idx[i]] - mean1) * (data2[(int)idx[i]] - mean2);
      }

      double prod12 = sumdev12 / idx.Count;

      sum1 = 0;
      sum2 = 0;

      for (int i = 0; i < idx.Count; i++)
      {
        sum1 +=
            (data1[(int)idx[i]] - mean1) * (data1[(int)idx[i]] - mean1);
        sum2 +=
            (data2[(int)idx[i]] - mean2) * (data2[(int)idx[i]] - mean2);
      }

      double dev1 = Math.Sqrt(sum1 / idx.Count);
      double dev2 = Math.Sqrt(sum2 / idx.Count);

      //  Check for zero standard deviation, avoid divide by zero
      if ((dev1 * dev2) == 0)
      {
        throw new InvalidArgumentException(
            "One of the standard deviations is zero.");
      }
      double correlation = prod12 / (dev1 * dev2);

      return correlation;
    }

    /// <summary>
    /// Only data1 is tested for NaN, since an int can never be NaN. Pairs are dropped on data1
    /// alone.
    /// </summary>
    public static double NaNCorrelation(double[] data1, int[] data2)
    {
      int n = (data1.Length < data2.Length)
          ? data1.Length : data2.Length;
      ArrayList idx = new ArrayList();
      for (int i = 0; i < n; i++)
      {
        if (!Double.IsNaN(data1[i]))
        {
          idx.Add(i);
        }
      }
      if (idx.Count == 0)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has zero non-NaN pairs.");
      }
      if (idx.Count == 1)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has one non-NaN pair.");
      }
      double sum1 = 0;
      double sum2 = 0;

      for (int i = 0; i < idx.Count; i++)
      {
        sum1 += data1[(int)idx[i]];
        sum2 += data2[(int)idx[i]];
      }

      double mean1 = sum1 / idx.Count;
      double mean2 = sum2 / idx.Count;

      double sumdev12 = 0.0;
      for (int i = 0; i < idx.Count; i++)
      {
        sumdev12 +=
            (data1[(int)idx[i]] - mean1) * (data2[(int)idx[i]] - mean2);
      }

      double prod12 = sumdev12 / idx.Count;

      sum1 = 0;
      sum2 = 0;

      for (int i = 0; i < idx.Count; i++)
      {
        sum1 +=
            (data1[(int)idx[i]] - mean1) * (data1[(int)idx[i]] - mean1);
        sum2 +=
            (data2[(int)idx[i]] - mean2) * (data2[(int)idx[i]] - mean2);
      }

      double dev1 = Math.Sqrt(sum1 / idx.Count);
      double dev2 = Math.Sqrt(sum2 / idx.Count);

      //  Check for zero standard deviation, avoid divide by zero
      if ((dev1 * dev2) == 0)
      {
        throw new InvalidArgumentException(
            "One of the standard deviations is zero.");
      }
      double correlation = prod12 / (dev1 * dev2);

      return correlation;
    }

    /// <summary>
    /// Mirrors the overload above: only data2, the double array, is tested for NaN.
    /// </summary>
    public static double NaNCorrelation(int[] data1, double[] data2)
    {
      int n = (data1.Length < data2.Length)
          ? data1.Length : data2.Length;
      ArrayList idx = new ArrayList();
      for (int i = 0; i < n; i++)
      {
        if (!Double.IsNaN(data2[i]))
        {
          idx.Add(i);
        }
      }
      if (idx.Count == 0)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has zero non-NaN pairs.");
      }
      if (idx.Count == 1)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has one non-NaN pair.");
      }
      double sum1 = 0;
      double sum2 = 0;

      for (int i = 0; i < idx.Count; i++)
      {
        sum1 += data1[(int)idx[i]];
        sum2 += data2[(int)idx[i]];
      }

      double mean1 = sum1 / idx.Count;
      double mean2 = sum2 / idx.Count;

      double sumdev12 = 0;
      for (int i = 0; i < idx.Count; i++)
      {
        sumdev12 +=
            (data1[(int)idx[i]] - mean1) * (data2[(int)idx[i]] - mean2);
      }

      double prod12 = sumdev12 / idx.Count;

      sum1 = 0;
      sum2 = 0;

      for (int i = 0; i < idx.Count; i++)
      {
        sum1 +=
            (data1[(int)idx[i]] - mean1) * (data1[(int)idx[i]] - mean1);
        sum2 +=
            (data2[(int)idx[i]] - mean2) * (data2[(int)idx[i]] - mean2);
      }

      double dev1 = Math.Sqrt(sum1 / idx.Count);
      double dev2 = Math.Sqrt(sum2 / idx.Count);

      //  Check for zero standard deviation, avoid divide by zero
      if ((dev1 * dev2) == 0)
      {
        throw new InvalidArgumentException(
            "One of the standard deviations is zero.");
      }
      double correlation = prod12 / (dev1 * dev2);

      return correlation;
    }

    /// <summary>
    /// Like Correlation(IDFColumn, IDFColumn), but rows where either column is missing are dropped
    /// first, and lengths are not required to match. Only the first min(Count) rows are used.
    /// </summary>
    public static double NaNCorrelation(IDFColumn data1, IDFColumn data2)
    {
      double correlation;
      double sum1 = 0;
      double sum2 = 0;
      double mean1;
      double mean2;
      double sumdev12 = 0;
      double prod12;
      double dev1;
      double dev2;

      int n = (data1.Count < data2.Count)
          ? data1.Count : data2.Count;

      ArrayList idx = new ArrayList();
      for (int i = 0; i < n; i++)
      {
        if (!data1.IsMissing(i) && !data2.IsMissing(i))
        {
          idx.Add(i);
        }
      }
      // From here on, num counts usable pairs and the loops run over idx rather than row numbers.
      // Reading c1[i] directly would include missing rows.
      int num = idx.Count;

      if (num == 0)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has zero pairs without missing values.");
      }
      if (num == 1)
      {
        throw new InvalidArgumentException(
            "Data in NaNCorrelation has one non-NaN pair.");
      }
      if (data1 is DFNumericColumn)
      {
        DFNumericColumn c1 = (DFNumericColumn)data1;
        if (data2 is DFNumericColumn)
        {
          DFNumericColumn c2 = (DFNumericColumn)data2;
          for (int i = 0; i < num; i++)
          {
            sum1 += c1[(int)idx[i]];
            sum2 += c2[(int)idx[i]];
          }
          mean1 = sum1 / num;
          mean2 = sum2 / num;

          for (int i = 0; i < num; i++)
          {
            sumdev12 +=
              (c1[(int)idx[i]] - mean1) * (c2[(int)idx[i]] - mean2);
          }

          sum1 = 0;
          sum2 = 0;

          for (int i = 0; i < num; i++)
          {
            sum1 +=
              (c1[(int)idx[i]] - mean1) * (c1[(int)idx[i]] - mean1);
            sum2 +=
              (c2[(int)idx[i]] - mean2) * (c2[(int)idx[i]] - mean2);
          }
        }
        else if (data2 is DFIntColumn)
        {
          DFIntColumn c2 = (DFIntColumn)data2;
          for (int i = 0; i < num; i++)
          {
            sum1 += c1[(int)idx[i]];
            sum2 += c2[(int)idx[i]];
          }
          mean1 = sum1 / num;
          mean2 = sum2 / num;

          for (int i = 0; i < num; i++)
          {
            sumdev12 +=
              (c1[(int)idx[i]] - mean1) * (c2[(int)idx[i]] - mean2);
          }

          sum1 = 0;
          sum2 = 0;

          for (int i = 0; i < num; i++)
          {
            sum1 +=
              (c1[(int)idx[i]] - mean1) * (c1[(int)idx[i]] - mean1);
            sum2 +=
              (c2[(int)idx[i]] - mean2) * (c2[(int)idx[i]] - mean2);
          }
        }
        else
        {
          try
          {

            for (int i = 0; i < num; i++)
            {
              sum1 += c1[(int)idx[i]];
              sum2 += ConvertToDouble(data2[(int)idx[i]]);
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                (c1[(int)idx[i]] - mean1) *
                (ConvertToDouble(data2[(int)idx[i]]) - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 +=
                (c1[(int)idx[i]] - mean1) * (c1[(int)idx[i]] - mean1);
              sum2 +=
                (ConvertToDouble(data2[(int)idx[i]]) - mean2) *
                (ConvertToDouble(data2[(int)idx[i]]) - mean2);
            }
          }
          catch (FormatException ex)
          {
            throw new NMathFormatConvertException(
                "NaNCorrelation", DOUBLE, ex);
          }
        }
      }
      else if (data1 is DFIntColumn)
      {
        DFIntColumn c1 = (DFIntColumn)data1;
        if (data2 is DFNumericColumn)
        {
          DFNumericColumn c2 = (DFNumericColumn)data2;
          for (int i = 0; i < num; i++)
          {
            sum1 += c1[(int)idx[i]];
            sum2 += c2[(int)idx[i]];
          }
          mean1 = sum1 / num;
          mean2 = sum2 / num;

          for (int i = 0; i < num; i++)
          {
            sumdev12 +=
              (c1[(int)idx[i]] - mean1) * (c2[(int)idx[i]] - mean2);
          }

          sum1 = 0;
          sum2 = 0;

          for (int i = 0; i < num; i++)
          {
            sum1 +=
              (c1[(int)idx[i]] - mean1) * (c1[(int)idx[i]] - mean1);
            sum2 +=
              (c2[(int)idx[i]] - mean2) * (c2[(int)idx[i]] - mean2);
          }
        }
        else if (data2 is DFIntColumn)
        {
          DFIntColumn c2 = (DFIntColumn)data2;
          for (int i = 0; i < num; i++)
          {
            sum1 += c1[(int)idx[i]];
            sum2 += c2[(int)idx[i]];
          }
          mean1 = sum1 / num;
          mean2 = sum2 / num;

          for (int i = 0; i < num; i++)
          {
            sumdev12 +=
              (c1[(int)idx[i]] - mean1) * (c2[(int)idx[i]] - mean2);
          }

          sum1 = 0;
          sum2 = 0;

          for (int i = 0; i < num; i++)
          {
            sum1 +=
              (c1[(int)idx[i]] - mean1) * (c1[(int)idx[i]] - mean1);
            sum2 +=
              (c2[(int)idx[i]] - mean2) * (c2[(int)idx[i]] - mean2);
          }
        }
        else
        {
          try
          {
            for (int i = 0; i < num; i++)
            {
              sum1 += c1[(int)idx[i]];
              sum2 += ConvertToDouble(data2[(int)idx[i]]);
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                (c1[(int)idx[i]] - mean1) *
                (ConvertToDouble(data2[(int)idx[i]]) - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 +=
                (c1[(int)idx[i]] - mean1) * (c1[(int)idx[i]] - mean1);
              sum2 +=
                (ConvertToDouble(data2[(int)idx[i]]) - mean2) *
                (ConvertToDouble(data2[(int)idx[i]]) - mean2);
            }
          }
          catch (FormatException ex)
          {
            throw new NMathFormatConvertException(
                "NaNCorrelation", DOUBLE, ex);
          }
        }
      }
      else
      {
        try
        {
          if (data2 is DFNumericColumn)
          {
            DFNumericColumn c2 = (DFNumericColumn)data2;
            for (int i = 0; i < num; i++)
            {
              sum1 += ConvertToDouble(data1[(int)idx[i]]);
              sum2 += c2[(int)idx[i]];
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                (ConvertToDouble(data1[(int)idx[i]]) - mean1) *
                (c2[(int)idx[i]] - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 +=
                (ConvertToDouble(data1[(int)idx[i]]) - mean1) *
                (ConvertToDouble(data1[(int)idx[i]]) - mean1);
              sum2 +=
                (c2[(int)idx[i]] - mean2) * (c2[(int)idx[i]] - mean2);
            }
          }
          else if (data2 is DFIntColumn)
          {
            DFIntColumn c2 = (DFIntColumn)data2;
            for (int i = 0; i < num; i++)
            {
              sum1 += ConvertToDouble(data1[(int)idx[i]]);
              sum2 += c2[(int)idx[i]];
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                (ConvertToDouble(data1[(int)idx[i]]) - mean1) *
                (c2[(int)idx[i]] - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 +=
                (ConvertToDouble(data1[(int)idx[i]]) - mean1) *
                (ConvertToDouble(data1[(int)idx[i]]) - mean1);
              sum2 +=
                (c2[(int)idx[i]] - mean2) * (c2[(int)idx[i]] - mean2);
            }
          }
          else
          {
            for (int i = 0; i < num; i++)
            {
              sum1 += ConvertToDouble(data1[(int)idx[i]]);
              sum2 += ConvertToDouble(data2[(int)idx[i]]);
            }
            mean1 = sum1 / num;
            mean2 = sum2 / num;

            for (int i = 0; i < num; i++)
            {
              sumdev12 +=
                (ConvertToDouble(data1[(int)idx[i]]) - mean1) *
                (ConvertToDouble(data2[(int)idx[i]]) - mean2);
            }

            sum1 = 0;
            sum2 = 0;

            for (int i = 0; i < num; i++)
            {
              sum1 +=
                (ConvertToDouble(data1[(int)idx[i]]) - mean1) *
                (ConvertToDouble(data1[(int)idx[i]]) - mean1);
              sum2 +=
                (ConvertToDouble(data2[(int)idx[i]]) - mean2) *
                (ConvertToDouble(data2[(int)idx[i]]) - mean2);
            }
          }
        }
        catch (FormatException ex)
        {
          throw new NMathFormatConvertException(
              "NaNCorrelation", DOUBLE, ex);
        }
      }

      prod12 = sumdev12 / num;
      dev1 = Math.Sqrt(sum1 / num);
      dev2 = Math.Sqrt(sum2 / num);

      //  Check for zero standard deviation, avoid divide by zero
      if ((dev1 * dev2) == 0)
      {
        throw new InvalidArgumentException(
            "One of the standard deviations is zero.");
      }

      correlation = prod12 / (dev1 * dev2);

      return correlation;
    }

    //
    // Count functions
    //


    /// <summary>
    /// Number of data in a data set <see cref="DoubleVector"/>.
    /// <b>This functions includes NaNs in the count.</b>
    /// </summary>
    /// <param name="data">The data set.</param>
    /// <returns>The number of data in the data set.</returns>
    public static int Count(DoubleVector data)
    {
      return data.Length;
    }

    /// <summary>
    /// Number of data in a data set (<see cref="System.Double"/>[]).
    /// <b>This functions includes NaNs in the count.</b>
    /// </summary>
    /// <param name="data">The data set.</param>
    /// <returns>The number of data in the data set.</returns>
    public static int Count(double[] data)
    {
      return data.Length;
    }

    /// <summary>
    /// Number of data in a data set (<see cref="System.Int32"/>[]).
    /// </summary>
    /// <param name="data">The data set.</param>
    /// <returns>The number of data in the data set.</returns>
    public static int Count(int[] data)
    {
      return data.Length;
    }

    /// <summary>
    /// Number of data in a data set <see cref="IDFColumn"/>.
    /// <b>This functions includes missing values in the count.</b>
    /// </summary>
    /// <param name="data">The data set.</param>
    /// <returns>The number of data in the data set.</returns>
    public static int Count(IDFColumn data)
    {
      return data.Count;
    }


    /// <summary>
    /// Number of data in a data set (<see cref="DoubleVector"/>), excluding 
    /// NaNs.
    /// </summary>
    /// <param name="data">The data set.</param>
    /// <returns>
    /// The number of data in the data set, excluding NaNs.
    /// </returns>
    public static int NaNCount(DoubleVector data)
    {
      // Counts entries for which Double.IsNaN is false, so infinities are counted.
      int count = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if (!Double.IsNaN(data[i]))
        {
          count++;
        }
      }
      return count;
    }


    /// <summary>
    /// Number of data in a data set (<see cref="System.Double"/>[]),
    /// excluding NaNs.
    /// </summary>
    /// <param name="data">The data set.</param>
    /// <returns>
    /// The number of data in the data set, excluding NaNs.
    /// </returns>
    public static int NaNCount(double[] data)
    {
      int count = 0;
      for (int i = 0; i < data.Length; i++)
      {
        if (!Double.IsNaN(data[i]))
        {
          count++;
        }
      }
      return count;
    }

    /// <summary>
    /// Number of data in a data set (<see cref="IDFColumn"/>), excluding 
    /// missing values.
    /// </summary>
    /// <param name="data">The data set.</param>
    /// <returns>
    /// The number of data in the data set, excluding missing values.
    /// </returns>
    public static int NaNCount(IDFColumn data)
    {
      int count = 0;
      for (int i = 0; i < data.Count; i++)
      {
        // Missing is decided by the column's IsMissing, not by NaN.
        if (!data.IsMissing(i))
        {
          count++;
        }
      }
      return count;
    }

    /// <summary>
    /// Counts for unique values in a data-set <see cref="DoubleVector"/>.
    /// <b>This functions includes NaNs in the count.</b>
    /// </summary>
    /// <param name="data">The data set.</param>
    /// <returns>
    /// A <see cref="IDictionary"/> collection of key/value pairs.
    /// The key is the data value and the value is the count total 
    /// for how many times it appears in the collection.
    /// </returns>
    public static IDictionary Counts(DoubleVector data)
    {
      // Hashtable keys use Equals on the boxed value. Double.Equals treats NaN as equal to NaN, so
      // all NaNs collapse into a single key.
      IDictionary counts = new Hashtable();
      for (int i = 0; i < data.Length; i++)
      {
        int count = 1;
        // The first sighting stores 1. Later sightings read the boxed int, increment it and store
        // it back, because a boxed value cannot be updated in place.
        if (counts.Contains(data[i]))
        {
          count = (int)counts[data[i]];
          count++;
          counts[data[i]] = count;
        }
        else
        {
          counts.Add(data[i], count);
        }
      }
      return counts;
    }

    /// <summary>
    /// Counts for unique values in a data-set 
    /// (<see cref="System.Double"/>[]).
    /// <b>This functions includes NaNs in the count.</b>
    /// </summary>
    /// <returns>
    /// A <see cref="IDictionary"/> collection of key/value pairs.
    /// The key is the data value and the value is the count total 
    /// for how many times it appears in the collection.
    /// </returns>
    public static IDictionary Counts(double[] data)
    {
      IDictionary counts = new Hashtable();
      for (int i = 0; i < data.Length; i++)
      {
        int count = 1;
        if (counts.Contains(data[i]))
        {
          count = (int)counts[data[i]];
          count++;
          counts[data[i]] = count;
        }
        else
        {
          counts.Add(data[i], count);
        }
      }
      return counts;
    }

    /// <summary>
    /// Counts for unique values in a data-set 
    /// (<see cref="System.Int32"/>[]).
    /// </summary>
    /// <returns>
    /// A <see cref="IDictionary"/> collection of key/value pairs.
    /// The key is the data value and the value is the count total 
    /// for how many times it appears in the collection.
    /// </returns>
    public static IDictionary Counts(int[] data)
    {
      IDictionary counts = new Hashtable();
      for (int i = 0; i < data.Length; i++)
      {
        int count = 1;
        if (counts.Contains(data[i]))
        {
          count = (int)counts[data[i]];
          count++;
          counts[data[i]] = count;
        }
        else
        {
          counts.Add(data[i], count);
        }
      }
      return counts;
    }

    /// <summary>
    /// Counts for unique values in a data-set <see cref="IDFColumn"/>.
    /// <b>This functions includes missing values in the count.</b>
    /// </summary>
    /// <returns>
    /// A <see cref="IDictionary"/> collection of key/value pairs.
    /// The key is the data value and the value is the count total 
    /// for how many times it appears in the collection.
    /// </returns>
    public static IDictionary Counts(IDFColumn data)
    {
      IDictionary counts = new Hashtable();
      for (int i = 0; i < data.Count; i++)
      {
        int count = 1;
        // Keys are the column's boxed values. A null entry would make Contains throw, because
        // Hashtable does not accept null keys.
        if (counts.Contains(data[i]))
        {
          count = (int)counts[data[i]];
          count++;
          counts[data[i]] = count;
        }
        else
        {
          counts.Add(data[i], count);
        }
      }
      return counts;
    }


    //
    // Covariance functions
    //

    #region Covariance()

    /// <summary>
    /// Calculates covariance of two data sets.
    /// </summary>
    /// <param name="data1">The first data set.</param>
    /// <param name="data2">The second data set.</param>
    /// <returns>
    /// The covariance as a <see cref="System.Single"/>.
    /// </returns>
    /// <remarks>
    /// Uses <see cref="StatsSettings.Bias"/> to determine which 
    /// formula to use.
    /// <i>Covariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="CSforMathNet.CovarianceFloat12.gif"/>
    /// </p>
    /// Set StatsSettings.Bias to BiasType.Biased for the first definition
    /// or StatsSettings.Bias to BiasType.Unbiased for the second
    /// definition.
    /// <para>
    /// <strong>
    /// Exceptions: 
    /// </strong>
    /// Throws a <see cref="MismatchedSizeException"/>
    /// if data1 and data2 are not the same length.
    /// Throws an <see cref="InvalidArgumentException"/>
    /// if the <see cref="FloatVector"/>s are empty.
    /// </para>
    /// </remarks>
    public static float Covariance(FloatVector data1, FloatVector data2)
    {
      return Covariance(data1, data2, StatsSettings.Bias);
    }

    /// <summary>
    /// Calculates covariance of two data sets.
    /// </summary>
    /// <param name="data1">The first data set.</param>
    /// <param name="data2">The second data set.</param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// Uses <see cref="StatsSettings.Bias"/> to determine which 
    /// formula to use.
    /// <i>Covariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="CSforMathNet.CovarianceDouble12.gif"/>
    /// </p>
    /// Set StatsSettings.Bias to BiasType.Biased for the first definition
    /// or StatsSettings.Bias to BiasType.Unbiased for the second
    /// definition.
    /// <para>
    /// <strong>
    /// Exceptions: 
    /// </strong>
    /// Throws a <see cref="MismatchedSizeException"/>
    /// if data1 and data2 are not the same length.
    /// Throws an <see cref="InvalidArgumentException"/>
    /// if the <see cref="DoubleVector"/>s are empty.
    /// </para>
    /// </remarks>
    public static double Covariance(DoubleVector data1, DoubleVector data2)
    {
      return Covariance(data1, data2, StatsSettings.Bias);
    }

    /// <summary>
    /// Calculates covariance of two data sets 
    /// (<see cref="System.Double"/>[]).
    /// </summary>
    /// <param name="data1">The first data set </param>
    /// <param name="data2">The second data set</param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// Uses <see cref="StatsSettings.Bias"/> to determine which 
    /// formula to use.
    /// <i>Covariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="CSforMathNet.CovarianceDouble12.gif"/>
    /// </p>
    /// Set StatsSettings.Bias to BiasType.Biased for the first definition
    /// or StatsSettings.Bias to BiasType.Unbiased for the second
    /// definition.
    /// <para>
    /// <strong>
    /// Exceptions: 
    /// </strong>
    /// Throws a <see cref="MismatchedSizeException"/>
    /// if data1 and data2 are not the same length.
    /// Throws an <see cref="InvalidArgumentException"/>
    /// if the <see cref="System.Double"/>[]s are empty.
    /// </para>
    /// </remarks>
    public static double Covariance(double[] data1, double[] data2)
    {
      return Covariance(data1, data2, StatsSettings.Bias);
    }

    /// <summary>
    /// Calculates covariance of two data sets 
    /// (<see cref="System.Int32"/>[]).
    /// </summary>
    /// <param name="data1">The first data set </param>
    /// <param name="data2">The second data set</param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// Uses <see cref="StatsSettings.Bias"/> to determine which 
    /// formula to use.
    /// <i>Covariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="CSforMathNet.CovarianceInt12.gif"/>
    /// </p>
    /// Set StatsSettings.Bias to BiasType.Biased for the first definition
    /// or StatsSettings.Bias to BiasType.Unbiased for the second
    /// definition.
    /// <para>
    /// <strong>
    /// Exceptions: 
    /// </strong>
    /// Throws a <see cref="MismatchedSizeException"/>
    /// if data1 and data2 are not the same length.
    /// Throws an <see cref="InvalidArgumentException"/>
    /// if the <see cref="System.Int32"/>[]s are empty.
    /// </para>
    /// </remarks>
    public static double Covariance(int[] data1, int[] data2)
    {
      return Covariance(data1, data2, StatsSettings.Bias);
    }


    /// <summary>
    /// Calculates covariance of two data sets 
    /// (<see cref="IDFColumn"/>).
    /// </summary>
    /// <param name="data1">The first data set </param>
    /// <param name="data2">The second data set</param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// Uses <see cref="StatsSettings.Bias"/> to determine which 
    /// formula to use.
    /// <i>Covariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <para>
    /// <b>
    /// The following formula works for either the default
    /// NMath DataFrame representation of Missing Values or Java
    /// style NaN missing values.
    /// </b>
    /// </para>
    /// <p align="center">
    /// <img src="NMath.Stats.CovarianceMissing12.gif"/>(biased)
    /// </p>
    /// <b>or</b>
    /// <p align="center">
    /// <img src="NMath.Stats.CovarianceUnbiasedMissing12.gif"/> (unbiased)
    /// </p>
    /// Set <see cref="StatsSettings.Bias"/> to 
    /// <see cref="BiasType.Biased"/> for first definition or 
    /// <see cref="StatsSettings.Bias"/> to 
    /// <see cref="BiasType.Unbiased"/> to second definition.
    /// Pairs of data points which have missing values are 
    /// not included in the calculation of covariance.
    /// <para>
    /// <strong>
    /// Exceptions: 
    /// </strong>
    /// Throws a <see cref="MismatchedSizeException"/>
    /// if data1 and data2 are not the same length.
    /// Throws an <see cref="InvalidArgumentException"/>
    /// if the <see cref="IDFColumn"/>s are empty.
    /// </para>
    /// </remarks>
    public static double Covariance(IDFColumn data1, IDFColumn data2)
    {
      return Covariance(data1, data2, StatsSettings.Bias);
    }

    #endregion

    #region NaNCovariance()

    /// <summary>
    /// Calculates covariance of two data sets.
    /// </summary>
    /// <param name="data1">The first data set.</param>
    /// <param name="data2">The second data set.</param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// Uses <see cref="StatsSettings.Bias"/> to determine which 
    /// formula to use.
    /// <i>NaNCovariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="NMath.Stats.CovarianceNaNDouble12.gif" />
    /// </p>
    /// Pairs of data points which have missing values are 
    /// not included in the calculation of covariance.
    /// </remarks>
    public static double NaNCovariance(DoubleVector data1, DoubleVector data2)
    {
      return NaNCovariance(data1, data2, StatsSettings.Bias);
    }

    /// <summary>
    /// Calculates covariance of two data sets 
    /// (<see cref="System.Double"/>[]).
    /// </summary>
    /// <param name="data1">The first data set.</param>
    /// <param name="data2">The second data set.</param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// Uses <see cref="StatsSettings.Bias"/> to determine which 
    /// formula to use.
    /// <i>NaNCovariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="NMath.Stats.CovarianceNaNDouble12.gif" />
    /// </p>
    /// Pairs of data points which have missing values are 
    /// not included in the calculation of covariance.
    /// </remarks>
    public static double NaNCovariance(double[] data1, double[] data2)
    {
      return NaNCovariance(data1, data2, StatsSettings.Bias);
    }

    /// <summary>
    /// Calculates covariance of two data sets 
    /// (<see cref="IDFColumn"/>).
    /// </summary>
    /// <param name="data1">The first data set.</param>
    /// <param name="data2">The second data set.</param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// Uses <see cref="StatsSettings.Bias"/> to determine which 
    /// formula to use.
    /// <i>NanCovariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// The following two formulas work for either
    /// the NMath <see cref="DataFrame"/> representation
    /// of missing values or Java style <i>NaN</i> missing values.
    /// <p align="center">
    /// <img src="NMath.Stats.CovarianceMissing12.gif" />
    /// </p>
    /// <p align="center">
    /// <img src="NMath.Stats.CovarianceUnbiasedMissing12.gif" />
    /// </p>
    /// 
    /// Pairs of data points which have missing values are 
    /// not included in the calculation of covariance.
    /// </remarks>
    public static double NaNCovariance(IDFColumn data1, IDFColumn data2)
    {
      return NaNCovariance(data1, data2, StatsSettings.Bias);
    }
    #endregion

    /// <summary>
    /// Calculates covariance of two data sets.
    /// </summary>
    /// <param name="data1">The first data set </param>
    /// <param name="data2">The second data set</param>
    /// <param name="type">
    /// A parameter that indicates which estimation formula to use.
    /// </param>
    /// <returns>
    /// The covariance as a <see cref="System.Single"/>.
    /// </returns>
    /// <remarks>
    /// <i>Covariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="CSforMathNet.CovarianceFloat12.gif"/>
    /// </p>
    /// Set type to BiasType.Biased for the first definition
    /// or type to BiasType.Unbiased for the second
    /// definition.
    /// <para>
    /// <strong>
    /// Exceptions: 
    /// </strong>
    /// Throws a <see cref="MismatchedSizeException"/>
    /// if data1 and data2 are not the same length.
    /// Throws an <see cref="InvalidArgumentException"/>
    /// if the FloatVectors are empty.
    /// </para>
    /// </remarks>
    public static float Covariance(FloatVector data1, FloatVector data2,
      BiasType type)
    {
      // Unlike the NaN variants, mismatched lengths throw instead of being truncated. NaN values
      // are not filtered and carry through to the result.
      if (data1.Length != data2.Length)
      {
        throw new MismatchedSizeException("Covariance",
          data1.Length, data2.Length);
      }
      if (data1.Length == 0)
      {
        throw new InvalidArgumentException(
          "Data in covariance method has zero length.");
      }
      // Accumulates in float, so large or long inputs lose more precision than the double
      // overloads.
      float mean1 = 0.0f;
      float mean2 = 0.0f;
      for (int i = 0; i < data1.Length; i++)
      {
        mean1 += data1[i];
        mean2 += data2[i];
      }
      mean1 /= data1.Length;
      mean2 /= data2.Length;

      float covariance = 0.0f;
      for (int i = 0; i < data1.Length; i++)
      {
        covariance += (data1[i] - mean1) * (data2[i] - mean2);
      }

      // Any type other than Biased takes the n-1 divisor. With a single element that divides by
      // zero: 0/0 gives NaN for floating types, and no exception is raised. Example: {1,2,3} and
      // {2,4,6} give a sum of 4, so biased = 4/3 and unbiased = 4/2 = 2.
      if (type == BiasType.Biased)
      {
        return covariance / data1.Length;
      }
      else
      {
        return covariance / (data1.Length - 1);
      }
    }

    /// <summary>
    /// Calculates covariance of two data sets.
    /// </summary>
    /// <param name="data1">The first data set </param>
    /// <param name="data2">The second data set</param>
    /// <param name="type">
    /// A parameter that indicates which estimation formula to use.
    /// </param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// <i>Covariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="CSforMathNet.CovarianceDouble12.gif"/>
    /// </p>
    /// Set type to BiasType.Biased for the first definition
    /// or type to BiasType.Unbiased for the second
    /// definition.
    /// <para>
    /// <strong>
    /// Exceptions: 
    /// </strong>
    /// Throws a <see cref="MismatchedSizeException"/>
    /// if data1 and data2 are not the same length.
    /// Throws an <see cref="InvalidArgumentException"/>
    /// if the DoubleVectors are empty.
    /// </para>
    /// </remarks>
    public static double Covariance(DoubleVector data1, DoubleVector data2,
      BiasType type)
    {
      if (data1.Length != data2.Length)
      {
        throw new MismatchedSizeException("Covariance",
          data1.Length, data2.Length);
      }
      if (data1.Length == 0)
      {
        throw new InvalidArgumentException(
          "Data in covariance method has zero length.");
      }
      double mean1 = 0;
      double mean2 = 0;
      for (int i = 0; i < data1.Length; i++)
      {
        mean1 += data1[i];
        mean2 += data2[i];
      }
      mean1 /= data1.Length;
      mean2 /= data2.Length;

      double covariance = 0;
      for (int i = 0; i < data1.Length; i++)
      {
        covariance += (data1[i] - mean1) * (data2[i] - mean2);
      }

      if (type == BiasType.Biased)
      {
        return covariance / data1.Length;
      }
      else
      {
        return covariance / (data1.Length - 1);
      }
    }

    /// <summary>
    /// Calculates covariance of two data sets (<see cref="System.Double"/>
    /// [] .
    /// </summary>
    /// <param name="data1">The first data set </param>
    /// <param name="data2">The second data set</param>
    /// <param name="type">
    /// A parameter that indicates which estimation formula to use.
    /// </param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// <i>Covariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="CSforMathNet.CovarianceDouble12.gif"/>
    /// </p>
    /// Set type to BiasType.Biased for the first definition
    /// or type to BiasType.Unbiased for the second
    /// definition.
    /// <para>
    /// <strong>
    /// Exceptions: 
    /// </strong>
    /// Throws a <see cref="MismatchedSizeException"/>
    /// if data1 and data2 are not the same length.
    /// Throws an <see cref="InvalidArgumentException"/>
    /// if the arrays are empty.
    /// </para>
    /// </remarks>
    public static double Covariance(double[] data1, double[] data2,
      BiasType type)
    {
      if (data1.Length != data2.Length)
      {
        throw new MismatchedSizeException(
          "Covariance", data1.Length, data2.Length);
      }
      if (data1.Length == 0)
      {
        throw new InvalidArgumentException(
          "Data in covariance method has zero length.");
      }
      double mean1 = 0;
      double mean2 = 0;
      for (int i = 0; i < data1.Length; i++)
      {
        mean1 += data1[i];
        mean2 += data2[i];
      }
      mean1 /= data1.Length;
      mean2 /= data2.Length;

      double covariance = 0;
      for (int i = 0; i < data1.Length; i++)
      {
        covariance += (data1[i] - mean1) * (data2[i] - mean2);
      }

      if (type == BiasType.Biased)
      {
        return covariance / data1.Length;
      }
      else
      {
        return covariance / (data1.Length - 1);
      }
    }

    /// <summary>
    /// Calculates covariance of two data sets (<see cref="System.Int32"/>
    /// [] .
    /// </summary>
    /// <param name="data1">The first data set </param>
    /// <param name="data2">The second data set</param>
    /// <param name="type">
    /// A parameter that indicates which estimation formula to use.
    /// </param>
    /// <returns>
    /// The double covariance as a <see cref="System.Double"/>.
    /// </returns>
    /// <remarks>
    /// <i>Covariance</i> returns a covariance estimation as
    /// described by the following formula:
    /// <p align="center">
    /// <img src="CSforMathNet.CovarianceInt12.gif"/>
    /// </p>
    /// Set type to BiasType.Biased for the first definition
    /// or type to BiasType.Unbiased for the second
    /// definition.
    /// <para>
    /// <strong>
    /// Exceptions: 
    /// </strong>
    /// Throws a <see cref="MismatchedSizeException"/>
    /// if data1 and data2 are not the same length.
    /// Throws an <see cref="InvalidArgumentException"/>
    /// if the arrays are empty.
    /// </para>
    /// </remarks>
    public static double Covariance(int[] data1, int[] data2,
      BiasType type)
    {
      if (data1.Length != data2.Length)
      {
        throw new MismatchedSizeException(
            "Covariance", data1.Length, data2.Length);
      }
      if (data1.Length == 0)
      {
        throw new InvalidArgumentException(
            "Data in covariance method has zero length.");
      }
      // The int values are widened to double when added, so the sum cannot overflow int.
      double mean1 = 0;
      double mean2 = 0;
      for (int i = 0; i < data1.Length; i++)
      {
        mean1 += data1[i];
        mean2 += data2[i];
      }
      mean1 /= data1.Length;
      mean2 /= data2.Length;

      double covariance = 0;
      for (int i = 0; i < data1.Length; i++)
      {
        covariance += (data1[i] - mean1) * (data2[i] - mean2);
      }

      if (type == BiasType.Biased)
      {
        return covariance / data1.Length;
      }
      else
      {
        return covariance / (data1.Length - 1);
      }
    }

  } // class StatsFunctions
} // namespace CenterSpace.NMath.Stats
