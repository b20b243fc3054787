using System;
using CenterSpace.NMath.Core;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// A column in a <see cref="DataFrame"/> with <c>string</c> elements.
  /// </summary>
  /// <remarks>
  /// <para>
  /// A <c>DFStringColumn</c> is a column in a <see cref="DataFrame"/> object. Each column
  /// has a <see cref="Name"/> and a <see cref="Label"/>.  The <c>Name</c> serves
  /// as the column's key in the <c>DataFrame</c>'s column dictionary.  The
  /// <c>Label</c> is an arbitrary string associated with the column that describes
  /// the column.
  /// </para>
  /// <para>
  /// <c>DFStringColumns</c> are collections of strings, and
  /// mostly behave like data <see cref="Vector"/>s.
  /// </para>
  /// <para>
  /// For more information about using
  /// <c>DataFrame</c>s, see the <c>DataFrame</c> documentation.
  /// </para>
  /// <h2>Constraints</h2>
  /// <para>Elements must be strings.</para> 
  /// <h4>Math Constraints</h4>
  /// <para>None.</para>
  /// </remarks>
  /// <example>
  /// A <c>DFStringColumn</c> can be created from a string collection by passing
  /// it to the constructor.
  /// <code>
  ///   string[] stringArray = { "Hello", "World" };
  ///   DFStringColumn column = new DFStringColumn( stringArray );
  /// </code>
  /// </example>
  /// <seealso cref="DataFrame"/>
  /// <seealso cref="DataFrame.Add(string, IDFColumn)"/>
  [Serializable]
  public class DFStringColumn : DFColumn, ISerializable
  {
    #region Construction

    protected DFStringColumn()
      : base()
    { }

    /// <summary>
    /// Construct a <c>DFStringColumn</c> with the specified name.
    /// </summary>
    /// <param name="name">The name of the new <c>DFStringColumn</c>.
    /// </param>
    public DFStringColumn( string name )
      : base( name )
    {
      // Only this constructor and the copy constructor set the missing marker. The parameterless
      // constructor leaves it null until SetClone copies it.
      missingValue_ = StatsSettings.StringMissingValue;
    }

    /// <summary>
    /// Construct a <c>DFStringColumn</c> with the specified name and containing
    /// an array of specified data.
    /// </summary>
    /// <param name="name">The name of this <c>DFStringColumn</c>.</param>
    /// <param name="data">An array holding the initial data for the column.
    /// </param>
    public DFStringColumn( string name, params string[] data )
      : this( name )
    {
      // AddRange bypasses Convert, so the strings are stored exactly as given.
      list_.AddRange( data );
    }

    /// <summary>
    /// Construct a <c>DFStringColumn</c> with the specified name, containing
    /// the specified data.
    /// </summary>
    /// <param name="name">The name of this <c>DFStringColumn</c>.</param>
    /// <param name="data">Handles that provides access to the data.</param>
    public DFStringColumn( string name, IDFColumn data )
      : base( name )
    {
      // Copies the source's marker only when the source is also a string column. Otherwise it
      // falls back to the library default.
      if ( data is DFStringColumn )
      {
        missingValue_ = ( (DFStringColumn)data ).MissingValue;
      }
      else
      {
        missingValue_ = StatsSettings.StringMissingValue;
      }
      try
      {
        for ( int i = 0; i < data.Count; i++ )
        {
          // Missing source entries are written with this column's marker, so they stay
          // recognizable as missing after the copy.
          if ( data.IsMissing( i ) )
          {
            Add( MissingValue );
          }
          else
          {
            this.Add( data[i] );
          }
        }
      }
      catch ( FormatException e )
      {
        throw new InvalidArgumentException(
           "Could not convert data in column constructor.", e
        );
      }
    }

    /// <summary>
    /// Construct a <c>DFStringColumn</c> from a serialization stream.
    /// </summary>
    /// <param name="info">A <see cref="SerializationInfo"/> object.</param>
    /// <param name="context">A <see cref="StreamingContext"/> object.</param>
    protected DFStringColumn( SerializationInfo info, StreamingContext context )
      : base( info, context )
    {
      // Values come back through the Rope wrapper that GetObjectData writes under the same key.
      list_.AddRange( ( (Rope)info.GetValue( valuesName_, typeof( Rope ) ) ).ToArray() );
      missingValue_ = info.GetString( missingValueName_ );
    }
    #endregion

    #region Properties

    /// <summary>
    /// The type of elements in this column (i.e., <c>typeof(string)</c>).
    /// </summary>
    /// <value>The type of elements in this column (i.e., <c>typeof(string)</c>).</value>
    public override Type ColumnType
    {
      get
      {
        return typeof( string );
      }
    }

    /// <summary>
    /// Value used internally to represent missing values.
    /// </summary>
    /// <value>
    /// Value used internally to represent missing values.
    /// </value>
    public new string MissingValue
    {
      get { return (string)this.missingValue_; }
      set { this.missingValue_ = value; }
    }

    /// <summary>
    /// The element stored at the specified position in the
    /// <c>DFStringColumn</c>.
    /// </summary>
    /// <param name="index">The position of the element to get.</param>
    /// <value>The <c>string</c> stored at the given index of the column.</value>
    public new string this[int index]
    {
      get { return (string)base[index]; }
      set { base[index] = value; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Apply a unary function to the column and return a new column of the result.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The unary function.</param>
    /// <returns>The resulting column.</returns>
    public DFStringColumn Apply( string name, NMathFunctions.StringUnaryFunction function )
    {
      // Starts from a copy of the text (missing entries written as the missing string), then
      // overwrites every entry, missing ones included, with the function result.
      DFStringColumn column = new DFStringColumn( name, ToStringArray() );
      for ( int i = 0; i < Count; i++ )
      {
        column[i] = function( this[i] );
      }
      return column;
    }

    /// <summary>
    /// Apply a binary function to the column with the given string and 
    /// return a new column of the result.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The binary function.</param>
    /// <param name="s">The string argument for the function.</param>
    /// <returns>The resulting column.</returns>
    public DFStringColumn Apply( string name, NMathFunctions.StringBinaryFunction function, string s )
    {
      DFStringColumn column = new DFStringColumn( name, ToStringArray() );
      for ( int i = 0; i < Count; i++ )
      {
        column[i] = function( this[i], s );
      }
      return column;
    }

    /// <summary>
    /// Apply a binary function to the column with the given <c>DFStringColumn</c>
    /// and return a new column of the result.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The binary function.</param>
    /// <param name="column">The second <c>DFStringColumn</c> argument for the function.</param>
    /// <returns>The resulting column.</returns>
    public DFStringColumn Apply( string name,
    NMathFunctions.StringBinaryFunction function,
    DFStringColumn column )
    {
      // Both columns must hold the same number of entries, because entries are paired by position.
      if ( Count != column.Count )
      {
        throw new MismatchedSizeException( "Apply binary function",
            Count, column.Count );
      }

      DFStringColumn result = new DFStringColumn( name, ToStringArray() );
      for ( int i = 0; i < Count; i++ )
      {
        result[i] = function( this[i], column[i] );
      }
      return result;
    }

    /// <summary>
    /// Apply a logical function to the column and return a new column based on the result.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The logical function.</param>
    /// <returns>The resulting column.</returns>
    public DFStringColumn Apply( string name, StatsFunctions.LogicalStringFunction function )
    {
      // Just return subcolumn of pass/fail values (column can remain string)
      DFStringColumn newColumn = new DFStringColumn( name, this );
      // Keeps the entries for which the predicate holds. The result is still a string column, and
      // missing entries are passed to the predicate as well.
      return (DFStringColumn)newColumn.SubColumn( new Subset( StatsFunctions.If( newColumn, function ) ) );
    }

    /// <summary>
    /// Apply a double unary function to the column after parsing to doubles and return a new column of the result.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The unary function.</param>
    /// <returns>The result column.</returns>
    public DFNumericColumn Apply( string name, NMathFunctions.DoubleUnaryFunction function )
    {
      // The text is converted to numbers first. Entries that cannot be parsed make the numeric
      // column constructor fail.
      DFNumericColumn newColumn = new DFNumericColumn( name, this );
      return newColumn.Transform( function );
    }

    /// <summary>
    /// Apply a binary function to the column using each entry as the first argument of the
    /// function with the entries of the given <see cref="System.Double"/> and return a new column of the result.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The binary function.</param>
    /// <param name="d">The double argument.</param>
    /// <returns>The resulting column.</returns>
    public DFNumericColumn Apply( string name,
    NMathFunctions.DoubleBinaryFunction function,
    double d )
    {
      DFNumericColumn newColumn = new DFNumericColumn( name, this );
      return newColumn.Transform( function, d );
    }

    /// <summary>
    /// Apply a binary function to the column using each entry as the first argument of the
    /// function with the given <c>int</c> argument.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The binary function.</param>
    /// <param name="x">The int argument.</param>
    /// <returns>The resulting column.</returns>
    public DFNumericColumn Apply( string name,
    NMathFunctions.DoubleIntFunction function,
    int x )
    {
      DFNumericColumn newColumn = new DFNumericColumn( name, this );
      return newColumn.Transform( function, x );
    }

    /// <summary>
    /// Apply a binary function to the column using each entry as the first argument of the
    /// function with the given <see cref="DoubleVector"/> for the given row.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The binary function.</param>
    /// <param name="v">The vector argument.</param>
    /// <returns>The resulting column.</returns>
    public DFNumericColumn Apply( string name,
    NMathFunctions.DoubleBinaryFunction function,
    DoubleVector v )
    {
      DFNumericColumn newColumn = new DFNumericColumn( name, this );
      return newColumn.Transform( function, v );
    }

    /// <summary>
    /// Apply a binary function between corresponding entries of the column and the given
    /// <see cref="DFNumericColumn"/> and return a new column of the result.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The binary function.</param>
    /// <param name="column">The second column.</param>
    /// <returns>The resulting column.</returns>
    public DFNumericColumn Apply( string name,
        NMathFunctions.DoubleBinaryFunction function,
        DFNumericColumn column )
    {
      DFNumericColumn newColumn = new DFNumericColumn( name, this );
      return newColumn.Transform( function, column );
    }

    /// <summary>
    /// Apply a logical double function to the column and return a new column based on the result.
    /// </summary>
    /// <param name="name">The name of the resulting column.</param>
    /// <param name="function">The logical function.</param>
    /// <returns>The resulting column.</returns>
    public DFNumericColumn Apply( string name, StatsFunctions.LogicalDoubleFunction function )
    {
      // Just return subcolumn of pass/fail values (create numeric since converted to double)
      DFNumericColumn newColumn = new DFNumericColumn( name, this );
      // The predicate is evaluated on the values after conversion to double, so the result is a
      // numeric column, not a string one.
      return (DFNumericColumn)newColumn.SubColumn( new Subset( StatsFunctions.If( newColumn, function ) ) );
    }

    /// <summary>
    /// Filter all missing values.
    /// </summary>
    /// <returns>
    /// A new column without the missing values.
    /// </returns>
    public new DFStringColumn Clean()
    {
      return (DFStringColumn)base.Clean();
    }

    /// <summary>
    /// Return a clone of the <c>DFStringColumn</c>.
    /// </summary>
    /// <returns>
    /// A copy of the column.
    /// </returns>
    public override object Clone()
    {
      // The parameterless constructor leaves the marker unset, and SetClone then copies the
      // source's marker.
      DFStringColumn clone = new DFStringColumn();
      SetClone( this, clone );
      return clone;
    }

    /// <summary>
    /// Convert an object to the <c>DFStringColumn</c>'s element type.
    /// </summary>
    /// <param name="obj">The <c>object</c> to convert.</param>
    /// <returns>The converted object.</returns>
    public override object Convert( object obj )
    {
      // Anything stored is turned into a string, including null and the numbers other columns hand
      // over.
      return System.Convert.ToString( obj );
    }

    /// <summary>
    /// Serialize a <c>DFStringColumn</c> object into the provided
    /// <see cref="SerializationInfo"/> object.
    /// </summary>
    /// <param name="info">A <see cref="SerializationInfo"/> object.</param>
    /// <param name="context">A <see cref="StreamingContext"/> object.</param>
    public new void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      base.GetObjectData( info, context );
      // The strings are wrapped in a Rope under the shared values key, which the serialization
      // constructor reads back.
      info.AddValue( valuesName_, new Rope( (string[])ToArray() ) );
      info.AddValue( missingValueName_, missingValue_ );
    }

    /// <summary>
    /// Returns is <c>this[i]</c> is missing.
    /// </summary>
    /// <param name="i">The index into the data array.</param>
    /// <returns>True if missing value.</returns>
    public override bool IsMissing( int i )
    {
      // Both operands are string here, so this uses string equality and matches by content. The
      // base check, by contrast, compares references.
      return ( this[i] == this.MissingValue );
    }

    /// <summary>
    /// Returns a sub-column of the selected indices.
    /// </summary>
    /// <param name="subset">The subset.</param>
    /// <returns>A <see cref="DFColumn"/>.</returns>
    public override IDFColumn SubColumn( Subset subset )
    {
      DFStringColumn clone = new DFStringColumn();
      SetClone( this, clone, subset );
      return clone;
    }

    /// <summary>
    /// Parse the column into a <see cref="Factor"/> object.
    /// </summary>
    /// <returns>The <c>Factor</c> object.</returns>
    public Factor ToFactor()
    {
      // ToArray returns a string[] for this column, and array covariance lets that be cast to
      // object[].
      return new Factor( (object[])ToArray(), Name );
    }

    /// <summary>
    /// Transform all entries in the column with the given function.
    /// </summary>
    /// <param name="function">The function to be applied to all 
    /// the entries in the column.</param>
    /// <returns>A reference to the transformed column.</returns>
    public DFStringColumn Transform( NMathFunctions.StringFunction function )
    {
      for ( int i = 0; i < Count; i++ )
      {
        // The function takes no input, so every entry, missing ones included, is replaced with a
        // freshly generated value.
        this[i] = function();
      }
      return this;
    }

    /// <summary>
    /// Transform each entry in the column with the given function.
    /// </summary>
    /// <param name="function">The function to be applied to all 
    /// the entries in the column.</param>
    /// <returns>A reference to the transformed column.</returns>
    public DFStringColumn Transform( NMathFunctions.StringUnaryFunction function )
    {
      string val;

      for ( int i = 0; i < Count; i++ )
      {
        val = this[i];
        this[i] = function( val );
      }
      return this;
    }

    /// <summary>
    /// Transform each entry in the column with the given function, with
    /// the given <c>string</c> argument.
    /// </summary>
    /// <param name="function">The function to be applied to all 
    /// the entries in the column.</param>
    /// <param name="s">The second argument of the function.</param>
    /// <returns>A reference to the transformed column.</returns>
    public DFStringColumn Transform( NMathFunctions.StringBinaryFunction function, string s )
    {
      string val;

      for ( int i = 0; i < Count; i++ )
      {
        val = this[i];
        this[i] = function( val, s );
      }
      return this;
    }

    /// <summary>
    /// Transform each entry in the column using the second as the second
    /// argument of the function.
    /// </summary>
    /// <param name="function">The function to be applied to all 
    /// the entries in the column.</param>
    /// <param name="column">The second argument.</param>
    /// <returns>A reference to the transformed column.</returns>
    public DFStringColumn Transform( NMathFunctions.StringBinaryFunction function,
     DFStringColumn column )
    {
      // Both columns must hold the same number of entries. This column is modified in place.
      if ( Count != column.Count )
      {
        throw new MismatchedSizeException( "Apply binary function",
            Count, column.Count );
      }

      string val;

      for ( int i = 0; i < Count; i++ )
      {
        val = this[i];
        this[i] = function( val, column[i] );
      }
      return this;
    }
    #endregion
  }
}
