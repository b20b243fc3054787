namespace CenterSpace.NMath.Stats {
  using System;
  using System.Collections;
	using CenterSpace.NMath.Core;

	/// <summary>
  /// StatsFunctions contains functions that perform basic statistical computations.
  /// </summary>
	public partial class StatsFunctions : NMathFunctions {

    #region Kurtosis

		/// <summary>
		/// Calculates the kurtosis of a vector of <see cref="Double"/>s.
		/// </summary>
		/// <param name="data">
		/// Vector of <see cref="Double"/>s.
		/// </param>
		/// <param name="type">
		/// Indicates whether to calculate kurtosis using information from the
		/// sample or population.
		/// See <see cref="BiasType"/>.
		/// </param>
		/// <returns>
		/// The kurtosis of the vector of <see cref="Double"/>s.
		/// </returns>
		/// <exception cref="InvalidArgumentException">
		/// The vector has less than four elements.
		/// </exception>
		/// <remarks>
		/// <para>
		/// Kurtosis is a measure of how peaked a distribution is. If it is positive
		/// the distribution is more peaked than the normal distribution, if it is
		/// negative it is less peaked.
		/// </para>
		/// <para>
		/// The population kurtosis is calculated as:
		///	<latex>
		/// K = \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
		/// {\left ( \frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2} - 3
		///	</latex>
		/// </para>
		/// <para>
		/// The sample kurtosis is calculated as:
		///	<latex>
		/// K = \frac{n(n+1)}{(n-1)(n-2)(n-3)}\,
		/// \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
		/// {\left ( \frac{1}{n-1}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2}
		/// - \frac{3(n-1)^2}{(n-2)(n-3)}
		///	</latex>
		/// </para>
		/// </remarks>
		/// <include file='CodeComments/BiasTypes.xml' path='doc/seealso/class[@name="BiasType"]/*'/>
		/// <seealso cref="NaNKurtosis(CenterSpace.NMath.Core.DoubleVector, BiasType)"/>
    public static double Kurtosis( DoubleVector data, BiasType type ) {
      if ( data.Length < 4 ) {
        throw new InvalidArgumentException( "Kurtosis requires at least four elements." );
      }

      double mean = 0.0;
      for (int i = 0; i < data.Length; i++) {
        mean += data[i];
      }
      mean /= data.Length;

      double velocity = 0.0;
      double accel = 0.0;
      for (int i = 0; i < data.Length; i++) {
        double diff = data[i] - mean;
        velocity += diff * diff;
        accel += Math.Pow( diff, 4 );
      }

      double var;
      if ( type == BiasType.Biased ) {
        var = velocity / data.Length;
      }
      else { // Unbiased
        var = velocity / (data.Length - 1);
      }

      double num = accel / (var*var);
      double n = data.Length;
      double kurt;
      if (type == BiasType.Unbiased) {
        // Unbiased
        double a = n * (n+1);
        double b = (n - 1)*(n - 2)*(n - 3);
        double c = 3 * (n-1) * (n-1) / ((n-2)*(n-3));
        kurt = a/b * num - c;
      }
      else {  // Biased
        kurt = num / n - 3;
      }
      return kurt;
    }

    /// <summary>
    /// Calculates the kurtosis of an array of <see cref="Double"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The kurtosis of the array of <see cref="Double"/>s.
    /// </returns>
    /// <param name="type">Indicates whether to calculated the sample or population
    /// kurtosis</param>
    /// <exception cref="InvalidArgumentException">
    /// The array has less than four elements.
    /// </exception>
    /// <remarks>
    /// <para>
    /// Kurtosis is a measure of how peaked a distribution is. If it is positive
    /// the distribution is more peaked than the normal distribution, if it is
    /// negative it is less peaked.
    /// </para>
    /// <para>
    /// The population kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2} - 3
    ///	</latex>
    /// </para>
    /// <para>
    /// The sample kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{n(n+1)}{(n-1)(n-2)(n-3)}\,
    /// \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n-1}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2}
    /// - \frac{3(n-1)^2}{(n-2)(n-3)}
    ///	</latex>
    /// </para>
    /// </remarks>
    /// <include file='CodeComments/BiasTypes.xml' path='doc/seealso/class[@name="BiasType"]/*'/>
    /// <seealso cref="NaNKurtosis(Double[], BiasType)"/>
    public static double Kurtosis( double[] data, BiasType type ) {
      if ( data.Length < 4 ) {
        throw new InvalidArgumentException( "Kurtosis requires at least four elements." );
      }

      double mean = 0.0;
      for (int i = 0; i < data.Length; i++) {
        mean += data[i];
      }
      mean /= data.Length;

      double velocity = 0.0;
      double accel = 0.0;
      for (int i = 0; i < data.Length; i++) {
        double diff = data[i] - mean;
        velocity += diff * diff;
        accel += Math.Pow( diff, 4 );
      }

      double var;
      if ( type == BiasType.Biased ) {
        var = velocity / data.Length;  // Biased
      }
      else {
        var = velocity / (data.Length - 1); // Unbiased
      }

      double num = accel / (var*var);
      double n = data.Length;
      double kurt;
      if (type == BiasType.Unbiased) {
        // Unbiased
        double a = n * (n+1);
        double b = (n - 1)*(n - 2)*(n - 3);
        double c = 3 * (n-1) * (n-1) / ((n-2)*(n-3));
        kurt = a/b * num - c;
      }
      else {
        kurt = num / n - 3;
      }
      return kurt;
    }

    /// <summary>
    /// Calculates the kurtosis of an array of <see cref="Int32"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Int32"/>s.
    /// </param>
    /// <returns>
    /// The kurtosis of the array of <see cref="Int32"/>s.
    /// </returns>
    /// <param name="type">Indicates whether to calculated the sample or 
    /// population kurtosis</param>
    /// <exception cref="InvalidArgumentException">
    /// The array has less than four elements.
    /// </exception>
    /// <remarks>
    /// <para>
    /// Kurtosis is a measure of how peaked a distribution is. If it is positive
    /// the distribution is more peaked than the normal distribution, if it is
    /// negative it is less peaked.
    /// </para>
    /// <para>
    /// The population kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2} - 3
    ///	</latex>
    /// </para>
    /// <para>
    /// The sample kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{n(n+1)}{(n-1)(n-2)(n-3)}\,
    /// \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n-1}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2}
    /// - \frac{3(n-1)^2}{(n-2)(n-3)}
    ///	</latex>
    /// </para>
    /// </remarks>
    /// <include file='CodeComments/BiasTypes.xml' path='doc/seealso/class[@name="BiasType"]/*'/>
    /// <seealso cref="NaNKurtosis(Int32[], BiasType)"/>
    public static double Kurtosis( int[] data, BiasType type ) {
      if ( data.Length < 4 ) {
        throw new InvalidArgumentException( "Kurtosis requires at least four elements." );
      }

      double mean = 0.0;
      for (int i = 0; i < data.Length; i++) {
        mean += data[i];
      }
      mean /= data.Length;

      double velocity = 0.0;
      double accel = 0.0;
      for (int i = 0; i < data.Length; i++) {
        double diff = data[i] - mean;
        velocity += diff * diff;
        accel += Math.Pow( diff, 4 );
      }

      double var;
      if ( type == BiasType.Biased ) {
        var = velocity / data.Length;  // Biased
      }
      else {
        var = velocity / (data.Length - 1); // Unbiased
      }

      double num = accel / (var*var);
      double n = data.Length;
      double kurt;
      if (type == BiasType.Unbiased) {
        // Unbiased
        double a = n * (n+1);
        double b = (n - 1)*(n - 2)*(n - 3);
        double c = 3 * (n-1) * (n-1) / ((n-2)*(n-3));
        kurt = a/b * num - c;
      }
      else {
        kurt = num / n - 3;
      }
      return kurt;
    }

    /// <summary>
    /// Calculates the kurtosis of an <see cref="IDFColumn"/>.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The kurtosis of the <see cref="IDFColumn"/>.
    /// </returns>
    /// <param name="type">Indicates whether to calculated the sample or 
    /// population kurtosis</param>
    /// <exception cref="InvalidArgumentException">
    /// The <see cref="IDFColumn"/> must contain at least four elements.
    /// </exception>
    /// <exception cref="FormatException">
    /// Conversion of data to <see cref="Double"/> failed.
    /// </exception>
    /// <remarks>
    /// <para>
    /// Kurtosis is a measure of how peaked a distribution is. If it is positive
    /// the distribution is more peaked than the normal distribution, if it is
    /// negative it is less peaked.
    /// </para>
    /// <para>
    /// The population kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2} - 3
    ///	</latex>
    /// </para>
    /// <para>
    /// The sample kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{n(n+1)}{(n-1)(n-2)(n-3)}\,
    /// \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n-1}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2}
    /// - \frac{3(n-1)^2}{(n-2)(n-3)}
    ///	</latex>
    /// </para>
    /// </remarks>
    /// <include file='CodeComments/BiasTypes.xml' path='doc/seealso/class[@name="BiasType"]/*'/>
    public static double Kurtosis( IDFColumn data, BiasType type ) {
      if ( data.Count < 4 ) {
        throw new InvalidArgumentException( "Kurtosis requires at least four elements." );
      }

      double velocity = 0.0;
      double accel = 0;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        double mean = 0.0;
        for (int i = 0; i < col.Count; i++) {
          mean += col[i];
        }
        mean /= col.Count;
        for (int i = 0; i < col.Count; i++) {
          double diff = col[i] - mean;
          velocity += diff * diff;
          accel += Math.Pow( diff, 4 );
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        double mean = 0.0;
        for (int i = 0; i < col.Count; i++) {
          mean += col[i];
        }
        mean /= col.Count;
        for (int i = 0; i < col.Count; i++) {
          double diff = col[i] - mean;
          velocity += diff * diff;
          accel += Math.Pow( diff, 4 );
        }
      }
      else {
        double mean = 0.0;
        try {
          for (int i = 0; i < data.Count; i++) {
            mean += ConvertToDouble( data[i] );
          }
          mean /= data.Count;
          for (int i = 0; i < data.Count; i++) {
            double diff = ConvertToDouble( data[i] ) - mean;
            velocity += diff * diff;
            accel += Math.Pow( diff, 4 );
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "Kurtosis", DOUBLE, e );
        }
      }

      double var;
      if ( type == BiasType.Biased ) {
        var = velocity / data.Count;  // Biased
      }
      else {
        var = velocity / (data.Count - 1); // Unbiased
      }

      double num = accel / (var*var);
      double n = data.Count;
      double kurt;
      if (type == BiasType.Unbiased) {
        // Unbiased
        double a = n * (n+1);
        double b = (n - 1)*(n - 2)*(n - 3);
        double c = 3 * (n-1) * (n-1) / ((n-2)*(n-3));
        kurt = a/b * num - c;
      }
      else {
        kurt = num / n - 3;
      }
      return kurt;
    }

    /// <summary>
    /// Calculates the kurtosis of a vector of <see cref="Double"/>s, ignoring
    /// <see cref="Double.NaN"/>s.
    /// </summary>
    /// <param name="data">
    /// Vector of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The kurtosis of the vector of <see cref="Double"/>s.
    /// </returns>
    /// <param name="type">Indicates whether to calculated the sample or population
    /// kurtosis</param>
    /// <exception cref="InvalidArgumentException">
    /// The vector has less than four non-<see cref="Double.NaN"/> elements.
    /// </exception>
    /// <remarks>
    /// <para>
    /// Kurtosis is a measure of how peaked a distribution is. If it is positive
    /// the distribution is more peaked than the normal distribution, if it is
    /// negative it is less peaked.
    /// </para>
    /// <para>
    /// The population kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2} - 3
    ///	</latex>
    /// </para>
    /// <para>
    /// The sample kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{n(n+1)}{(n-1)(n-2)(n-3)}\,
    /// \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n-1}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2}
    /// - \frac{3(n-1)^2}{(n-2)(n-3)}
    ///	</latex>
    /// </para>
    /// </remarks>
    /// <include file='CodeComments/BiasTypes.xml' path='doc/seealso/class[@name="BiasType"]/*'/>
    /// <seealso cref="Kurtosis(CenterSpace.NMath.Core.DoubleVector, BiasType)"/>
    public static double NaNKurtosis( DoubleVector data, BiasType type ) {

      // Make a list of the non-NaN items.
      ArrayList l = new ArrayList();
      for ( int i = 0; i < data.Length; i++ ) {
        if ( !Double.IsNaN( data[i] ) ) l.Add( i );
      }
      if ( l.Count < 4 ) {
        throw new InvalidArgumentException( "NaNKurtosis requires at least four non-NaN elements." );
      }

      double mean = 0.0;
      for (int i = 0; i < l.Count; i++) {
        mean += data[(int)l[i]];
      }
      mean /= l.Count;

      double velocity = 0.0;
      double accel = 0.0;
      for (int i = 0; i < l.Count; i++) {
        double diff = data[(int)l[i]] - mean;
        velocity += diff * diff;
        accel += Math.Pow( diff, 4 );
      }

      double var;
      if ( type == BiasType.Biased ) {
        var = velocity / l.Count;  // Biased
      }
      else {
        var = velocity / (l.Count - 1); // Unbiased
      }

      double num = accel / (var*var);
      double n = l.Count;
      double kurt;
      if (type == BiasType.Unbiased) {
        // Unbiased
        double a = n * (n+1);
        double b = (n - 1)*(n - 2)*(n - 3);
        double c = 3 * (n-1) * (n-1) / ((n-2)*(n-3));
        kurt = a/b * num - c;
      }
      else {
        kurt = num / n - 3;
      }
      return kurt;
    }

    /// <summary>
    /// Calculates the kurtosis of an array of <see cref="Double"/>s, ignoring
    /// <see cref="Double.NaN"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The kurtosis of the array of <see cref="Double"/>s.
    /// </returns>
    /// <param name="type">Indicates whether to calculated the sample or population
    /// kurtosis</param>
    /// <exception cref="InvalidArgumentException">
    /// The array has less than four non-<see cref="Double.NaN"/> elements.
    /// </exception>
    /// <remarks>
    /// <para>
    /// Kurtosis is a measure of how peaked a distribution is. If it is positive
    /// the distribution is more peaked than the normal distribution, if it is
    /// negative it is less peaked.
    /// </para>
    /// <para>
    /// The population kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2} - 3
    ///	</latex>
    /// </para>
    /// <para>
    /// The sample kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{n(n+1)}{(n-1)(n-2)(n-3)}\,
    /// \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n-1}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2}
    /// - \frac{3(n-1)^2}{(n-2)(n-3)}
    ///	</latex>
    /// </para>
    /// </remarks>
    /// <include file='CodeComments/BiasTypes.xml' path='doc/seealso/class[@name="BiasType"]/*'/>
    /// <seealso cref="Kurtosis(Double[], BiasType)"/>
    public static double NaNKurtosis( double[] data, BiasType type ) {

      // Make a list of the non-NaN items.
      ArrayList l = new ArrayList();
      for ( int i = 0; i < data.Length; i++ ) {
        if ( !Double.IsNaN( data[i] ) ) l.Add( i );
      }
      if ( l.Count < 4 ) {
        throw new InvalidArgumentException( "NaNKurtosis requires at least four non-NaN elements." );
      }

      double mean = 0.0;
      for (int i = 0; i < l.Count; i++) {
        mean += data[(int)l[i]];
      }
      mean /= l.Count;

      double velocity = 0.0;
      double accel = 0.0;
      for (int i = 0; i < l.Count; i++) {
        double diff = data[(int)l[i]] - mean;
        velocity += diff * diff;
        accel += Math.Pow( diff, 4 );
      }

      double var;
      if ( type == BiasType.Biased ) {
        var = velocity / l.Count;  // Biased
      }
      else {
        var = velocity / (l.Count - 1); // Unbiased
      }

      double num = accel / (var*var);
      double n = l.Count;
      double kurt;
      if (type == BiasType.Unbiased) {
        // Unbiased
        double a = n * (n+1);
        double b = (n - 1)*(n - 2)*(n - 3);
        double c = 3 * (n-1) * (n-1) / ((n-2)*(n-3));
        kurt = a/b * num - c;
      }
      else {
        kurt = num / n - 3;
      }
      return kurt;
    }

    /// <summary>
    /// Calculates the kurtosis of an <see cref="IDFColumn"/>, ignoring missing
    /// values.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The kurtosis of the <see cref="IDFColumn"/>.
    /// </returns>
    /// <param name="type">Indicates whether to calculated the sample or population
    /// kurtosis</param>
    /// <exception cref="InvalidArgumentException">
    /// The <see cref="IDFColumn"/> must contain at least four non-missing
    /// elements.
    /// </exception>
    /// <exception cref="FormatException">
    /// Conversion of data to <see cref="Double"/> failed.
    /// </exception>
    /// <remarks>
    /// <para>
    /// Kurtosis is a measure of how peaked a distribution is. If it is positive
    /// the distribution is more peaked than the normal distribution, if it is
    /// negative it is less peaked.
    /// </para>
    /// <para>
    /// The population kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2} - 3
    ///	</latex>
    /// </para>
    /// <para>
    /// The sample kurtosis is calculated as:
    ///	<latex>
    /// K = \frac{n(n+1)}{(n-1)(n-2)(n-3)}\,
    /// \frac{\frac{1}{n}\sum_{i=0}^n{(x_i - \overline{x})}^4}
    /// {\left ( \frac{1}{n-1}\sum_{i=0}^n{(x_i - \overline{x})}^2 \right )^2}
    /// - \frac{3(n-1)^2}{(n-2)(n-3)}
    ///	</latex>
    /// </para>
    /// </remarks>
    /// <include file='CodeComments/BiasTypes.xml' path='doc/seealso/class[@name="BiasType"]/*'/>
    public static double NaNKurtosis( IDFColumn data, BiasType type ) {
      double velocity = 0.0;
      double accel = 0.0;

      // Make a list of the non-missing items.
      ArrayList l = new ArrayList();
      for ( int i = 0; i < data.Count; i++ ) {
        if ( !data.IsMissing( i ) ) l.Add( i );
      }
      if ( l.Count < 4 ) {
        throw new InvalidArgumentException( "NaNKurtosis requires at least four non-NaN elements." );
      }

      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;

        double mean = 0.0;
        for (int i = 0; i < l.Count; i++) {
          mean += col[(int)l[i]];
        }
        mean /= l.Count;

        for (int i = 0; i < l.Count; i++) {
          double diff = col[(int)l[i]] - mean;
          velocity += diff * diff;
          accel += Math.Pow( diff, 4 );
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        double mean = 0.0;
        for (int i = 0; i < l.Count; i++) {
          mean += col[(int)l[i]];
        }
        mean /= l.Count;

        for (int i = 0; i < l.Count; i++) {
          double diff = col[(int)l[i]] - mean;
          velocity += diff * diff;
          accel += Math.Pow( diff, 4 );
        }
      }
      else {
        try {
          double mean = 0.0;
          for (int i = 0; i < l.Count; i++) {
            mean += ConvertToDouble( data[(int)l[i]] );
          }
          mean /= l.Count;
           for (int i = 0; i < l.Count; i++) {
            double diff = ConvertToDouble( data[(int)l[i]] ) - mean;
            velocity += diff * diff;
            accel += Math.Pow( diff, 4 );
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException("NaNKurtosis", DOUBLE, e );
        }
      }

      double var;
      if ( type == BiasType.Biased ) {
        var = velocity / l.Count;  // Biased
      }
      else {
        var = velocity / (l.Count - 1); // Unbiased
      }

      double num = accel / (var*var);
      double n = l.Count;
      double kurt;
      if (type == BiasType.Unbiased) {
        // Unbiased
        double a = n * (n+1);
        double b = (n - 1)*(n - 2)*(n - 3);
        double c = 3 * (n-1) * (n-1) / ((n-2)*(n-3));
        kurt = a/b * num - c;
      }
      else {
        kurt = num / n - 3;
      }
      return kurt;
    }
    #endregion

    #region MaxAbsIndex

    /// <overloads>
    /// <summary>
    /// Returns the index of the element with the largest absolute value in an
    /// object containing <see cref="Double"/>s.
    /// </summary>
    /// <returns>
    /// The index of the element with the largest absolute value.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Returns the index of the element with the largest absolute value in an
    /// array of <see cref="Double"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The index of the element with the largest absolute value in the array.
    /// </returns>
    /// <seealso cref="MaxAbsValue(double[])"/>
    /// <seealso cref="Abs(double[])"/>
    public static int MaxAbsIndex( double[] data ) {
      double m = Double.MinValue;
      int mi = -1;
      double a;
      for (int i = 0; i < data.Length; i++) {
        a = Math.Abs( data[i] );
        if ( a > m ) {
          mi = i;
          m = a;
        }
      }
      return mi;
    }

    /// <summary>
    /// Returns the index of the element with the largest absolute value in an
    /// array of <see cref="Int32"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Int32"/>s.
    /// </param>
    /// <returns>
    /// The index of the element with the largest absolute value in the array.
    /// </returns>
    /// <seealso cref="MaxAbsValue(int[])"/>
    /// <seealso cref="Abs(int[])"/>
    public static int MaxAbsIndex( int[] data ) {
      int m = Int32.MinValue;
      int mi = -1;
      int a;
      for (int i = 0; i < data.Length; i++) {
        a = Math.Abs( data[i] );
        if ( a > m ) {
          mi = i;
          m = a;
        }
      }
      return mi;
    }

    /// <summary>
    /// Returns the index of the element with the largest absolute value in an
    /// <see cref="IDFColumn"/>.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The index of the element with the largest absolute value in the
    /// <see cref="IDFColumn"/>.
    /// </returns>
    /// <seealso cref="MaxAbsValue(IDFColumn)"/>
    /// <seealso cref="Abs(IDFColumn)"/>
    public static int MaxAbsIndex( IDFColumn data ) {
      int mi = -1;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        double m = Double.MinValue;
        double a;
        for (int i = 0; i < col.Count; i++) {
          a = Math.Abs( col[i] );
          if ( a > m ) {
            mi = i;
            m = a;
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        int m = Int32.MinValue;
        int a;
        for (int i = 0; i < col.Count; i++) {
          a = Math.Abs( col[i] );
          if ( a > m ) {
            mi = i;
            m = a;
          }
        }
      }
      else {
        double m = Double.MinValue;
        double a;
        try {
          for (int i = 0; i < data.Count; i++) {
            a = Math.Abs( ConvertToDouble( data[i] ) );
            if ( a > m ) {
              mi = i;
              m = a;
            }
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "MaxAbsIndex", DOUBLE, e );
        }
      }
      return mi;
    }

    /// <overloads>
    /// <summary>
    /// Returns the index of the element with the largest absolute value in an
    /// object containing <see cref="Double"/>s, ignoring <see cref="Double.NaN"/>s.
    /// </summary>
    /// <returns>
    /// The index of the element with the largest absolute value.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Returns the index of an element in a
    /// <see cref="CenterSpace.NMath.Core.DoubleVector"/> which has the largest
    /// absolute value among non-<see cref="Double.NaN"/> elements.
    /// </summary>
    /// <param name="data">
    /// <see cref="CenterSpace.NMath.Core.DoubleVector"/>.
    /// </param>
    /// <returns>
    /// The index of the element of the <see cref="CenterSpace.NMath.Core.DoubleVector"/>
    /// which has the largest absolute value among non-<see cref="Double.NaN"/>
    /// elements.
    /// </returns>
    /// <seealso cref="NaNMaxAbsValue(CenterSpace.NMath.Core.DoubleVector)"/>
    /// <seealso cref="Abs(DoubleVector)"/>
    public static int NaNMaxAbsIndex( DoubleVector data ) {
      double m = Double.MinValue;
      int mi = -1;
      double a;
      for (int i = 0; i < data.Length; i++) {
        if ( !Double.IsNaN( data[i] ) ) {
          a = Math.Abs( data[i] );
          if ( a > m ) {
            mi = i;
            m = a;
          }
        }
      }
      return mi;
    }

    /// <summary>
    /// Returns the index of an element in an array of <see cref="Double"/>s
    /// which has the largest absolute value among non-<see cref="Double.NaN"/>
    /// elements.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The index of an element in the array which has the largest absolute value
    /// among non-<see cref="Double.NaN"/> elements.
    /// </returns>
    /// <seealso cref="NaNMaxAbsValue(Double[])"/>
    /// <seealso cref="Abs(double[])"/>
    public static int NaNMaxAbsIndex( double[] data ) {
      double m = Double.MinValue;
      int mi = -1;
      double a;
      for (int i = 0; i < data.Length; i++) {
        if ( !Double.IsNaN( data[i] ) ) {
          a = Math.Abs( data[i] );
          if ( a > m ) {
            mi = i;
            m = a;
          }
        }
      }
      return mi;
    }

    /// <summary>
    /// Returns the index of an element of an <see cref="IDFColumn"/> which
    /// has the largest absolute value among non-missing elements.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The index of the element of the <see cref="IDFColumn"/> which has the
    /// largest absolute value among non-missing elements.
    /// </returns>
    /// <seealso cref="NaNMaxAbsValue(IDFColumn)"/>
    /// <seealso cref="Abs(IDFColumn)"/>
    public static int NaNMaxAbsIndex( IDFColumn data ) {
      int mi = -1;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        double m = Double.MinValue;
        double a;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            a = Math.Abs( col[i] );
            if ( a > m ) {
              mi = i;
              m = a;
            }
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        int m = Int32.MinValue;
        int a;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            a = Math.Abs( col[i] );
            if ( a > m ) {
              mi = i;
              m = a;
            }
          }
        }
      }
      else {
        double m = Double.MinValue;
        double a;
        try {
          for (int i = 0; i < data.Count; i++) {
            if ( !data.IsMissing( i ) ) {
              a = Math.Abs( ConvertToDouble( data[i] ) );
              if ( a > m ) {
                mi = i;
                m = a;
              }
            }
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "NaNMaxAbsIndex", DOUBLE, e );
        }
      }
      return mi;
    }
    #endregion

    #region MaxAbsValue

    /// <overloads>
    /// <summary>
    /// Returns the element with the largest absolute value in an object
    /// containing <see cref="Double"/>s.
    /// </summary>
    /// <returns>
    /// The element in the object with the largest absolute value.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Returns the element with the largest absolute value in an array of
    /// <see cref="Double"/>s.
    /// </summary>
    /// <param name="data">Array of <see cref="Double"/>s.</param>
    /// <returns>
    /// The element in the array with the largest absolute value.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="MaxAbsIndex(Double[])"/>
    /// <seealso cref="Abs(double[])"/>
    public static double MaxAbsValue( double[] data ) {
      if ( data.Length < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      double max = Math.Abs( data[0] );
      double a;
      for (int i = 1; i < data.Length; i++) {
        a = Math.Abs( data[i] );
        if ( a > max ) {
          max = a;
        }
      }
      return max;
    }

    /// <summary>
    /// Returns the element with the largest absolute value in an array of
    /// <see cref="Int32"/>s.
    /// </summary>
    /// <param name="data">Array of <see cref="Int32"/>s.</param>
    /// <returns>
    /// The element in the array with the largest absolute value.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="MaxAbsIndex(int[])"/>
    /// <seealso cref="Abs(int[])"/>
    public static double MaxAbsValue( int[] data ) {
      if ( data.Length < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      int max = Math.Abs( data[0] );
      int a;
      for (int i = 1; i < data.Length; i++) {
        a = Math.Abs( data[i] );
        if ( a > max ) {
          max = a;
        }
      }
      return max;
    }

    /// <summary>
    /// Returns the element with the largest absolute value in an
    /// <see cref="IDFColumn"/>.
    /// </summary>
    /// <param name="data"><see cref="IDFColumn"/>.</param>
    /// <returns>
    /// The element in the <see cref="IDFColumn"/> with the largest absolute
    /// value.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="MaxAbsIndex(IDFColumn)"/>
    /// <seealso cref="Abs(IDFColumn)"/>
    public static double MaxAbsValue( IDFColumn data ) {
      if ( data.Count < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      double max;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        max = Math.Abs( col[0] );
        double a;
        for (int i = 1; i < col.Count; i++) {
          a = Math.Abs( col[i] );
          if ( a > max ) {
            max = a;
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        int max1 = Math.Abs( col[0] );
        int a;
        for (int i = 1; i < col.Count; i++) {
          a = Math.Abs( col[i] );
          if ( a > max1 ) {
            max1 = a;
          }
        }
        max = (double)max1;
      }
      else {
        try {
          max = Math.Abs( ConvertToDouble( data[0] ) );
          double a;
          for (int i = 1; i < data.Count; i++) {
            a = Math.Abs( ConvertToDouble( data[i] ) );
            if ( a > max ) {
              max = a;
            }
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "MaxAbsValue", DOUBLE, e );
        }
      }
      return max;
    }

    /// <overloads>
    /// <summary>
    /// Returns the element with the largest absolute value in an object
    /// containing <see cref="Double"/>s, ignoring <see cref="Double.NaN"/>s.
    /// </summary>
    /// <returns>
    /// The element in the object with the largest absolute value.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Returns the element with the largest absolute value in a
    /// <see cref="CenterSpace.NMath.Core.DoubleVector"/>, ignoring
    /// <see cref="Double.NaN"/>s.
    /// </summary>
    /// <param name="data">
    /// <see cref="CenterSpace.NMath.Core.DoubleVector"/>.
    /// </param>
    /// <returns>
    /// The element in the <see cref="CenterSpace.NMath.Core.DoubleVector"/>
    /// with the largest absolute value, ignoring <see cref="Double.NaN"/>s
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="NaNMaxAbsIndex(CenterSpace.NMath.Core.DoubleVector)"/>
    /// <seealso cref="Abs(DoubleVector)"/>
    public static double NaNMaxAbsValue( DoubleVector data ) {
      if ( data.Length < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      double max = Math.Abs( data[0] );
      double a;
      for (int i = 1; i < data.Length; i++) {
        a = Math.Abs( data[i] );
        if ( !Double.IsNaN( a ) ) {
          if ( Double.IsNaN( max ) || a > max ) {
            max = a;
          }
        }
      }
      return max;
    }

    /// <summary>
    /// Returns the element with the largest absolute value in an array of
    /// <see cref="Double"/>s, ignoring <see cref="Double.NaN"/>s.
    /// </summary>
    /// <param name="data">Array of <see cref="Double"/>s.</param>
    /// <returns>
    /// The element in the array with the largest absolute value.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="NaNMaxAbsIndex(Double[])"/>
    /// <seealso cref="Abs(double[])"/>
    public static double NaNMaxAbsValue( double[] data ) {
      if ( data.Length < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      double max = Math.Abs( data[0] );
      double a;
      for (int i = 1; i < data.Length; i++) {
        a = Math.Abs( data[i] );
        if ( !Double.IsNaN( a ) ) {
          if ( Double.IsNaN( max ) || a > max ) {
            max = a;
          }
        }
      }
      return max;
    }

    /// <summary>
    /// Returns the element with the largest absolute value in an
    /// <see cref="IDFColumn"/>, ignoring missing values.
    /// </summary>
    /// <param name="data"><see cref="IDFColumn"/>.</param>
    /// <returns>
    /// The element in the <see cref="IDFColumn"/> with the largest absolute value.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="NaNMaxAbsIndex(IDFColumn)"/>
    /// <seealso cref="Abs(IDFColumn)"/>
    public static double NaNMaxAbsValue( IDFColumn data ) {
      if ( data.Count < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      double max = Double.NaN;
      double a;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            a = Math.Abs( col[i] );
            if ( Double.IsNaN( max ) || a > max ) {
              max = a;
            }
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            a = Math.Abs( col[i] );
            if ( Double.IsNaN( max ) || a > max ) {
              max = a;
            }
          }
        }
      }
      else {
        try {
          for (int i = 0; i < data.Count; i++) {
            if ( !data.IsMissing( i ) ) {
              a = Math.Abs( ConvertToDouble( data[i] ) );
              if ( Double.IsNaN( max ) || a > max ) {
                max = a;
              }
            }
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "NaNMaxAbsValue", DOUBLE, e );
        }
      }
      return max;
    }
    #endregion

    #region MaxIndex

    /// <overloads>
    /// <summary>
    /// Returns the index of an element in an array of <see cref="Double"/>s
    /// which holds the largest value.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The index of an element of the array which holds the largest value among
    /// its elements.
    /// </returns>
    /// <seealso cref="MaxValue(Double[])"/>
    /// <seealso cref="Max(double[], double[])"/>
    /// <seealso cref="Max(double[], double)"/>
    /// </overloads>
    public static int MaxIndex( double[] data ) {
      double max = Double.MinValue;
      int ind = -1;
      double cur;
      for (int i = 0; i < data.Length; i++) {
        cur = data[i];
        if ( cur > max ) {
          ind = i;
          max = cur;
        }
      }
      return ind;
    }

    /// <summary>
    /// Returns the index of an element in an array of <see cref="Int32"/>s
    /// which holds the largest value.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Int32"/>s.
    /// </param>
    /// <returns>
    /// The index of an element of the array which holds the largest value among
    /// its elements.
    /// </returns>
    /// <seealso cref="MaxValue(int[])"/>
    /// <seealso cref="Max(int[], int[])"/>
    /// <seealso cref="Max(int[], int)"/>
    public static int MaxIndex( int[] data ) {
      int max = Int32.MinValue;
      int ind = -1;
      int cur;
      for (int i = 0; i < data.Length; i++) {
        cur = data[i];
        if ( cur > max ) {
          ind = i;
          max = cur;
        }
      }
      return ind;
    }

    /// <summary>
    /// Returns the index of an element in an <see cref="IDFColumn"/> which
    /// holds the largest value.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The index of an element of the <see cref="IDFColumn"/> which holds the
    /// largest value among its elements.
    /// </returns>
    /// <seealso cref="MaxValue(IDFColumn)"/>
    /// <seealso cref="Max(IDFColumn, IDFColumn)"/>
    public static int MaxIndex( IDFColumn data ) {
      int ind = -1;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        double max = Double.MinValue;
        double cur;
        for (int i = 0; i < col.Count; i++) {
          cur = col[i];
          if ( cur > max ) {
            ind = i;
            max = cur;
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        int max = Int32.MinValue;
        int cur;
        for (int i = 0; i < col.Count; i++) {
          cur = col[i];
          if ( cur > max ) {
            ind = i;
            max = cur;
          }
        }
      }
      else {
        double max = Double.MinValue;
        double cur;
        for (int i = 0; i < data.Count; i++) {
          try {
            cur = ConvertToDouble( data[i] );
          }
          catch ( FormatException e ) {
            throw new StatsFunctions.NMathFormatConvertException( "MaxIndex", DOUBLE, e );
          }
          if ( cur > max ) {
            ind = i;
            max = cur;
          }
        }
      }
      return ind;
    }


    /// <overloads>
    /// <summary>
    /// Returns the index of an element in an array of <see cref="Double"/>s
    /// which holds the largest value, ignoring <see cref="Double.NaN"/>s.
    /// </summary>
    /// <returns>
    /// The index of an element of the array which holds the largest value among
    /// its elements.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Returns the index of an element in an array of <see cref="Double"/>s
    /// which holds the largest value, ignoring <see cref="Double.NaN"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The index of an element of the array which holds the largest value among
    /// its non-<see cref="Double.NaN"/> elements.
    /// </returns>
    /// <seealso cref="NaNMaxValue(Double[])"/>
    /// <seealso cref="Max(double[], double)"/>
    public static int NaNMaxIndex( double[] data ) {
      double max = Double.MinValue;
      int ind = -1;
      double cur;
      for (int i = 0; i < data.Length; i++) {
        if ( !Double.IsNaN( data[i] ) ) {
          cur = data[i];
          if ( cur > max ) {
            ind = i;
            max = cur;
          }
        }
      }
      return ind;
    }

    /// <summary>
    /// Returns the index of an element in an <see cref="IDFColumn"/> which
    /// holds the largest value, ignoring missing values.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The index of an element of the <see cref="IDFColumn"/> which holds the
    /// largest value among its non-missing elements.
    /// </returns>
    /// <seealso cref="NaNMaxValue(IDFColumn)"/>
    /// <seealso cref="Max(IDFColumn, IDFColumn)"/>
    public static int NaNMaxIndex( IDFColumn data ) {
      int ind = -1;
      double max = Double.MinValue;
      double cur;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            if ( col[i] > max ) {
              ind = i;
              max = col[i];
            }
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            if ( col[i] > max ) {
              ind = i;
              max = col[i];
            }
          }
        }
      }
      else {
        for (int i = 0; i < data.Count; i++) {
          if ( !data.IsMissing( i ) ) {
            try {
              cur = ConvertToDouble( data[i] );
            }
            catch ( FormatException e ) {
              throw new StatsFunctions.NMathFormatConvertException( "NaNMaxIndex", DOUBLE, e );
            }
            if ( cur > max ) {
              ind = i;
              max = cur;
            }
          }
        }
      }
      return ind;
    }
    #endregion

    #region MaxValue

    /// <overloads>
    /// <summary>
    /// Returns the largest value of the elements of an array of
    /// <see cref="Double"/>s.
    /// </summary>
    /// <returns>
    /// The largest value of the elements of the array.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Returns the largest value of the elements of an array of
    /// <see cref="Double"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The largest value of the elements of the array.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="MaxIndex(Double[])"/>
    /// <seealso cref="Max(double[], double[])"/>
    /// <seealso cref="Max(double[], double)"/>
    public static double MaxValue( double[] data ) {
      if ( data.Length < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      double max = data[0];
      double cur;
      for (int i = 1; i < data.Length; i++) {
        cur = data[i];
        if ( cur > max ) {
          max = cur;
        }
      }
      return max;
    }

    /// <summary>
    /// Returns the largest value of the elements of an array of
    /// <see cref="Int32"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Int32"/>s.
    /// </param>
    /// <returns>
    /// The largest value of the elements of the array.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="MaxIndex(int[])"/>
    /// <seealso cref="Max(int[], int[])"/>
    /// <seealso cref="Max(int[], int)"/>
    public static double MaxValue( int[] data ) {
      if ( data.Length < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      int max = data[0];
      int cur;
      for (int i = 1; i < data.Length; i++) {
        cur = data[i];
        if ( cur > max ) {
          max = cur;
        }
      }
      return max;
    }

    /// <summary>
    /// Returns the largest value of the elements of an <see cref="IDFColumn"/>.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The largest value of the elements of the <see cref="IDFColumn"/>.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="MaxIndex(IDFColumn)"/>
    /// <seealso cref="Max(IDFColumn, IDFColumn)"/>
    public static double MaxValue( IDFColumn data ) {
      if ( data.Count < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      double max;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        max = col[0];
        for (int i = 1; i < col.Count; i++) {
          if ( col[i] > max ) {
            max = col[i];
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        max = (double)col[0];
        for (int i = 1; i < col.Count; i++) {
          if ( col[i] > max ) {
            max = col[i];
          }
        }
      }
      else {
        try {
          max = ConvertToDouble( data[0] );
          double cur;
          for (int i = 1; i < data.Count; i++) {
            cur = ConvertToDouble( data[i] );
            if ( cur > max ) {
              max = cur;
            }
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "MaxValue", DOUBLE, e );
        }
      }
      return max;
    }

    /// <overloads>
    /// <summary>
    /// Returns the largest of the non-<see cref="Double.NaN"/> elements in an
    /// object containing <see cref="Double"/>s.
    /// </summary>
    /// <returns>
    /// The largest of the non-<see cref="Double.NaN"/> elements in an object
    /// containing <see cref="Double"/>s.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Returns the largest of the non-<see cref="Double.NaN"/> elements in
    /// an array of <see cref="Double"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The largest of the non-<see cref="Double.NaN"/> elements in the array.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="NaNMaxIndex(Double[])"/>
    /// <seealso cref="Max(double[], double)"/>
    public static double NaNMaxValue( double[] data ) {
      if ( data.Length < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      double max = data[0];
      double cur;
      for (int i = 1; i < data.Length; i++) {
        cur = data[i];
        if ( !Double.IsNaN( cur ) ) {
          if ( Double.IsNaN( max ) || cur > max ) {
            max = cur;
          }
        }
      }
      return max;
    }

    /// <summary>
    /// Returns the largest of the non-missing elements in an <see cref="IDFColumn"/>,
    /// ignoring missing values.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The largest of the non-missing elements in the <see cref="IDFColumn"/>.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Data must consist of at least one element.
    /// </exception>
    /// <seealso cref="NaNMaxIndex(IDFColumn)"/>
    /// <seealso cref="Max(IDFColumn, IDFColumn)"/>
    public static double NaNMaxValue( IDFColumn data ) {
      if ( data.Count < 1 ) {
        throw new InvalidArgumentException( "Data must have at least one element." );
      }
      double max;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        max = Double.NaN;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            if ( Double.IsNaN( max ) || col[i] > max ) {
              max = col[i];
            }
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        max = Double.NaN;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            if ( Double.IsNaN( max ) || col[i] > max ) {
              max = col[i];
            }
          }
        }
      }
      else {
        max = Double.NaN;
        try {
          double cur;
          for (int i = 0; i < data.Count; i++) {
            if ( !data.IsMissing( i ) ) {
              cur = ConvertToDouble( data[i] );
              if ( Double.IsNaN( max ) || cur > max ) {
                max = cur;
              }
            }
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "NaNMaxValue", DOUBLE, e );
        }
      }
      return max;
    }
    #endregion

    #region Mean

    /// <overloads>
    /// <summary>
    /// Calculates the arithmetic mean of a collection of <see cref="Double"/>s.
    /// </summary>
    /// <returns>
    /// The arithmetic mean of a collection of <see cref="Double"/>s.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Calculates the arithmetic mean of an array of <see cref="Double"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The arithmetic mean of the array of <see cref="Double"/>s.
    /// </returns>
    /// <seealso cref="NaNMean(double[])"/>
    public static double Mean( double[] data ) {
      double vel = 0.0;
      for (int i = 0; i < data.Length; i++) {
        vel += data[i];
      }
      return vel / data.Length;
    }

    /// <summary>
    /// Calculates the arithmetic mean of an array of <see cref="Int32"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Int32"/>s.
    /// </param>
    /// <returns>
    /// The arithmetic mean of the array of <see cref="Int32"/>s.
    /// </returns>
    /// <seealso cref="NaNMean(int[])"/>
    public static double Mean( int[] data ) {
      double vel = 0.0;
      for (int i = 0; i < data.Length; i++) {
        vel += data[i];
      }
      return vel / data.Length;
    }

    /// <summary>
    /// Calculates the arithmetic mean of an <see cref="IDFColumn"/>.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The arithmetic mean of the <see cref="IDFColumn"/>.
    /// </returns>
    /// <exception cref="FormatException">
    /// Conversion of data to <see cref="Double"/> failed.
    /// </exception>
    /// <seealso cref="NaNMean(IDFColumn)"/>
    public static double Mean( IDFColumn data ) {
      double vel = 0.0;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        for (int i = 0; i < col.Count; i++) {
          vel += col[i];
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        double vel1 = 0.0;
        for (int i = 0; i < col.Count; i++) {
          vel1 += col[i];
        }
        vel = vel1;
      }
      else {
        try {
          for (int i = 0; i < data.Count; i++) {
            vel += System.Convert.ToDouble( data[i] );
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "Mean", DOUBLE, e );
        }
      }
      return vel / data.Count;
    }


    /// <overloads>
    /// <summary>
    /// Calculates the arithmetic mean of a collection of <see cref="Double"/>s,
    /// ignoring <see cref="Double.NaN"/>s.
    /// </summary>
    /// <returns>
    /// The arithmetic mean of a collection of <see cref="Double"/>s, ignoring
    /// <see cref="Double.NaN"/>s.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Calculates the arithmetic mean of an array of <see cref="Double"/>s,
    /// ignoring <see cref="Double.NaN"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The arithmetic mean of the array of <see cref="Double"/>s, ignoring
    /// <see cref="Double.NaN"/>s.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Must have at least one non-NaN in the data.
    /// </exception>
    /// <seealso cref="Mean(double[])"/>
    public static double NaNMean( double[] data ) {
      double vel = 0.0;
      int count = 0;
      for (int i = 0; i < data.Length; i++) {
        if ( !Double.IsNaN( data[i] ) ) {
          count++;
          vel += data[i];
        }
      }
      if ( count == 0 ) {
        throw new InvalidArgumentException( "Must have at least one non-NaN in the data." );
      }
      return vel / count;
    }

    /// <summary>
    /// Calculates the arithmetic mean of an <see cref="IDFColumn"/>, ignoring
    /// missing values.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The arithmetic mean of the <see cref="IDFColumn"/>, ignoring missing
    /// values.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Must have at least one value in the data.
    /// </exception>
    /// <seealso cref="Mean(IDFColumn)"/>
    public static double NaNMean( IDFColumn data ) {
      double vel = 0.0;
      int count = 0;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            count++;
            vel += col[i];
          }
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        for (int i = 0; i < col.Count; i++) {
          if ( !col.IsMissing( i ) ) {
            count++;
            vel += col[i];
          }
        }
      }
      else {
        try {
          for (int i = 0; i < data.Count; i++) {
            if ( !data.IsMissing( i ) ) {
              count++;
              vel += ConvertToDouble( data[i] );
            }
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "NaNMean", DOUBLE, e );
        }
      }
      if ( count == 0 ) {
        throw new InvalidArgumentException( "Must have at least one value in the data." );
      }
      return vel / count;
    }
    #endregion

    #region GeometricMean

    /// <overloads>
    /// <summary>
    /// Calculates the geometric mean of a collection of <see cref="Double"/>s.
    /// </summary>
    /// <returns>
    /// The geometric mean of the numbers.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Calculates the geometric mean of a vector of <see cref="Double"/>s.
    /// </summary>
    /// <param name="data">
    /// Vector of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The geometric mean of the vector of <see cref="Double"/>s.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Must have at least one element in the data.
    /// </exception>
    /// <remarks>
    /// <para>
    /// The geometric mean is defined as follows:
    /// <latex>\bar{x} = \sqrt[n]{\prod_{i=1}^n{x_i}}</latex>
    /// The geometric mean yields the central tendency of the item across its
    /// whole range.  Compared to the arithmetic mean, the geometric mean gives
    /// less weight to large values; the geometric mean is always less than or
    /// equal to the arithmetic mean.  It is usefull when comparing quantities
    /// which have different ranges - for instance, if insects in one cornfield
    /// are about twice as abundant as in another cornfield, then the geometric
    /// mean number of insects over a given time interval will be twice as high
    /// in one cornfield as in the other, regardless of the actual numbers of
    /// insects in the two cornfields.
    /// </para>
    /// </remarks>
    /// <seealso cref="NaNGeometricMean(DoubleVector)"/>
    /// <seealso cref="Product(DoubleVector)"/>
    public static double GeometricMean( DoubleVector data ) {
      if ( data.Length == 0 ) {
        throw new InvalidArgumentException( "GeometricMean requires at least one value in the data." );
      }
      return NMathFunctions.Pow( NMathFunctions.Product(data), 1.0/data.Length );
    }

    /// <summary>
    /// Calculates the geometric mean of an array of <see cref="Double"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The geometric mean of the array of <see cref="Double"/>s.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Must have at least one element in the data.
    /// </exception>
    /// <remarks>
    /// <para>
    /// The geometric mean is defined as follows:
    /// <latex>\bar{x} = \sqrt[n]{\prod_{i=1}^n{x_i}}</latex>
    /// The geometric mean yields the central tendency of the item across its
    /// whole range.  Compared to the arithmetic mean, the geometric mean gives
    /// less weight to large values; the geometric mean is always less than or
    /// equal to the arithmetic mean.  It is usefull when comparing quantities
    /// which have different ranges - for instance, if insects in one cornfield
    /// are about twice as abundant as in another cornfield, then the geometric
    /// mean number of insects over a given time interval will be twice as high
    /// in one cornfield as in the other, regardless of the actual numbers of
    /// insects in the two cornfields.
    /// </para>
    /// </remarks>
    /// <seealso cref="NaNGeometricMean(double[])"/>
    /// <seealso cref="Product(double[])"/>
    public static double GeometricMean( double[] data ) {
      if ( data.Length == 0 ) {
        throw new InvalidArgumentException( "GeometricMean requires at least one value in the data." );
      }
      double prod = 1;
      for ( int i=0; i<data.Length; i++ ) {
        prod *= data[i];
      }
      return Math.Pow( prod, 1.0/data.Length );
    }

    /// <summary>
    /// Calculates the geometric mean of an array of <see cref="Int32"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Int32"/>s.
    /// </param>
    /// <returns>
    /// The geometric mean of the array of <see cref="Int32"/>s.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Must have at least one element in the data.
    /// </exception>
    /// <remarks>
    /// <para>
    /// The geometric mean is defined as follows:
    /// <latex>\bar{x} = \sqrt[n]{\prod_{i=1}^n{x_i}}</latex>
    /// The geometric mean yields the central tendency of the item across its
    /// whole range.  Compared to the arithmetic mean, the geometric mean gives
    /// less weight to large values; the geometric mean is always less than or
    /// equal to the arithmetic mean.  It is usefull when comparing quantities
    /// which have different ranges - for instance, if insects in one cornfield
    /// are about twice as abundant as in another cornfield, then the geometric
    /// mean number of insects over a given time interval will be twice as high
    /// in one cornfield as in the other, regardless of the actual numbers of
    /// insects in the two cornfields.
    /// </para>
    /// </remarks>
    /// <seealso cref="NaNGeometricMean(int[])"/>
    /// <seealso cref="Product(double[])"/>
    public static double GeometricMean( int[] data ) {
      if ( data.Length == 0 ) {
        throw new InvalidArgumentException( "GeometricMean requires at least one value in the data." );
      }
      double prod = 1;
      for ( int i=0; i<data.Length; i++ ) {
        prod *= data[i];
      }
      return Math.Pow( prod, 1.0/data.Length );
    }

    /// <summary>
    /// Calculates the geometric mean of an <see cref="IDFColumn"/>.
    /// </summary>
    /// <param name="data">
    /// <see cref="IDFColumn"/>.
    /// </param>
    /// <returns>
    /// The geometric mean of the <see cref="IDFColumn"/> of <see cref="Double"/>s.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Must have at least one element in the data.
    /// </exception>
    /// <exception cref="FormatException">
    /// Conversion of data to <see cref="Double"/> failed.
    /// </exception>
    /// <remarks>
    /// <para>
    /// The geometric mean is defined as follows:
    /// <latex>\bar{x} = \sqrt[n]{\prod_{i=1}^n{x_i}}</latex>
    /// The geometric mean yields the central tendency of the item across its
    /// whole range.  Compared to the arithmetic mean, the geometric mean gives
    /// less weight to large values; the geometric mean is always less than or
    /// equal to the arithmetic mean.  It is usefull when comparing quantities
    /// which have different ranges - for instance, if insects in one cornfield
    /// are about twice as abundant as in another cornfield, then the geometric
    /// mean number of insects over a given time interval will be twice as high
    /// in one cornfield as in the other, regardless of the actual numbers of
    /// insects in the two cornfields.
    /// </para>
    /// </remarks>
    /// <seealso cref="NaNGeometricMean(IDFColumn)"/>
    /// <seealso cref="Product(IDFColumn)"/>
    public static double GeometricMean( IDFColumn data ) {
      if ( data.Count == 0 ) {
        throw new InvalidArgumentException( "GeometricMean requires at least one value in the data." );
      }
      double prod = 1;
      if ( data is DFNumericColumn ) {
        DFNumericColumn col = (DFNumericColumn)data;
        for ( int i=0; i<col.Count; i++ ) {
          prod *= col[i];
        }
      }
      else if ( data is DFIntColumn ) {
        DFIntColumn col = (DFIntColumn)data;
        for ( int i=0; i<col.Count; i++ ) {
          prod *= col[i];
        }
      }
      else {
        try {
          for ( int i=0; i<data.Count; i++ ) {
            prod *= ConvertToDouble( data[i] );
          }
        }
        catch ( FormatException e ) {
          throw new StatsFunctions.NMathFormatConvertException( "GeometricMean", DOUBLE, e);
        }
      }
      return Math.Pow( prod, 1.0/data.Count );
    }


    /// <overloads>
    /// <summary>
    /// Calculates the geometric mean of a collection of <see cref="Double"/>s,
    /// ignoring <see cref="Double.NaN"/>s.
    /// </summary>
    /// <returns>
    /// The geometric mean of the numbers, ignoring <see cref="Double.NaN"/>s.
    /// </returns>
    /// </overloads>
    /// <summary>
    /// Calculates the geometric mean of a
    /// <see cref="CenterSpace.NMath.Core.DoubleVector"/>, ignoring
    /// <see cref="Double.NaN"/>s.
    /// </summary>
    /// <param name="data">
    /// <see cref="CenterSpace.NMath.Core.DoubleVector"/>.
    /// </param>
    /// <returns>
    /// The geometric mean of the vector, ignoring <see cref="Double.NaN"/>s.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Must have at least one non-NaN in the data.
    /// </exception>
    /// <remarks>
    /// <para>
    /// The geometric mean is defined as follows:
    /// <latex>\bar{x} = \sqrt[n]{\prod_{i=1}^n{x_i}}</latex>
    /// The geometric mean yields the central tendency of the item across its
    /// whole range.  Compared to the arithmetic mean, the geometric mean gives
    /// less weight to large values; the geometric mean is always less than or
    /// equal to the arithmetic mean.  It is usefull when comparing quantities
    /// which have different ranges - for instance, if insects in one cornfield
    /// are about twice as abundant as in another cornfield, then the geometric
    /// mean number of insects over a given time interval will be twice as high
    /// in one cornfield as in the other, regardless of the actual numbers of
    /// insects in the two cornfields.
    /// </para>
    /// </remarks>
    /// <seealso cref="GeometricMean(DoubleVector)"/>
    /// <seealso cref="NaNProduct(DoubleVector)"/>
    public static double NaNGeometricMean( DoubleVector data ) {
      int count = 0;
      double prod = 1;
      for ( int i=0; i<data.Length; i++ ) {
        if ( !Double.IsNaN( data[i] ) ) {
          prod *= data[i];
          count++;
        }
      }
      if ( count == 0 ) {
        throw new InvalidArgumentException( "NaNGeometricMean requires at least one non-NaN in the data." );
      }
      return Math.Pow( prod, 1.0/count );
    }

    /// <summary>
    /// Calculates the geometric mean of an array of <see cref="Double"/>s,
    /// ignoring <see cref="Double.NaN"/>s.
    /// </summary>
    /// <param name="data">
    /// Array of <see cref="Double"/>s.
    /// </param>
    /// <returns>
    /// The geometric mean of the array, ignoring <see cref="Double.NaN"/>s.
    /// </returns>
    /// <exception cref="InvalidArgumentException">
    /// Must have at least one non-NaN in the data.
    /// </exception>
    /// <seealso cref="GeometricMean(double[])"/>
    /// <seealso cref="NaNProduct(double[])"/>
    public static double NaNGeometricMean( double[] data ) {
      int count = 0;
      double prod = 1;
      for ( int i=0; i<data.Length; i++ ) {
        if ( !Double.IsNaN( data[i] ) ) {
          prod *= data[i];
          count++;
        }
      }
      if ( count == 0 ) {
        throw new InvalidArgumentException( "NaNGeometricMean requires at least one non-NaN in the data." );
      }
      return Math.Pow( prod, 1.0/count );
    }
    #endregion
  }
}
