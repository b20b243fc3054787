using System;
using CenterSpace.NMath.Core;
using System.Collections;

namespace CenterSpace.NMath.Stats
{
  /// <summary>Represents the NMath Stats functions for applying statistical
  /// techniques to collections of data.</summary>  
  public partial class StatsFunctions : NMathFunctions
  {
    #region Covariance

    //============================================================
    /// <summary>Calculates the Covariance of double vectors <paramref
    /// name="data1"/> and <paramref name="data2"/>.</summary>
    ///
    /// <param name="data1">The first vector of data covariance is calculated from.</param>
    /// <param name="data2">The second vector of data covariance is calculated from.</param>        
    /// <param name="type">Denotes whether covariance should be calculated as an unbiased or
    /// biased estimator.</param>
    /// <remarks>Covariance is a measure of the relationship of two different
    /// data vectors. An unbiased estimator divides by (c - 1) and a biased
    /// estimator divides by the (c) where c is the number of observations.
    /// </remarks>
    ///   
    /// <exception cref="MismatchedSizeException">Exception thrown when the
    /// input vectors are not of the same size.</exception>
    /// <exception cref="NMathFormatConvertException">Exception thrown when the
    /// a data column value cannot be converted to double.</exception>
    ///
    /// <returns>Returns the covariance of <paramref name="data1"/> and
    /// <paramref name="data2"/>.</returns>
    public static double Covariance( IDFColumn data1, IDFColumn data2, BiasType type )
    {
      // Pairs are formed by row index, so both columns must have the same length. Unlike
      // NaNCovariance, no truncation to the shorter column happens here.
      if (data1.Count != data2.Count)
      {
        throw new MismatchedSizeException( "Covariance", data1.Count, data2.Count );
      }
      // An empty column would make the means 0/0. It is rejected up front instead.
      if (data1.Count == 0)
      {
        throw new InvalidArgumentException( 
          "Data in Covariance method has zero length." );
      }

      int nrow = data1.Count;
      double sum1 = 0;
      double sum2 = 0;
      double result = 0;

      // The branches differ only in how a row is read. Typed numeric and int columns are indexed
      // directly, and any other column goes through ConvertToDouble. The arithmetic is identical
      // in all nine combinations.
      if( data1 is DFNumericColumn )
      {
    	DFNumericColumn dfcol1 = (DFNumericColumn) data1;  
        // calculate mean of x and mean of y
        if( data2 is DFNumericColumn )
        {
          DFNumericColumn dfcol2 = (DFNumericColumn) data2;  
          // This is a two-pass computation. The means are found first, then the centred
          // cross-products are summed. For x = [1,2,3] and y = [2,4,6] the means are 2 and 4, and
          // the sum is (-1)(-2) + 0 + (1)(2) = 4.
          for (int row = 0; row < nrow; row++)
          {
	    sum1 += dfcol1[row];
	    sum2 += dfcol2[row];
          }      
          double xMean = sum1/nrow;
          double yMean = sum2/nrow;
          for (int row = 0; row < nrow; row++)
          {
	    result += (dfcol1[row] - xMean)*(dfcol2[row] - yMean);  
	  }
        } else if( data2 is DFIntColumn ) 
        {
          DFIntColumn dfcol2 = (DFIntColumn) data2;  
          for (int row = 0; row < nrow; row++)
          {
	    sum1 += dfcol1[row];
	    sum2 += dfcol2[row];
          }      
          double xMean = sum1/nrow;
          double yMean = sum2/nrow;
          for (int row = 0; row < nrow; row++)
          {
	    result += (dfcol1[row] - xMean)*(dfcol2[row] - yMean);  
	  }
        } else 
        {
          // A FormatException from any row conversion is rethrown as NMathFormatConvertException
          // naming this method.
          try
          {
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      sum1 += dfcol1[row];
      	      sum2 += ConvertToDouble(data2[row]);
    	    }      
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2 / nrow;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      result += (dfcol1[row] - xMean)*(ConvertToDouble(data2[row]) - yMean);  
            }
          } catch ( System.FormatException fex )
          {
            throw new NMathFormatConvertException( "Covariance", DOUBLE, fex );
          }
        }
      } else if( data1 is DFIntColumn )
      {
    	DFIntColumn dfcol1 = (DFIntColumn) data1;  
        // calculate mean of x and mean of y
        if( data2 is DFNumericColumn )
        {
          DFNumericColumn dfcol2 = (DFNumericColumn) data2;  
          for (int row = 0; row < nrow; row++)
          {
	    sum1 += dfcol1[row];
	    sum2 += dfcol2[row];
          }      
          double xMean = sum1/nrow;
          double yMean = sum2/nrow;
          for (int row = 0; row < nrow; row++)
          {
	    result += (dfcol1[row] - xMean)*(dfcol2[row] - yMean);  
	  }
        } else if( data2 is DFIntColumn ) 
        {
          DFIntColumn dfcol2 = (DFIntColumn) data2;  
          for (int row = 0; row < nrow; row++)
          {
	    sum1 += dfcol1[row];
	    sum2 += dfcol2[row];
          }      
          double xMean = sum1/nrow;
          double yMean = sum2/nrow;
          for (int row = 0; row < nrow; row++)
          {
	    result += (dfcol1[row] - xMean)*(dfcol2[row] - yMean);  
	  }
        } else 
        {
          try
          {
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      sum1 += dfcol1[row];
      	      sum2 += ConvertToDouble(data2[row]);
    	    }      
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2 / nrow;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      result += (dfcol1[row] - xMean)*(ConvertToDouble(data2[row]) - yMean);  
            }
          } catch ( System.FormatException fex )
          {
            throw new NMathFormatConvertException( "Covariance", DOUBLE, fex );
          }
        }
      } else 
      {
        try
        {
          if( data2 is DFNumericColumn )
          {
            DFNumericColumn dfcol2 = (DFNumericColumn) data2;  
    	    for (int row = 0; row < nrow; row++)
    	    { 
      	      sum1 += ConvertToDouble(data1[row]);
      	      sum2 += dfcol2[row];
    	    }      
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2 / nrow;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      result += (ConvertToDouble(data1[row]) - xMean) * (dfcol2[row] - yMean);  
            }
          } else if( data2 is DFIntColumn )
          {
            DFIntColumn dfcol2 = (DFIntColumn) data2;
    	    for (int row = 0; row < nrow; row++)
    	    {  
      	      sum1 += ConvertToDouble(data1[row]);
      	      sum2 += dfcol2[row];
    	    }      
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2/nrow;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      result += (ConvertToDouble(data1[row]) - xMean) * (dfcol2[row] - yMean);  
            }
          } else 
          {
    	    for (int row = 0; row < nrow; row++)
    	    {   
      	      sum1 += ConvertToDouble(data1[row]);
      	      sum2 += ConvertToDouble(data2[row]);
    	    }      
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2 / nrow;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      result += (ConvertToDouble(data1[row]) - xMean) *
                (ConvertToDouble(data2[row]) - yMean);  
            }
          }  	  	
        } catch ( System.FormatException fex )
        {
      	  throw new NMathFormatConvertException( "Covariance", DOUBLE, fex );
        }
      }
      // The summed cross-products are divided by n for the biased estimator and by n - 1
      // otherwise. For the example sum of 4 with n = 3, that gives 4/3 biased and 2 unbiased. With
      // a single row and the unbiased type the divisor is zero.
      if (type == BiasType.Biased)
      {
        return result/nrow;
      } else
      {
  	return result/(nrow - 1);
      }
    }

    //============================================================
    /// <summary>Calculates the Covariance of double vectors <paramref
    /// name="data1"/> and <paramref name="data2"/>.</summary>
    ///
    /// <param name="data1">The first vector of data covariance is
    /// calculated from.</param> 
    /// <param name="data2">The second vector of data covariance is
    /// calculated from.</param>            
    /// <param name="type">Denotes whether covariance should be calculated as
    /// an unbiased or biased estimator.</param> 
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// all the pairs in a vector contain a <c>NaN</c>.</exception>
    /// <remarks>This method ignores any <c>NaN</c> (not a number) pairs and
    /// calculates the covariance of the pairs that do not contain a <c>NaN</c>.
    /// Covariance is a measure of the relationship of two different data
    /// vectors. An unbiased estimator divides by (c - 1) and a biased
    /// estimator divides by the (c) where c is the number of observations.
    /// </remarks>
    ///
    /// <returns>Returns the covariance of <paramref name="data1"/> and
    /// <paramref name="data2"/>.</returns>  
    public static double NaNCovariance( DoubleVector data1, DoubleVector
                                        data2, BiasType type )
    {
      // Only the shorter length is scanned, so trailing elements of the longer input are ignored
      // and never paired.
      int n = (data1.Length < data2.Length) ? data1.Length : data2.Length;

      ArrayList stats = new ArrayList();
      // The indices of pairs where both values are non-NaN are collected. A pair is dropped if
      // either side is NaN, so both means come from the same rows.
      for (int i = 0; i < n; i++)
      {
        if (!Double.IsNaN(data1[i]) && !Double.IsNaN(data2[i]) )
        {
          stats.Add( (object) i );
        }
      }

      // With no complete pair the mean would be 0/0, so the call throws instead.
      if (stats.Count == 0)
      {
        throw new InvalidArgumentException( 
          "Data in NaNCovariance has zero non-NaN pairs." );
      }

      double sum1 = 0;
      double sum2 = 0;
      for (int i = 0; i < stats.Count; i++)
      {
        sum1 += data1[(int)stats[i]];
        sum2 += data2[(int)stats[i]];
      }      
      double xMean = sum1 / stats.Count;
      double yMean = sum2 / stats.Count;
      double result = 0;
      for (int i = 0; i < stats.Count; i++)
      {
        result += (data1[(int)stats[i]] - xMean)*(data2[(int)stats[i]] - yMean);
      }

      // The divisor is the number of kept pairs, not the input length. One kept pair with the
      // unbiased type divides by zero.
      if (type == BiasType.Biased)
      {
        return result / stats.Count;
      } else
      {
        return result / (stats.Count - 1);
      }
    }

    //============================================================
    /// <summary>Calculates the Covariance of double arrays <paramref
    /// name="data1"/> and <paramref name="data2"/>.</summary>
    ///
    /// <param name="data1">The first array of data the covariance is
    /// calculated from.</param> 
    /// <param name="data2">The second array of data the covariance is
    /// calculated from.</param>            
    /// <param name="type">Denotes whether covariance should be calculated as
    /// an unbiased or biased estimator.</param>
    ///
    /// <exception cref="InvalidArgumentException">Exception thrown when all
    /// the pairs of vectors contain a <c>NaN</c>.</exception>
    /// <remarks>This method ignores any <c>NaN</c> (not a number) pairs and
    /// calculates the covariance of the pairs that do not contain a <c>NaN</c>.
    /// Covariance is a measure of the relationship of two different data
    /// vectors. An unbiased estimator divides by (c - 1) and a biased
    /// estimator divides by the (c) where c is the number of observations.
    /// </remarks>
    ///
    /// <returns>Returns the covariance of <paramref name="data1"/> and
    /// <paramref name="data2"/>.</returns>
    public static double NaNCovariance( double[] data1, double[] data2, BiasType
                                    type )
    {
      // The shorter array sets how many pairs are examined. Extra elements in the longer array are
      // ignored.
      int n = (data1.Length < data2.Length) ? data1.Length : data2.Length;

      ArrayList stats = new ArrayList();
      for (int i = 0; i < n; i++)
      {
        // A pair is kept only when neither value is NaN, so both sums cover exactly the same
        // indices.
        if (!Double.IsNaN(data1[i]) && !Double.IsNaN(data2[i]) )
        {
          stats.Add( (Object) i );
        }
      }

      if (stats.Count == 0)
      {
        throw new InvalidArgumentException( 
          "Data in NaNCovariance has zero non-NaN pairs." );
      }

      double sum1 = 0;
      double sum2 = 0;
      for (int i = 0; i < stats.Count; i++)
      {
        sum1 += data1[(int)stats[i]];
        sum2 += data2[(int)stats[i]];
      }      
      double xMean = sum1 / stats.Count;
      double yMean = sum2 / stats.Count;
      double result = 0;
      for (int i = 0; i < stats.Count; i++)
      {
        result += (data1[(int)stats[i]] - xMean)*(data2[(int)stats[i]] - yMean);
      }

      // The divisor counts the surviving pairs only, so NaN pairs do not shrink or inflate the
      // estimate.
      if (type == BiasType.Biased)
      {
        return result / stats.Count;
      } else
      {
        return result / (stats.Count - 1);
      }
    }

    //============================================================
    /// <summary>Calculates the Covariance of data columns <paramref
    /// name="data1"/> and <paramref name="data2"/>.</summary>
    ///
    /// <param name="data1">The first data column of data the covariance is
    /// calculated from.</param>
    /// <param name="data2">The second data column of data the covariance is
    /// calculated from.</param>
    /// <param name="type">Denotes whether covariance should be calculated as
    /// an unbiased or biased estimator.</param>
    ///
    /// <exception cref="InvalidArgumentException">Exception thrown when all
    /// the pairs of columns contain a <c>NaN</c>.</exception>
    /// <remarks>This method ignores any <c>NaN</c> (not a number) pairs and
    /// calculates the covariance of the pairs that do not contain a <c>NaN</c>.
    /// Covariance is a measure of the relationship of two different data
    /// vectors. An unbiased estimator divides by (c - 1) and a biased
    /// estimator divides by the (c) where c is the number of observations.
    /// </remarks>	 
    ///
    /// <returns>Returns the covariance of <paramref name="data1"/> and
    /// <paramref name="data2"/>.</returns>
    public static double NaNCovariance( IDFColumn data1, IDFColumn data2, BiasType
                               type )
    {
      // The columns may differ in length. Only rows present in both are candidates for a pair.
      int readLen = (data1.Count < data2.Count) ? data1.Count : data2.Count;

      int nrow;
      double sum1 = 0;
      double sum2 = 0;
      double result = 0;

      ArrayList stats = new ArrayList();
      for (int row = 0; row < readLen; row++)
      {
        // Missing status comes from each column's IsMissing. A row is skipped when either column
        // reports it missing.
        if( !data1.IsMissing(row) && !data2.IsMissing(row) )
        {
          stats.Add( (object) row );
        }
      }
    
      nrow = stats.Count;
      if (nrow == 0)
      {
        throw new InvalidArgumentException( 
          "Data in NaNCovariance has has zero pairs without missing values." );
      }

      // Each branch reads values only at the collected row indices, so the loop counter counts
      // kept pairs rather than column rows.
      if( data1 is DFNumericColumn )
      {
    	DFNumericColumn dfcol1 = (DFNumericColumn) data1;  
        // calculate mean of x and mean of y
        if( data2 is DFNumericColumn )
        {
          DFNumericColumn dfcol2 = (DFNumericColumn) data2;  
          for (int row = 0; row < nrow; row++)
          {
	    sum1 += dfcol1[(int)stats[row]];
	    sum2 += dfcol2[(int)stats[row]];
          }      
          double xMean = sum1 / nrow;
          double yMean = sum2 / nrow;
          for (int row = 0; row < nrow; row++)
          {
	    result += (dfcol1[(int)stats[row]] - xMean)*
              (dfcol2[(int)stats[row]] - yMean);  
          }
        } else if( data2 is DFIntColumn ) 
        {
          DFIntColumn dfcol2 = (DFIntColumn) data2;  
          for (int row = 0; row < nrow; row++)
          {
	    sum1 += dfcol1[(int)stats[row]];
	    sum2 += dfcol2[(int)stats[row]];
          }      
          double xMean = sum1 / nrow;
          double yMean = sum2 / nrow;
          for (int row = 0; row < nrow; row++)
          {
	    result += (dfcol1[(int)stats[row]] - xMean)*
            (dfcol2[(int)stats[row]] - yMean);  
          }
        } else 
        {
          // A conversion failure on any kept row is reported as NMathFormatConvertException under
          // the NaNCovariance name.
          try
          {
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      sum1 += dfcol1[(int)stats[row]];
      	      sum2 += ConvertToDouble(data2[(int)stats[row]]);
    	    }      
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2 / nrow;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      result += (dfcol1[(int)stats[row]] - xMean)*
                (ConvertToDouble(data2[(int)stats[row]]) - yMean);  
            }
          } catch ( System.FormatException fex )
          {
            throw new NMathFormatConvertException( "NaNCovariance", DOUBLE, fex );
          }
        }
      } else if( data1 is DFIntColumn )
      {
    	DFIntColumn dfcol1 = (DFIntColumn) data1;  
        // calculate mean of x and mean of y
        if( data2 is DFNumericColumn )
        {
          DFNumericColumn dfcol2 = (DFNumericColumn) data2;  
          for (int row = 0; row < nrow; row++)
          {
	    sum1 += dfcol1[(int)stats[row]];
	    sum2 += dfcol2[(int)stats[row]];
          }      
          double xMean = sum1 / nrow;
          double yMean = sum2 / nrow;
          for (int row = 0; row < nrow; row++)
          {
	    result += (dfcol1[(int)stats[row]] - xMean)*
            (dfcol2[(int)stats[row]] - yMean);  
	  }
        } else if( data2 is DFIntColumn ) 
        {
          DFIntColumn dfcol2 = (DFIntColumn) data2;  
          for (int row = 0; row < nrow; row++)
          {
	    sum1 += dfcol1[(int)stats[row]];
	    sum2 += dfcol2[(int)stats[row]];
          }      
          double xMean = sum1/nrow;
          double yMean = sum2/nrow;
          for (int row = 0; row < nrow; row++)
          {
	    result += (dfcol1[(int)stats[row]] - xMean)*
            (dfcol2[(int)stats[row]] - yMean);  
          }
        } else 
        {
          try
          {
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      sum1 += dfcol1[(int)stats[row]];
      	      sum2 += ConvertToDouble(data2[(int)stats[row]]);
    	    }      
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2 / nrow;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      result += (dfcol1[(int)stats[row]] - xMean)*
                (ConvertToDouble(data2[(int)stats[row]]) - yMean);  
            }
          } catch ( System.FormatException fex )
          {
            throw new NMathFormatConvertException( "NaNCovariance", DOUBLE, fex );
          }
        }
      } else
      {
        try
        {
          if( data2 is DFNumericColumn )
          {
            DFNumericColumn dfcol2 = (DFNumericColumn) data2;  
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      sum1 += ConvertToDouble(data1[(int)stats[row]]);
      	      sum2 += dfcol2[(int)stats[row]];
            }
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2 / nrow;
    	    for (int row = 0; row < nrow; row++)
            {
      	      result += (ConvertToDouble(data1[(int)stats[row]]) - xMean)*
                (dfcol2[(int)stats[row]] - yMean);  
            }
          } else if( data2 is DFIntColumn )
          {
            DFIntColumn dfcol2 = (DFIntColumn) data2;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      sum1 += ConvertToDouble(data1[(int)stats[row]]);
      	      sum2 += dfcol2[(int)stats[row]];
    	    }      
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2 / nrow;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      result += (ConvertToDouble(data1[(int)stats[row]]) - xMean)*
                (dfcol2[(int)stats[row]] - yMean);  
            }
          } else 
          {
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      sum1 += ConvertToDouble(data1[(int)stats[row]]);
      	      sum2 += ConvertToDouble(data2[(int)stats[row]]);
    	    }      
    	    double xMean = sum1 / nrow;
    	    double yMean = sum2 / nrow;
    	    for (int row = 0; row < nrow; row++)
    	    {
      	      result += (ConvertToDouble(data1[(int)stats[row]]) - xMean)*
                (ConvertToDouble(data2[(int)stats[row]]) - yMean);  	    
            }
          }  	  	
        } catch ( System.FormatException fex )
        {
          throw new NMathFormatConvertException( "NaNCovariance", DOUBLE, fex );
        }        
      }
      // Dividing by stats.Count, which equals nrow, makes the estimate depend only on complete
      // pairs.
      if (type == BiasType.Biased)
      {
        return result / stats.Count;
      } else
      {
        return result/(stats.Count - 1);
      }
    }

    //============================================================
    /// <summary>Calculates the matrix of all pairwise covariances of the
    /// columns of matrix <paramref name="data"/>.</summary>
    ///
    /// <param name="data">The matrix of data whose covariance matrix to calculate.</param>
    ///          
    /// <remarks>The estimator bias is taken from StatsSettings.Bias. The
    /// diagonal of the matrix contains the variance of each column of
    /// matrix.</remarks>
    ///
    /// <returns>Returns the pairwise covariance matrix of columns of matrix
    /// <paramref name="data"/>.</returns>
    public static FloatMatrix CovarianceMatrix( FloatMatrix data )
    {
      return CovarianceMatrix( data, StatsSettings.Bias );
    }
    
    //============================================================
    /// <summary>Calculates the matrix of all pairwise covariances of the
    /// columns of matrix data.</summary>
    ///
    /// <param name="data">The matrix of data whose covariance matrix to calculate.</param>
    /// <param name="type">Denotes whether covariance matrix should be
    /// calculated as an unbiased or biased estimator.</param>
    ///
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// matrix contains only one row.</exception>
    /// <remarks>An unbiased estimator
    /// divides by (N - 1) and a biased estimator divides by the (N), where N is
    /// the number of observations for each vector. The diagonal of the
    /// covariance matrix contains the variance of each column of the data matrix.</remarks>
    /// 
    /// <returns>Returns the covariance matrix for the columns of the data matrix.</returns>
    public static FloatMatrix CovarianceMatrix( FloatMatrix data, BiasType type )
    {
      // A single row would give an unbiased divisor of zero, so it is rejected. Other row counts,
      // including zero, pass through to Variance and Covariance.
      if( data.Rows == 1 )
      {
        throw new InvalidArgumentException( "Data has one observation." );
      }
      FloatMatrix result = new FloatMatrix( data.Cols, data.Cols );
      // Only the upper triangle is computed and then mirrored, since covariance is symmetric. The
      // diagonal holds each column's variance under the same bias type.
      for (int col = 0; col < data.Cols; col++)
      {
        result[col, col] = Variance( data.Col(col), type );
        for (int j = col + 1; j < data.Cols; j++)
        {
          result[col, j] = Covariance( data.Col(col), data.Col(j), type );
          // The mirror copy keeps the result exactly symmetric and avoids a second Covariance call
          // for the same pair.
          result[j, col] = result[col, j];
        }
      }
      return result;
    }

    //============================================================
    /// <summary>Calculates the covariance matrix of the columns of matrix
    /// data.</summary>
    /// <param name="data">The matrix of data whose covariance matrix to
    /// calculate.</param>
    /// <remarks>The estimator bias is taken from StatsSettings.Bias.
    /// The diagonal of the matrix contains the variance of each column of the
    /// matrix.</remarks>
    ///
    /// <returns>Returns the covariance matrix of columns of matrix
    /// data.</returns>
    public static DoubleMatrix CovarianceMatrix( DoubleMatrix data )
    {
      return CovarianceMatrix(data, StatsSettings.Bias);
    }

    //============================================================
    /// <summary>Calculates the covariance matrix of the columns of matrix
    /// data.</summary>
    /// <param name="data">The matrix of data whose covariance matrix to calculate.</param>
    /// <param name="type">Denotes whether covariance matrix should be calculated
    /// as an unbiased or biased estimator.</param>
    /// <exception cref="InvalidArgumentException">Exception thrown when matrix
    /// has only one row.</exception>
    /// <remarks>An unbiased estimator divides by (N -
    /// 1) and a biased estimator divides by the (N), where N is the number of
    /// observations for each vector. The diagonal of the covariance matrix
    /// contains the variance of each column of the matrix.</remarks>
    /// 
    /// <returns>Returns the covariance matrix for the columns of the data matrix.</returns>
    public static DoubleMatrix CovarianceMatrix( DoubleMatrix data, BiasType type )
    {
      // One observation is rejected because n - 1 would be zero for the unbiased estimator.
      if( data.Rows == 1 )
      {
        throw new InvalidArgumentException( "Data has one observation." );
      }
      DoubleMatrix result = new DoubleMatrix( data.Cols, data.Cols );
      // Each off-diagonal pair is computed once for j > col and copied to [j, col]. A d-column
      // matrix therefore needs d(d-1)/2 Covariance calls.
      for (int col = 0; col < data.Cols; col++)
      {
        result[col, col] = Variance( data.Col(col), type );
        for (int j = col + 1; j < data.Cols; j++)
        {
          result[col, j] = Covariance( data.Col(col), data.Col(j), type);
          result[j, col] = result[col, j];
        }
      }
      return result;
    }
    #endregion

    #region Decile

    //============================================================
    /// <summary>Calculates the specified decile for a given vector of
    /// numbers.</summary>
    /// <param name="data">The data whose decile to calculate.</param>
    /// <param name="decile">The decile to calculate for <paramref
    /// name="data"/></param>
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// decile is out of bounds.</exception>
    /// <remarks>The parameter, decile, represents which decile value to
    /// calculate. Consider the following data [1 2 3 4 5 6 7 8 9 10]. To
    /// calculate the first decile, the decile parameter would be decile = 1.
    /// Calculating the median of the data would require decile = 5, while
    /// calculate the 9th decile requires decile = 9.
    /// </remarks>
    /// <returns>Returns the decile for the requested decile number.</returns>
    public static double Decile( DoubleVector data, int decile )
    {
      // Only 0 through 10 are accepted. Anything else throws before any data is touched.
      if (decile < 0 || decile > 10)
      {
        throw new InvalidArgumentException(
      	"Decile must be between zero and ten." );
      }
      // Decile 0 and decile 10 skip the sort and return the minimum and maximum. This gives the
      // same value the interpolation would give at positions 0 and Length-1.
      if (decile == 0)
      {
        return MinValue( data );
      } else if (decile == 10)
      {
        return MaxValue( data );
      }
      DoubleVector sortData = Sort(data);
      // The decile is placed as a fraction of the index range 0..Length-1. For 10 values and
      // decile 1, val = 0.1*9 = 0.9, which gives sorted[0] + 0.9*(sorted[1] - sorted[0]). For 11
      // values and decile 5, val = 5.0 and the middle element is returned.
      double val = (decile/10.0)*(sortData.Length - 1);
      int floor = (int) Math.Floor(val);
      int ceil = (int) Math.Ceiling(val);
      if (floor == ceil)
      {
    	return sortData[floor];  
      } 
      else
      {
        return sortData[floor] + 
          ((val - floor)*(sortData[ceil] - sortData[floor]));
      }    
    }

    //============================================================
    /// <summary>Calculates the specified decile for a given array of
    /// numbers.</summary>
    /// <param name="data">The data whose decile to calculate</param>
    /// <param name="decile">The decile to calculate for <paramref
    /// name="data"/></param>
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// decile is out of bounds.</exception>
    /// <remarks>The parameter, decile, represents which decile value to
    /// calculate. Consider the following data [1 2 3 4 5 6 7 8 9 10]. To
    /// calculate the first decile, the decile parameter would be decile = 1.
    /// Calculating the median of the data would require decile = 5, while
    /// calculate the 9th decile requires decile = 9.
    /// </remarks>
    /// <returns>Returns the decile for the requested decile number.</returns>
    public static double Decile( double[] data, int decile )
    {
      if (decile < 0 || decile > 10)
      {
        throw new InvalidArgumentException(
      	"Decile must be between zero and ten." );
      }
      if (decile == 0)
      {
        return MinValue( data );
      } else if (decile == 10)
      {
        return MaxValue( data );
      }
      double[] sortData = Sort(data); 
      double val = (decile/10.0)*(sortData.Length - 1);
      int floor = (int) Math.Floor(val);
      int ceil = (int) Math.Ceiling(val);
      if (floor == ceil)
      {
        return sortData[floor];  
      } 
      else
      {
        return sortData[floor] + 
          ((val - floor)*(sortData[ceil] - sortData[floor]));
      }  
    }

    //============================================================
    /// <summary>Calculates the specified decile for a given array of
    /// numbers.</summary>
    /// <param name="data">The data whose decile to calculate.</param>
    /// <param name="decile">The decile to calculate for <paramref
    /// name="data"/></param>
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// decile is out of bounds.</exception>
    /// <remarks>The parameter, decile, represents which decile value to
    /// calculate. Consider the following data [1 2 3 4 5 6 7 8 9 10]. To
    /// calculate the first decile, the decile parameter would be decile = 1.
    /// Calculating the median of the data would require decile = 5, while
    /// calculate the 9th decile requires decile = 9.
    /// </remarks>
    /// <returns>Returns the decile for the requested decile number.</returns>
    public static double Decile( int[] data, int decile )
    {
      if (decile < 0 || decile > 10)
      {
        throw new InvalidArgumentException(
      	"Decile must be between zero and ten." );
      }
      if (decile == 0)
      {
        return MinValue( data );
      } else if (decile == 10)
      {
        return MaxValue( data );
      }
      int[] sortData = Sort(data); 
      // The arithmetic runs in double, so the interpolated decile of int data can be fractional.
      double val = (decile/10.0)*(sortData.Length - 1);
      int floor = (int) Math.Floor(val);
      int ceil = (int) Math.Ceiling(val);
      if (floor == ceil)
      {
        return sortData[floor];  
      } 
      else
      {
        return sortData[floor] + 
          ((val - floor)*(sortData[ceil] - sortData[floor]));
      } 
    }

    //============================================================
    /// <summary>Calculates the specified decile for a given data column of
    /// numbers.</summary>
    ///
    /// <param name="data">The data column whose decile to calculate.</param>
    /// <param name="decile">The decile to calculate for <paramref
    /// name="data"/></param>
    ///
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// requested decile value is out of bounds.</exception>
    ///
    /// <remarks>The parameter, decile, represents which decile value to
    /// calculate. Consider the following data [1 2 3 4 5 6 7 8 9 10]. To
    /// calculate the first decile, the decile parameter would be decile = 1.
    /// Calculating the median of the data would require decile = 5, while calculate
    /// the 9th decile requires decile = 9.
    /// </remarks>
    /// <returns>Returns the decile for the requested decile number.</returns>
    public static double Decile( IDFColumn data, int decile )
    {
      if (decile < 0 || decile > 10)
      {
        throw new InvalidArgumentException(
      	"Decile must be between zero and ten." );
      }
      if (decile == 0)
      {
        return MinValue( data );
      } else if (decile == 10)
      {
        return MaxValue( data );
      }

      // Numeric and int columns are sorted as columns and indexed directly. Other column types are
      // converted to a double array and passed to the array overload.
      if( data is DFNumericColumn ) 
      {
        DFNumericColumn sortData = (DFNumericColumn)Sort( data );
        double val = (decile/10.0)*(sortData.Count - 1);
        int floor = (int) Math.Floor(val);
        int ceil = (int) Math.Ceiling(val);
        if (floor == ceil)
        {
      	  return sortData[floor];  
        } 
        else
        {
          return sortData[floor] + 
            ((val - floor)*(sortData[ceil] - sortData[floor]));
        }  
      } else if( data is DFIntColumn )
      {
        DFIntColumn sortData = (DFIntColumn)Sort( data );
        double val = (decile/10.0)*(sortData.Count - 1);
        int floor = (int) Math.Floor(val);
        int ceil = (int) Math.Ceiling(val);
        if (floor == ceil)
        {
      	  return sortData[floor];  
        } 
        else
        {
          return sortData[floor] + 
            ((val - floor)*(sortData[ceil] - sortData[floor]));
        }  
      } else 
      {
        // Every row is converted, so a value that will not parse fails the whole call with
        // NMathFormatConvertException.
        double [] tempData = new double[data.Count];
        try
        {
          for (int i = 0; i < tempData.Length; i++)
          {
            tempData[i] = ConvertToDouble( data[i] );
          }
        } catch (System.FormatException fex )
        {
          throw new NMathFormatConvertException( "Decile", DOUBLE, fex );
        }
        return Decile( tempData, decile );
      }
    }
    #endregion

    #region Durbin-Watson

    //============================================================
    /// <summary>Computes the Durbin-Watson statistic for a vector of
    /// data.</summary>
    /// <param name="data">A vector of data to calculate the Durbin-Watson test
    /// statistic for.</param>
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// input vector only has one element.</exception>
    /// <remarks>
    /// <para>The Durbin-Watson test statistic can be used to detect the presence of
    /// serial autocorrelation in the residuals from a first-order linear regression.
    /// Positive serial correlation is serial correlation in which a positive
    /// error for one observation increases the chances of a positive error for another
    /// observation. To test for positive autocorrelation at significance
    /// <img src="images/3D47-06.gif"/>, the Durbin-Watson statistic, DW, is
    /// compared to lower and upper critical values of (<img src="images/3D47-05.gif"/>
    /// For each value of x, if DW lies above the bottom line, H0 (no positive
    /// autocorrelation) is accepted; if DW lies below the upper line, H0 is rejected;
    /// otherwise, the test is inconclusive.</para>
    ///
    /// <para>The durbinWatson function is commonly used to perform a Durbin-Watson test
    /// on the residuals of a least-squares fit.</para>
    /// </remarks>
    /// 
    /// <returns>Returns the Durbin-Watson statistic for the input
    /// data.</returns>
    public static double DurbinWatson( DoubleVector data )
    {
      // Fewer than two values leave no successive difference, so the call is rejected.
      if (data.Length < 2)
      {
        throw new InvalidArgumentException( 
          "Data must have at least two elements." );
      }
      // The numerator sums squared successive differences, and the denominator sums squared
      // deviations from the mean. For [1,3,2] the differences 2 and -1 give 5, the mean is 2, the
      // deviations give 1 + 1 + 0 = 2, and the statistic is 2.5.
      double num = 0;
      // The sum is seeded with the first element because the difference loop starts at index 1.
      // This lets one pass gather both the differences and the total.
      double sum = data[0];
      for (int i = 1; i < data.Length; i++)
      {
        double d = data[i] - data[i - 1];
        num += d*d;
        sum += data[i];
      }
      double yMean = sum / data.Length;
      double denum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        double d = data[i] - yMean;
        denum += d*d;
      }
      // Constant data makes the denominator zero, so the result then comes from 0/0 or x/0 in
      // double arithmetic and no exception is thrown.
      return num/denum;
    }

    //============================================================
    /// <summary>Computes the Durbin-Watson statistic for a vector of
    /// data.</summary>
    /// <param name="data">A vector of data to calculate the Durbin-Watson test
    /// statistic for.</param>
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// input vector only has one element.</exception>
    /// <remarks>
    /// <para>The Durbin-Watson test statistic can be used to detect the presence of
    /// serial autocorrelation in the residuals from a first-order linear regression.
    /// Positive serial correlation is serial correlation in which a positive
    /// error for one observation increases the chances of a positive error for another
    /// observation. To test for positive autocorrelation at significance
    /// <img src="images/3D47-06.gif"/>, the Durbin-Watson statistic, DW, is
    /// compared to lower and upper critical values of (<img src="images/3D47-05.gif"/>
    /// For each value of x, if DW lies above the bottom line, H0 (no positive
    /// autocorrelation) is accepted; if DW lies below the upper line, H0 is rejected;
    /// otherwise, the test is inconclusive.</para>
    ///
    /// <para>The durbinWatson function is commonly used to perform a Durbin-Watson test
    /// on the residuals of a least-squares fit.</para>
    /// </remarks>
    /// 
    /// <returns>Returns the Durbin-Watson statistic for the input
    /// data.</returns>
    public static double DurbinWatson( double[] data )
    {
      if (data.Length < 2)
      {
        throw new InvalidArgumentException( 
          "Data must have at least two elements." );
      }
      double num = 0;
      double sum = data[0];
      for (int i = 1; i < data.Length; i++)
      {
        double d = data[i] - data[i - 1];
        num += d*d;
        sum += data[i];
      }
      double yMean = sum / data.Length;
      double denum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        double d = data[i] - yMean;
        denum += d*d;
      }
      return num/denum;
    }

    //============================================================
    /// <summary>Computes the Durbin-Watson statistic for a vector of
    /// data.</summary>
    /// <param name="data">A vector of data to calculate the Durbin-Watson test
    /// statistic for.</param>
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// input vector only has one element.</exception>
    /// <remarks>
    /// <para>The Durbin-Watson test statistic can be use to detect the presence of
    /// serial autocorrelation in the residuals from a first-order linear regression.
    /// Positive serial correlation is serial correlation in which a positive
    /// error for one observation increases the chances of a positive error for another
    /// observation. To test for positive autocorrelation at significance
    /// <img src="images/3D47-06.gif"/>, the Durbin-Watson statistic, DW, is
    /// compared to lower and upper critical values of (<img src="images/3D47-05.gif"/>
    /// For each value of x, if DW lies above the bottom line, H0 (no positive
    /// autocorrelation) is accepted; if DW lies below the upper line, H0 is
    /// rejected; otherwise, the test is inconclusive.</para>
    ///
    /// <para>The durbinWatson function is commonly used to perform a Durbin-Watson
    /// test on the residuals of a least-squares fit.</para>
    /// </remarks>
    /// 
    /// <returns>Returns the Durbin-Watson statistic for the input
    /// data.</returns>
    public static double DurbinWatson( int[] data )
    {
      if (data.Length < 2)
      {
        throw new InvalidArgumentException( 
          "Data must have at least two elements." ); 
      }
      double num = 0;
      double sum = data[0];
      for (int i = 1; i < data.Length; i++)
      {
        // Subtracting the two ints happens in int before the result is widened to double.
        double diff = data[i] - data[i - 1];
        num += diff*diff;
        sum += data[i];
      }
      double yMean = sum / data.Length;
      double denum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        double diff = data[i] - yMean;
        denum += diff*diff;
      }
      return num/denum;
    }

    //============================================================
    /// <summary>Computes the Durbin-Watson statistic for a data
    /// column.</summary>
    ///
    /// <param name="data">A data column of data to calculate the
    /// Durbin-Watson test statistic for.</param>
    ///
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// input data column only has one element.</exception>
    /// <remarks>
    /// <para>The Durbin-Watson test statistic is used to detect the presence of
    /// serial autocorrelation in the residuals from a first-order linear
    /// regression. Positive serial correlation is serial correlation in which
    /// a positive error for one observation increases the chances of a
    /// positive error for another
    /// observation. To test for positive autocorrelation at significance
    /// <img src="images/3D47-06.gif" />, the Durbin-Watson statistic, DW, is
    /// compared to lower and upper critical values
    /// of (<img src="images/3D47-05.gif" /> For each value of x, if DW lies
    /// above the bottom line, H0 (no positive autocorrelation) is accepted;
    /// if DW lies below the upper line, H0 is rejected; otherwise, the test is
    /// inconclusive.</para>
    ///
    /// <para>The durbinWatson function is commonly used to perform a
    /// Durbin-Watson test on the residuals of a least-squares
    /// fit.</para>
    /// </remarks>
    /// 
    /// <returns>Returns the Durbin-Watson statistic for the input data.</returns>
    public static double DurbinWatson( IDFColumn data )
    {
      if (data.Count < 2)
      {
        throw new InvalidArgumentException( 
          "Data must have at least two elements." ); 
      }
      double num = 0;
      double denum = 0;
      if( data is DFNumericColumn )
      {
        DFNumericColumn dfcol = (DFNumericColumn)data;
        double sum = dfcol[0];
        for (int i = 1; i < dfcol.Count; i++)
        {
          double diff = dfcol[i] - dfcol[i - 1];
          num += diff*diff;
          sum += dfcol[i];
        }
        double yMean = sum / dfcol.Count;
        for (int i = 0; i < dfcol.Count; i++)
        {
          double diff = dfcol[i] - yMean;
          denum += diff*diff;
        }
      } else if( data is DFIntColumn )
      {
        DFIntColumn dfcol = (DFIntColumn)data;
        double sum = dfcol[0];
        for (int i = 1; i < dfcol.Count; i++)
        {
          double diff = dfcol[i] - dfcol[i - 1];
          num += diff*diff;
          sum += dfcol[i];
        }
        double yMean = sum / dfcol.Count;
        for (int i = 0; i < dfcol.Count; i++)
        {
          double diff = dfcol[i] - yMean;
          denum += diff*diff;
        }
      } else 
      {
        // Each row is converted separately, and neighbouring rows are converted again for each
        // difference. A failed parse anywhere is rethrown as NMathFormatConvertException.
        try
        {
          double tmp = ConvertToDouble( data[0] );
          double sum = tmp;
          for (int i = 1; i < data.Count; i++)
          {
            tmp = ConvertToDouble( data[i] );
            double tmp1 = ConvertToDouble( data[i-1] );
            double diff = tmp - tmp1;
            num += diff*diff;
            sum += tmp;
          }
          double yMean = sum / data.Count;
          for (int i = 0; i < data.Count; i++)
          {
            tmp = ConvertToDouble( data[i] );
            double diff = tmp - yMean;
            denum += diff*diff;
          }
        } catch (System.FormatException fex )
        {
          throw new NMathFormatConvertException( "DurbinWatson", DOUBLE, fex );
        }
      }
      return num/denum;
    }

    //============================================================
    /// <summary>Computes the Durbin-Watson statistic for a vector of
    /// data.</summary>
    ///
    /// <param name="data">A vector of data to calculate the Durbin-Watson test
    /// statistic for.</param>
    ///
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// input vector only has less than two non-NaN elements.</exception>
    /// <remarks>
    /// <para>The Durbin-Watson test statistic is used to detect the presence of
    /// serial autocorrelation in the residuals from a first-order linear
    /// regression. Positive serial correlation is serial correlation in which
    /// a positive error for one observation increases the chances of a
    /// positive error for another
    /// observation. To test for positive autocorrelation at significance
    /// <img src="images/3D47-06.gif" />, the Durbin-Watson statistic, DW, is
    /// compared to lower and upper critical values
    /// of (<img src="images/3D47-05.gif" /> For each value of x, if DW lies
    /// above the bottom line, H0 (no positive autocorrelation) is accepted;
    /// if DW lies below the upper line, H0 is rejected; otherwise, the test is
    /// inconclusive.</para>
    ///
    /// <para>The durbinWatson function is commonly used to perform a
    /// Durbin-Watson test on the residuals of a least-squares
    /// fit.</para>
    /// </remarks>
    /// 
    /// <returns>Returns the Durbin-Watson statistic for the input data.</returns>
    public static double NaNDurbinWatson( DoubleVector data )
    {
      // NaN entries are removed before the differences are taken. The remaining values are treated
      // as consecutive, so in [1, NaN, 4] the one difference is 4 - 1.
      ArrayList stats = new ArrayList();
      for (int i = 0; i < data.Length; i++)
      {
        if (!Double.IsNaN(data[i]) )
        {
        	stats.Add( (object)i );
        }
      }

      // Check to ensure there are still at least 2 data points in 
      // the data range.
      if (stats.Count < 2)
      {
        throw new InvalidArgumentException( 
          "Data in NaNDurbinWatson must have at least two non-NaN values." );
      }

      double num = 0;
      // As in the full version, the sum starts from the first kept value because the difference
      // loop begins at the second kept index.
      double sum = data[(int)stats[0]];
      for (int i = 1; i < stats.Count; i++)
      {
        double diff = data[(int)stats[i]] - data[(int)stats[i - 1]];
        num += diff*diff;
        sum += data[(int)stats[i]];
      }
      double yMean = sum / stats.Count;
      double denum = 0;
      for (int i = 0; i < stats.Count; i++)
      {
        double tmp = data[(int)stats[i]];
        double diff = tmp - yMean;
        denum += diff*diff;
      }
      return num/denum;
    }

    //============================================================
    /// <summary>Computes the Durbin-Watson statistic for a vector of
    /// data.</summary>
    /// <param name="data">A vector of data to calculate the Durbin-Watson test
    /// statistic for.</param>
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// input vector only has less than two non-NaN elements.</exception>
    /// <remarks>
    /// <para>The Durbin-Watson test statistic is used to detect the presence of
    /// serial autocorrelation in the residuals from a first-order linear
    /// regression. Positive serial correlation is serial correlation in which
    /// a positive error for one observation increases the chances of a
    /// positive error for another
    /// observation. To test for positive autocorrelation at significance
    /// <img src="images/3D47-06.gif" />, the Durbin-Watson statistic, DW, is
    /// compared to lower and upper critical values
    /// of (<img src="images/3D47-05.gif" /> For each value of x, if DW lies
    /// above the bottom line, H0 (no positive autocorrelation) is accepted;
    /// if DW lies below the upper line, H0 is rejected; otherwise, the test is
    /// inconclusive.</para>
    ///
    /// <para>The durbinWatson function is commonly used to perform a
    /// Durbin-Watson test on the residuals of a least-squares
    /// fit.</para>
    /// </remarks>
    /// 
    /// <returns>Returns the Durbin-Watson statistic for the input
    /// data.</returns>
    public static double NaNDurbinWatson( double[] data )
    {
      ArrayList stats = new ArrayList();
      for (int i = 0; i < data.Length; i++)
      {
        if (!Double.IsNaN(data[i]) )
        {
        	stats.Add( (object)i );
        }
      }

      // Check to ensure there are still at least 2 data points in the data range.
      if (stats.Count < 2)
      {
        throw new InvalidArgumentException( 
          "Data in NaNDurbinWatson must have at least two non-NaN values." );
      }

      double num = 0;
      // Differences are taken between neighbouring kept indices, not neighbouring positions, so a
      // NaN gap closes up.
      double sum = data[(int)stats[0]];
      for (int i = 1; i < stats.Count; i++)
      {
        double diff = data[(int)stats[i]] - data[(int)stats[i - 1]];
        num += diff*diff;
        sum += data[(int)stats[i]];
      }
      double yMean = sum / stats.Count;
      double denum = 0;
      for (int i = 0; i < stats.Count; i++)
      {
        double tmp = data[(int)stats[i]];
        double diff = tmp - yMean;
        denum += diff*diff;
      }
      return num/denum;
    }

    //============================================================
    /// <summary>Computes the Durbin-Watson statistic for a column of
    /// data.</summary>
    ///
    /// <param name="data">A data column data to calculate the Durbin-Watson test
    /// statistic for.</param>
    ///
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// data column only has less than two non-NaN elements.</exception>
    /// <remarks>
    /// <para>The Durbin-Watson test statistic is used to detect the presence of
    /// serial autocorrelation in the residuals from a first-order linear
    /// regression. Positive serial correlation is serial correlation in which
    /// a positive error for one observation increases the chances of a
    /// positive error for another
    /// observation. To test for positive autocorrelation at significance
    /// <img src="images/3D47-06.gif" />, the Durbin-Watson statistic, DW, is
    /// compared to lower and upper critical values
    /// of (<img src="images/3D47-05.gif" /> For each value of x, if DW lies
    /// above the bottom line, H0 (no positive autocorrelation) is accepted;
    /// if DW lies below the upper line, H0 is rejected; otherwise, the test is
    /// inconclusive.</para>
    ///
    /// <para>The durbinWatson function is commonly used to perform a
    /// Durbin-Watson test on the residuals of a least-squares
    /// fit.</para>
    /// </remarks>
    /// 
    /// <returns>Returns the Durbin-Watson statistic for the input
    /// data.</returns>
    public static double NaNDurbinWatson( IDFColumn data )
    {
      double num = 0;
      double denum = 0;
                                                                              
      // Rows reported missing by IsMissing are dropped, and the rest are differenced in row order
      // as if adjacent.
      ArrayList stats = new ArrayList();
      for (int row = 0; row < data.Count; row++)
      {
        if( !data.IsMissing(row) )
        {
      	  stats.Add( (object)row );
        }
      }

      // Check to ensure there are still at least 2 data points in 
      // the data range.
      if (stats.Count < 2)
      {
        throw new InvalidArgumentException( 
          "Data in NaNDurbinWatson must have at least two non-NaN values." );
      }

      if( data is DFNumericColumn )
      {
        DFNumericColumn dfcol = (DFNumericColumn)data;
        double sum = dfcol[(int)stats[0]];
        for (int i = 1; i < stats.Count; i++)
        {
          double diff = dfcol[(int)stats[i]] - dfcol[(int)stats[i - 1]];
          num += diff*diff;
          sum += dfcol[(int)stats[i]];
        }
        double yMean = sum / stats.Count;
        for (int i = 0; i < stats.Count; i++)
        {
          double diff = dfcol[(int)stats[i]] - yMean;
          denum += diff*diff;
        }
      } else if( data is DFIntColumn )
      {
        DFIntColumn dfcol = (DFIntColumn)data;
        double sum = dfcol[(int)stats[0]];
        for (int i = 1; i < stats.Count; i++)
        {
          double diff = dfcol[(int)stats[i]] - dfcol[(int)stats[i - 1]];
          num += diff*diff;
          sum += dfcol[(int)stats[i]];
        }
        double yMean = sum / stats.Count;
        for (int i = 0; i < stats.Count; i++)
        {
          double diff = dfcol[(int)stats[i]] - yMean;
          denum += diff*diff;
        }
      } else 
      {
        // Only kept rows are converted, so a missing row that would not parse never reaches
        // ConvertToDouble.
        try
        {
          double tmp = ConvertToDouble( data[(int)stats[0]] );
          double sum = tmp;
          for (int i = 1; i < stats.Count; i++)
          {
            tmp = ConvertToDouble( data[(int)stats[i]] );
            double tmp1 = ConvertToDouble( data[(int)stats[i-1]] );
            double diff = tmp - tmp1; 
            num += diff*diff;
            sum += tmp;
          }
          double yMean = sum / stats.Count;
          for (int i = 0; i < stats.Count; i++)
          {
            tmp = ConvertToDouble( data[(int)stats[i]] );
            double diff = tmp - yMean;
            denum += diff*diff;
          }
        } catch (System.FormatException fex )
        {
          throw new NMathFormatConvertException( "NaNDurbinWatson", DOUBLE, fex );
        }
      }
      return num/denum;
    }
    #endregion

    #region Fisher Transformation

    //============================================================
    /// <summary>Calculates the hyperbolic arc tangent, or Fisher
    /// Transformation, of a number <paramref name="x"/>.</summary>
    /// 
    /// <param name="x">The number to transform with the Fisher transform
    /// (-1&lt;x&lt;1).</param>
    /// 
    /// <exception cref="InvalidArgumentException">Exception thrown when the
    /// value to calculate the hyperbolic arc tangent for is out of
    /// bounds.</exception>
    /// 
    /// <returns>Returns the hyperbolic arc tangent of <paramref
    /// name="x"/>.</returns>
    public static double Fisher( double x )
    {
      // The bounds are exclusive. At ±1 the log argument becomes zero or the ratio divides by
      // zero.
      if (x <= -1 || x >= 1)
      {
        throw new InvalidArgumentException( 
          "Fisher transformation value (d) must adhere to: -1 < x < 1");
      }
      // The transform is atanh(x) = 0.5*ln((1+x)/(1-x)). For x = 0.5 this is 0.5*ln(3) ≈ 0.5493.
      return 0.5 * Math.Log((1.0+x)/(1.0-x));
    }

    //============================================================
    /// <summary>Calculates the hyperbolic tangent, or inverse Fisher
    /// Transformation, of a number <paramref name="y"/>.</summary>
    /// <param name="y">The number to inverse Fisher transform.</param>
    /// <returns>Returns the hyperbolic tangent of <paramref
    /// name="y"/>.</returns>
    public static double FisherInv( double y )
    {
      // The inverse is tanh(y) = (e^(2y) - 1)/(e^(2y) + 1). For y = 0.5493, e^(2y) ≈ 3 and the
      // result is 2/4 = 0.5. A large positive y overflows Exp to infinity, which makes the ratio
      // infinity/infinity.
      double temp = Math.Exp(2.0 * y);
      return (temp - 1.0) / (temp + 1.0);
    }
    #endregion

    #region Interquartile

    //============================================================
    /// <summary>Calculates the interquartile range for the input
    /// data.</summary>
    /// 
    /// <param name="data">A vector of data to calculate the interquartile
    /// range for.</param>
    /// 
    /// <returns>Returns the interquartile range for the input
    /// data.</returns>
    public static double InterquartileRange( DoubleVector data )
    {
      DoubleVector sorted = Sort(data);
      // Odd lengths use the fixed 0.25 and 0.75 fractions. With n = 5 these land exactly on
      // positions 1 and 3, so no interpolation happens.
      if (data.Length%2 != 0)
      {
        return InterquartileAlreadySorted(sorted, .75) - 
          InterquartileAlreadySorted(sorted, .25);
      } else
      {
        double n = (double)data.Length;
        double x = (n/2.0) - 1.0;
        double d = n - 1.0;
        double r = 0.5;
        // For even n the quantile fraction is y = (n/2 - 1)/(n - 1) * 0.5, not 0.25. For n = 8: x
        // = 3, d = 7, y = 3/14 ≈ 0.2143, so the lower point sits at position 0.2143*7 = 1.5,
        // midway between sorted[1] and sorted[2], and the upper at 5.5. That is the median of each
        // half.
        double y = x/d * r;
        return InterquartileAlreadySorted(sorted, 1.0- y) - 
          InterquartileAlreadySorted(sorted, y);  
      }
    }

    //============================================================
    private static double InterquartileAlreadySorted( DoubleVector sorted, 
      double n )
    {
      // The fraction n is mapped onto positions 0..Length-1. A fractional result interpolates
      // linearly between the two neighbouring sorted values, for example position 1.5 gives
      // sorted[1] + 0.5*(sorted[2] - sorted[1]).
      double val = n * ((double)sorted.Length - 1.0);
      int h = (int) Math.Floor(val);
      int l = (int) Math.Ceiling(val);
      // When the position is a whole number, floor and ceiling coincide and the element is
      // returned directly.
      if (h == l)
      {
    	return sorted[h];  
      } 
      else
      {
        return sorted[h] + ((val - h)*(sorted[l] - sorted[h]));
      }
    }

    //============================================================
    /// <summary>Calculates the interquartile range for the input
    /// data.</summary>
    /// 
    /// <param name="data">A vector of data to calculate the interquartile
    /// range for.</param>
    /// 
    /// <returns>Returns the interquartile range for the input
    /// data.</returns>
    public static double InterquartileRange( double[] data )
    {
      double[] sorted = Sort(data);
      
      if (data.Length%2 != 0)
      {
        return InterquartileAlreadySorted(sorted, .75) - 
          InterquartileAlreadySorted(sorted, .25);
      } else
      {
        double n = (double)data.Length;
        double x = (n/2.0) - 1.0;
        double d = n - 1.0;
        double r = 0.5;
        double y = x/d * r;
        return InterquartileAlreadySorted(sorted, 1.0 - y) - 
          InterquartileAlreadySorted(sorted, y);  
      }
    }

    //============================================================
    private static double InterquartileAlreadySorted( double[] sorted, 
      double n )
    {
      // This follows the same interpolation rule as the DoubleVector overload, so the array
      // results match the vector results for the same data.
      double val = n*((double)sorted.Length - 1.0);
      int h = (int) Math.Floor(val);
      int l = (int) Math.Ceiling(val);
      if (h == l)
      {
      	return sorted[h];  
      } 
      else
      {
        return sorted[h] + ((val - h)*(sorted[l] - sorted[h]));
      }
    }

    //============================================================
    /// <summary>Calculates the interquartile range for the input
    /// data.</summary>
    /// 
    /// <param name="data">A vector of data to calculate the interquartile
    /// range for.</param>
    /// 
    /// <returns>Returns the interquartile range for the input
    /// data.</returns>
    public static double InterquartileRange( int[] data )
    {
      int[] sorted = Sort(data);
      if (data.Length%2 != 0)
      {
        return InterquartileAlreadySorted(sorted, .75) - 
          InterquartileAlreadySorted(sorted, .25);
      } else
      {
        double n = (double)data.Length;
        double x = (n/2.0) - 1.0;
        double d = n - 1.0;
        double r = 0.5;
        double y = x/d * r;
        return InterquartileAlreadySorted(sorted, 1.0 - y) - 
          InterquartileAlreadySorted(sorted, y);  
      }
    }

    //============================================================
    private static double InterquartileAlreadySorted( int[] sorted, double n )
    {
      // The interpolation is done in double, so a fractional quartile of integer data is not
      // truncated.
      double val = n*((double)sorted.Length - 1.0);
      int h = (int) Math.Floor(val);
      int l = (int) Math.Ceiling(val);
      if (h == l)
      {
        return sorted[h];  
      } 
      else
      {
        return sorted[h] + ((val - h)*(sorted[l] - sorted[h]));
      }
    }

    //============================================================
    /// <summary>Calculates the interquartile range for the input
    /// data.</summary>
    /// 
    /// <param name="data">A data column of data to calculate the interquartile
    /// range for.</param>
    /// 
    /// <returns>Returns the interquartile range for the input
    /// data.</returns>
    public static double InterquartileRange( IDFColumn data )
    {
      // Only numeric and int columns are sorted in place. Every other column is converted value by
      // value and handled by the DoubleVector overload.
      if( data is DFNumericColumn || data is DFIntColumn )
      {
        IDFColumn sorted = Sort(data);
        if (data.Count%2 != 0)
        {
          return InterquartileAlreadySorted(sorted, .75) - 
            InterquartileAlreadySorted(sorted, .25);
        } else
        {
          double n = (double)data.Count;
          double x = (n/2.0) - 1.0;
          double d = n - 1.0;
          double r = 0.5;
          double y = x/d * r;
          return InterquartileAlreadySorted(sorted, 1.0 - y) - 
            InterquartileAlreadySorted(sorted, y);  
        }
      } else 
      {
        // A value that cannot be converted surfaces as NMathFormatConvertException, not as
        // FormatException.
        DoubleVector tempData = new DoubleVector( data.Count ); 
        try
        {
          for (int i = 0; i < tempData.Length; i++)
          {
            tempData[i] = ConvertToDouble( data[i] );
          }
        } catch (System.FormatException fex )
        {
          throw new NMathFormatConvertException( "InterquartileRange", DOUBLE, fex );
        }
        return InterquartileRange( tempData );
      }
    }

    //============================================================
    private static double InterquartileAlreadySorted( IDFColumn sorted, 
      double n )
    {
      // The interpolation rule is the same as in the other overloads. Only the element read
      // differs by column type.
      double val = n * ((double)sorted.Count - 1.0);
      int h = (int) Math.Floor(val);
      int l = (int) Math.Ceiling(val);
      double pulledSorted1, pulledSorted2;
      // A sorted column that is not numeric is assumed to hold ints. The caller only sends
      // DFNumericColumn or DFIntColumn, so the unboxing cast to int holds.
      if( sorted is DFNumericColumn )
      {
        if (h == l)
        {
          return (double)sorted[h];  
        } 
        pulledSorted1 = (double)sorted[h];
        pulledSorted2 = (double)sorted[l];
      } else 
      {
        if (h == l)
        {
         return (int)sorted[h];  
        } 
        pulledSorted1 = (int)sorted[h];
        pulledSorted2 = (int)sorted[l];
      }
      return pulledSorted1 + ((val - h)*(pulledSorted2 - pulledSorted1));
    }
    #endregion

    #region Kurtosis

    //============================================================
    /// <summary>Calculates the kurtosis for the input data.</summary>
    /// 
    /// <param name="data">A vector of data to calculate the kurtosis
    /// value.</param>
    /// 
    /// <remarks>The estimator bias is taken from StatsSettings.Bias.</remarks>
    ///
    /// <returns>Returns the kurtosis for the input data.</returns>
    public static double Kurtosis( DoubleVector data )
    {
      // The overloads without a bias argument read StatsSettings.Bias at call time, so changing
      // that setting changes their results.
      return Kurtosis( data, StatsSettings.Bias );
    }
    
    //============================================================
    /// <summary>Calculates the kurtosis for the input data.</summary>
    /// 
    /// <param name="data">An array of data to calculate the kurtosis
    /// value.</param>
    /// 
    /// <remarks>The estimator bias is taken from StatsSettings.Bias.</remarks>
    ///
    /// <returns>Returns the kurtosis for the input data.</returns>
    public static double Kurtosis( double[] data )
    {
      return Kurtosis( data, StatsSettings.Bias );
    }
    
    //============================================================
    /// <summary>Calculates the kurtosis for the input data.</summary>
    /// 
    /// <param name="data">An array of data to calculate the kurtosis
    /// value.</param>
    /// 
    /// <remarks>The estimator bias is taken from StatsSettings.Bias.</remarks>
    ///
    /// <returns>Returns the kurtosis for the input data.</returns>
    public static double Kurtosis( int[] data )
    {
      return Kurtosis( data, StatsSettings.Bias );
    }
    
    //============================================================
    /// <summary>Calculates the kurtosis for the input data.</summary>
    /// 
    /// <param name="data">A data column of data to calculate the kurtosis
    /// value.</param>
    /// 
    /// <remarks>The estimator bias is taken from StatsSettings.Bias.</remarks>
    ///
    /// <returns>Returns the kurtosis for the input data.</returns>
    public static double Kurtosis( IDFColumn data )
    {
      return Kurtosis( data, StatsSettings.Bias );
    }
    
    /// <summary>Calculates the kurtosis for the input data.</summary>
    /// 
    /// <param name="data">A vector of data to calculate the kurtosis
    /// value.</param>
    /// 
    /// <remarks>The estimator bias is taken from StatsSettings.Bias.</remarks>
    ///
    /// <returns>Returns the kurtosis for the input data.</returns>
    public static double NaNKurtosis( DoubleVector data )
    {
      return NaNKurtosis( data, StatsSettings.Bias );
    }
    
    //============================================================
    /// <summary>Calculates the kurtosis for the input data.</summary>
    /// 
    /// <param name="data">An array of data to calculate the kurtosis
    /// value.</param>
    /// 
    /// <remarks>The estimator bias is taken from StatsSettings.Bias.</remarks>
    ///
    /// <returns>Returns the kurtosis for the input data.</returns>
    public static double NaNKurtosis( double[] data )
    {
      return NaNKurtosis( data, StatsSettings.Bias );
    }
    
    //============================================================
    /// <summary>Calculates the kurtosis for the input data.</summary>
    /// 
    /// <param name="data">A data column of data to calculate the kurtosis
    /// value.</param>
    /// 
    /// <remarks>The estimator bias is taken from StatsSettings.Bias.</remarks>
    ///
    /// <returns>Returns the kurtosis for the input data.</returns>
    public static double NaNKurtosis( IDFColumn data )
    {
      return NaNKurtosis( data, StatsSettings.Bias );
    }
    #endregion

  }
}
