using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Base class for columns in a <see cref="DataFrame"/>.
  /// </summary>
  /// <remarks>
  /// <para>
  /// A <c>DFColumn</c> is a column in a <see cref="DataFrame"/> object. Each column
  /// has a <see cref="Name"/> and a <see cref="Label"/>.  The <c>Name</c> serves
  /// as the column's key in the <c>DataFrame</c>'s column dictionary.  The
  /// <c>Label</c> is an arbitrary string associated with the column that describes
  /// the column.
  /// </para>
  /// <para>
  /// <c>DFColumns</c> are collections of data of the same type, and
  /// mostly behave like data <see cref="Vector"/>s.
  /// </para>
  /// <para>
  /// For more information about using
  /// <c>DataFrame</c>s, see the <c>DataFrame</c> documentation.
  /// </para>
  /// <h2>Constraints</h2>
  /// <para>Elements must be convertable to type <c>object</c>.</para> 
  /// <h4>Math Constraints</h4>
  /// <para>None.</para>
  /// </remarks>
  /// <seealso cref="DataFrame"/>
  [Serializable]
  public abstract class DFColumn : IDFColumn
  {

    #region Constants and Members

    // Name of the data member/property used for (de)serialization.
    protected const string valuesName_ = "values";
    protected const string missingValueName_ = "missingValue";
    private const string nameName_ = "name";
    private const string labelName_ = "label";
    private const string propertiesName_ = "properties";
    protected System.Collections.ArrayList list_;
    protected string name_ = "";
    protected string label_ = "";
    protected object missingValue_ = null;
    /// <summary>
    /// Free-form per-column properties. They are serialized and cloned alongside the name and
    /// label.
    /// </summary>
    internal Dictionary properties_;

    #endregion

    #region Construction

    protected DFColumn()
    {
      list_ = new System.Collections.ArrayList();
      properties_ = new Dictionary();
    }

    /// <summary>
    /// Construct a <c>DFColumn</c> with the specified name.
    /// </summary>
    /// <param name="name">The name of the new <c>DFColumn</c>.</param>
    protected DFColumn( string name )
      : this()
    {
      name_ = name;
      label_ = name;
    }

    /// <summary>
    /// Construct a <c>DFColumn</c> from a serialization stream.
    /// </summary>
    /// <param name="info">A <see cref="SerializationInfo"/> object.</param>
    /// <param name="context">A <see cref="StreamingContext"/> object.</param>
    protected DFColumn( SerializationInfo info, StreamingContext context )
    {
      // The list starts empty here. Each derived deserialization constructor fills it and restores
      // the missing value, which this base constructor does not read.
      list_ = new System.Collections.ArrayList();
      name_ = info.GetString( nameName_ );
      label_ = info.GetString( labelName_ );
      properties_ = (Dictionary)info.GetValue( propertiesName_, typeof( Dictionary ) );

      // Deserialize data in derived classes.
    }
    #endregion

    #region Properties

    /// <summary>
    /// The type of elements in the column.
    /// </summary>
    /// <value>The type of elements in the column.</value>
    public abstract Type ColumnType
    {
      get;
    }

    /// <summary>
    /// The number of elements in the <c>DFColumn</c>.
    /// </summary>
    /// <value>The number of elements in the <c>DFColumn</c>.</value>
    public int Count
    {
      get { return list_.Count; }
    }

    /// <summary>
    /// True if this is an instance of <see cref="DFBoolColumn"/>.
    /// </summary>
    /// <value>True if this is an instance of <see cref="DFBoolColumn"/>.</value>
    [Obsolete("Use is-operator to test if a data frame column is an instance of DFBoolColumn.")]
    public virtual bool IsBool
    {
      get { return false; }
    }

    /// <summary>
    /// True if this is an instance of <see cref="DFDateTimeColumn"/>.
    /// </summary>
    /// <value>True if this is an instance of <see cref="DFDateTimeColumn"/>.</value>
    [Obsolete("Use is-operator to test if a data frame column is an instance of DFDateTimeColumn.")]
    public virtual bool IsDateTime
    {
      get { return false; }
    }

    /// <summary>
    /// True if this is an instance of <see cref="DFIntColumn"/> or of <see cref="DFNumericColumn"/>.
    /// </summary>
    /// <value>True if this is an instance of <see cref="DFIntColumn"/> or of <see cref="DFNumericColumn"/>.</value>
    public bool IsNumeric
    {
      get { return this is DFIntColumn || this is DFNumericColumn; }
    }

    /// <summary>
    /// True if synchronized.
    /// </summary>
    /// <value>True if synchronized.</value>
    public bool IsSynchronized
    {
      get { return false; }
    }

    /// <summary>
    /// A label for the column.
    /// </summary>
    /// <value>
    /// A label for the column.
    /// </value>
    /// <remarks>
    /// <para>
    /// By default, the label of the column is the same as the name of the
    /// column.  However, the column label can be changed independent of the
    /// column name.  This can be useful in documenting the significance of
    /// the data in this column.
    /// </para>
    /// </remarks>
    /// <seealso cref="Name"/>
    public string Label
    {
      get { return label_; }
      set { label_ = value; }
    }

    /// <summary>
    /// The unique name of the column.
    /// </summary>
    /// <value>
    /// The unique name of the column.
    /// </value>
    /// <remarks>
    /// <para>
    /// The name of the column, which is used by the <see cref="DataFrame"/>
    /// internally to store its columns in its internal container.  The name
    /// is unique.
    /// </para>
    /// </remarks>
    /// <seealso cref="Label"/>
    public string Name
    {
      get { return name_; }
    }

    /// <summary>
    /// Required by the <see cref="ICollection"/> interface.
    /// </summary>
    /// <value>
    /// Required by the <see cref="ICollection"/> interface.
    /// </value>
    /// <remarks>
    /// <para>
    /// This is required by the <see cref="ICollection"/> interface.
    /// </para>
    /// </remarks>
    public object SyncRoot
    {
      get { return this; }
    }

    /// <summary>
    /// Value used internally to represent missing values.
    /// </summary>
    /// <value>
    /// Value used internally to represent missing values.
    /// </value>
    public object MissingValue
    {
      get { return missingValue_; }
      set { missingValue_ = value; }
    }

    /// <summary>
    /// The element stored at the specified position in the <c>DFColumn</c>.
    /// </summary>
    /// <param name="position">The position of the element to get.</param>
    /// <value>The element stored at the specified position in the <c>DFColumn</c>.</value>
    /// <remarks>
    /// <para>
    /// <c>DFColumn</c> type defines a zero-based index.  So, to index the first
    /// element in a <c>DFColumn</c>, use the index 0.
    /// </para>
    /// </remarks>
    public object this[int position]
    {
      get { return list_[position]; }
      // Every write goes through Convert, so derived columns coerce the value to their element
      // type and may throw when it cannot be converted.
      set { list_[position] = Convert( value ); }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Return a clone of the column.
    /// </summary>
    /// <returns>A copy of the column.</returns>
    public abstract object Clone();

    /// <summary>
    /// Returns a sub-column of the selected indices.
    /// </summary>
    /// <param name="subset">The subset.</param>
    /// <returns>A <see cref="DFColumn"/>.</returns>
    public abstract IDFColumn SubColumn( Subset subset );

    /// <summary>
    /// Append a new element to the end of the <c>DFColumn</c>.
    /// </summary>
    /// <param name="obj">The new element to append.</param>
    public void Add( object obj )
    {
      // Values are converted before being stored, so the list holds only the column's element
      // type.
      list_.Add( Convert( obj ) );
    }

    /// <summary>
    /// Get a <see cref="Factor"/> object based on the data in the <c>DFColumn</c>.
    /// </summary>
    /// <returns>A <see cref="Factor"/> object.</returns>
    public Factor GetFactor()
    {
      object[] objArray = new object[Count];
      for ( int i = 0; i < Count; i++ )
      {
        objArray[i] = this[i];
      }
      return new Factor( objArray, name_ );
    }

    /// <summary>
    /// Get a <see cref="Factor"/> object based on the data in this <c>DFColumn</c>
    /// with the specified levels.
    /// </summary>
    /// <param name="levels">The levels of the factor.</param>
    /// <returns>A <see cref="Factor"/> object.</returns>
    public Factor GetFactor( object[] levels )
    {
      object[] objArray = new object[Count];
      for ( int i = 0; i < Count; i++ )
      {
        objArray[i] = this[i];
      }
      return new Factor( levels, objArray, name_ );
    }
    /// <summary>
    /// Serialize a <c>DFColumn</c> object into the provided
    /// <see cref="SerializationInfo"/> object.
    /// </summary>
    /// <param name="info">A <see cref="SerializationInfo"/> object.</param>
    /// <param name="context">A <see cref="StreamingContext"/> object.</param>
    public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      info.AddValue( nameName_, name_ );
      info.AddValue( labelName_, label_ );
      info.AddValue( propertiesName_, properties_ );

      // Serialize data in derived classes.
    }

    /// <summary>
    /// Filter all missing values.
    /// </summary>
    /// <returns>
    /// A new column without the missing values.
    /// </returns>
    public virtual IDFColumn Clean()
    {
      bool[] subsetVals = new bool[Count];

      for ( int i = 0; i < Count; i++ )
      {
        subsetVals[i] = !IsMissing( i );
      }

      return SubColumn( new Subset( subsetVals ) );
    }

    /// <summary>
    /// Convert an object to the <c>DFColumn</c>'s element type.
    /// </summary>
    /// <param name="obj">The <c>object</c> to convert.</param>
    /// <returns>The converted object.</returns>
    /// <remarks>
    /// <para>
    /// Doesn't check the types.
    /// </para>
    /// </remarks>
    public virtual object Convert( object obj )
    {
      return obj;
    }

    /// <summary>
    /// Copy the elements in the <c>DFColumn</c> to an <c>Array</c>.
    /// </summary>
    /// <param name="array">The <c>Array</c> to hold the elements.</param>
    public void CopyTo( Array array )
    {
      CopyTo( array, 0 );
    }

    /// <summary>
    /// Copy the elements of the <c>DFColumn</c> to an <c>Array</c> starting at the given
    /// position in the array.
    /// </summary>
    /// <param name="array">An <c>Array</c>.</param>
    /// <param name="position">The position in the array at which
    /// to start the copy.</param>
    public void CopyTo( Array array, int position )
    {
      IEnumerator enumer = this.GetEnumerator();

      int i = 0;
      while ( enumer.MoveNext() )
      {
        array.SetValue( enumer.Current, position + i );
        i++;
      }
    }

    /// <summary>
    /// Return a <see cref="IEnumerator"/> that can iterate through the column.
    /// </summary>
    /// <returns>An <c>IEnumerator</c> to iterate over the column.
    /// </returns>
    public IEnumerator GetEnumerator()
    {
      return list_.GetEnumerator();
    }

    /// <summary>
    /// Returns is <c>this[i]</c> is missing.
    /// </summary>
    /// <param name="i">The index into the data array.</param>
    /// <returns>True if missing value.</returns>
    public virtual bool IsMissing( int i )
    {
      // This is reference equality on object, not Equals. Boxed value types therefore never
      // compare equal here, and derived columns override this check.
      return this[i] == MissingValue;
    }

    /// <summary>
    /// Insert a new element into the <c>DFColumn</c> at the specified
    /// position.
    /// </summary>
    /// <param name="position">The position at which to insert the
    /// element.</param>
    /// <param name="obj">The object to insert.</param>
    public void Insert( int position, object obj )
    {
      list_.Insert( position, Convert( obj ) );
    }

    /// <summary>
    /// Permute the elements of the column by the given mapping.
    /// </summary>
    /// <param name="permutation">Holds the permuting mapping</param>
    /// <returns>The permuted column.</returns>
    public DFColumn Permute( params int[] permutation )
    {
      // Moves the element at i to position permutation[i]. Reading from a snapshot keeps
      // overwritten slots from feeding later moves. The permutation must hold at least Count
      // entries. Example: {a, b, c} with {2, 0, 1} becomes {b, c, a}.
      ArrayList newList = list_.Clone() as ArrayList;

      for ( int i = 0; i < newList.Count; i++ )
        list_[permutation[i]] = newList[i];

      return this;
    }

    /// <summary>
    /// Remove the element at the specified position.
    /// </summary>
    /// <param name="position">The position of the element to be removed.
    /// </param>
    /// <returns>The removed element.</returns>
    public object RemoveAt( int position )
    {
      object o = list_[position];
      list_.RemoveAt( position );

      return o;
    }

    /// <summary>
    /// Returns a sub-column containing only the selected indices.
    /// </summary>
    /// <param name="slice">The slice.</param>
    ///<returns>A <see cref="DFColumn"/>.</returns>
    public IDFColumn SubColumn( Slice slice )
    {
      // Expands the slice into explicit indices for the current Count and delegates to the Subset
      // overload.
      return SubColumn( new Subset(
          IntArray.Index( slice.Begin( Count ), slice.Length( Count ), slice.Stride ) ) );
    }

    /// <summary>
    /// Return an array containing the data in the column.
    /// </summary>
    /// <returns>
    /// An array containing all the data in the column in type-appropriate
    /// types.
    /// </returns>
    public Array ToArray()
    {
      return list_.ToArray( ColumnType );
    }

    /// <summary>
    /// Returns a <c>double</c> array containing the data in this column.
    /// </summary>
    /// <returns>
    /// A <c>double</c> array containing the data in this column in <c>double</c>
    /// format.
    /// </returns>
    public double[] ToDoubleArray()
    {
      // Missing entries become NaN whatever the column type. A numeric column unboxes its values
      // straight to double. An int column unboxes to int and then widens.
      double[] arr = new double[Count];

      // Always return double 
      if ( this is DFNumericColumn )
      {
        for ( int i = 0; i < Count; i++ )
        {
          if ( IsMissing( i ) )
          {
            arr[i] = Double.NaN;
          }
          else
          {
            arr[i] = (double)this[i];
          }
        }
      }
      else if ( this is DFIntColumn )
      {
        for ( int i = 0; i < Count; i++ )
        {
          if ( IsMissing( i ) )
          {
            arr[i] = Double.NaN;
          }
          else
          {
            arr[i] = (int)this[i];
          }
        }
      }
      else
      {
        try
        {
          for ( int i = 0; i < Count; i++ )
          {
            if ( IsMissing( i ) )
            {
              arr[i] = Double.NaN;
            }
            else
            {
              arr[i] = StatsFunctions.ConvertToDouble( this[i] );
            }
          }
        }
        catch ( System.FormatException e )
        {
          throw new StatsFunctions.NMathFormatConvertException( "ToDoubleArray()", typeof( double ), e );
        }
      }

      return arr;
    }

    /// <summary>
    /// Returns a <c>double</c> vector of the data in this column.
    /// </summary>
    /// <returns>
    /// A <c>double</c> vector of the data in this column.
    /// </returns>
    public DoubleVector ToDoubleVector()
    {
      DoubleVector v = new DoubleVector( Count );

      // Always return double 
      if ( this is DFNumericColumn )
      {
        for ( int i = 0; i < Count; i++ )
        {
          if ( IsMissing( i ) )
          {
            v[i] = Double.NaN;
          }
          else
          {
            v[i] = (double)this[i];
          }
        }
      }
      else if ( this is DFIntColumn )
      {
        for ( int i = 0; i < Count; i++ )
        {
          if ( IsMissing( i ) )
          {
            v[i] = Double.NaN;
          }
          else
          {
            v[i] = (int)this[i];
          }
        }
      }
      else
      {
        try
        {
          for ( int i = 0; i < Count; i++ )
          {
            if ( IsMissing( i ) )
            {
              v[i] = Double.NaN;
            }
            else
            {
              v[i] = StatsFunctions.ConvertToDouble( this[i] );
            }
          }
        }
        catch ( System.FormatException e )
        {
          throw new StatsFunctions.NMathFormatConvertException( "ToDoubleVector()", typeof( double ), e );
        }
      }

      return v;
    }

    /// <summary>
    /// Returns an <c>int</c> array containing the data in this column.
    /// </summary>
    /// <returns>
    /// An <c>int</c> array containing the data in this column in <c>int</c>
    /// format.
    /// </returns>
    public int[] ToIntArray()
    {
      // Only int columns are accepted, so the cast of ToArray (typed by ColumnType) to int[] is
      // valid.
      if ( !(this is DFIntColumn ) )
        throw new NMathException( "Column:" + name_ + " is not integer." );

      return (int[])ToArray();
    }

    /// <summary>
    /// Returns a comma-separated string of the data in the <c>DFColumn</c>.
    /// </summary>
    /// <returns>String of data.</returns>
    public override string ToString()
    {
      return Functions.ToString( this, "," );
    }

    /// <summary>
    /// Returns a the data in the <c>DFColumn</c> at position <c>index</c> as
    /// a <c>string</c>.
    /// </summary>
    /// <param name="index">The column index.</param>
    /// <returns>String of data.</returns>
    public virtual string ToString( int index )
    {
      if ( IsMissing( index ) )
        return StatsSettings.StringMissingValue;

      return this[index].ToString();
    }

    /// <summary>
    /// Returns an array of strings, equivalent to the data in the <c>DFColumn</c>.
    /// </summary>
    /// <returns>An array of strings.</returns>
    public virtual string[] ToStringArray()
    {
      string[] stringArray = new string[Count];

      for ( int i = 0; i < stringArray.Length; i++ )
      {
        if ( IsMissing( i ) )
        {
          stringArray[i] = StatsSettings.StringMissingValue;
        }
        else
        {
          stringArray[i] = this[i].ToString();
        }
      }

      return stringArray;
    }

    /// <summary>
    /// Exchange the elements in the specified positions.
    /// </summary>
    /// <param name="position1">The position of one element.</param>
    /// <param name="position2">The position of other element.</param>
    public void Swap( int position1, int position2 )
    {
      object o = list_[position1];
      list_[position1] = list_[position2];
      list_[position2] = o;
    }

    /// <summary>
    /// Clone the data of a DFColumn
    /// </summary>
    /// <param name="source">
    /// The <c>DFColumn</c> from which the data is being cloned.
    /// </param>
    /// <param name="target">
    /// The <c>DFColumn</c> to which the data is being cloned.
    /// </param>
    protected static void SetClone( DFColumn source, DFColumn target )
    {
      target.name_ = source.name_;
      target.label_ = source.label_;
      // Properties are copied with Clone, so the clone and the source do not share one dictionary.
      target.properties_ = source.properties_.Clone() as Dictionary;

      target.list_.Clear();

      // The target keeps its own list object and receives the element references one by one,
      // without going through Convert.
      for ( int i = 0; i < source.Count; i++ )
        target.list_.Add( source.list_[i] );

      target.missingValue_ = source.missingValue_;
    }

    /// <summary>
    /// Clone the data of a <see cref="DFColumn"/> (with a subset) into a
    /// new <c>DFColumn</c>.
    /// </summary>
    /// <param name="source">
    /// The <c>DFColumn</c> from which the data is being cloned.
    /// </param>
    /// <param name="target">
    /// The <c>DFColumn</c> to which the data is being cloned.
    /// </param>
    /// <param name="subset">The subset of this column to clone.</param>
    protected static void SetClone( DFColumn source, DFColumn target, Subset subset )
    {
      target.name_ = source.name_;
      target.label_ = source.label_;
      target.properties_ = source.properties_.Clone() as Dictionary;
      // Replaces the target's list with a new list of the selected elements.
      target.list_ = Functions.SubList( source.list_, subset );
      target.missingValue_ = source.missingValue_;
    }

    #endregion

    /// <summary>
    /// Parses a collection of strings into a column.
    /// </summary>
    /// <param name="data">The strings to be parsed.</param>
    /// <returns>
    /// The parsed data.
    /// </returns>
    /// <remarks>
    /// <para>
    /// The data should be of a string type that can be converted to NMathStats types (numbers,
    /// strings or boolean values).  If the type can't be determined, then the StatsSettings class
    /// is used to set the default type.
    /// </para>
    /// </remarks>
    public static DFColumn Parse( ICollection data )
    {
      return Parse( data, true );
    }

    /// <summary>
    /// Parses a collection of strings into a data column.
    /// </summary>
    /// <param name="data">The strings to be parsed.</param>
    /// <param name="parse">Specify whether or not parse the column to int,
    /// double or bool.</param>
    /// <returns>
    /// The parsed data.
    /// </returns>
    public static DFColumn Parse( ICollection data, bool parse )
    {
      return Parse( data, true, null, parse );
    }

    /// <summary>
    /// Parses a collection of strings into a data column with the given header.
    /// </summary>
    /// <param name="data">The strings to be parsed.</param>
    /// <param name="headerName">The name of the parsed DFColumn.</param>
    /// <returns>
    /// The parsed data.
    /// </returns>
    public static DFColumn Parse( ICollection data, string headerName )
    {
      return Parse( data, headerName, true );
    }

    /// <summary>
    /// Parses a collection of strings into a data column with the given header.
    /// </summary>
    /// <param name="data">The strings to be parsed.</param>
    /// <param name="headerName">The name of the parsed DFColumn.</param>
    /// <param name="parse">Specify whether or not parse the column to int,
    /// double or bool.</param>
    /// <returns>
    /// The parsed data.
    /// </returns>
    public static DFColumn Parse( ICollection data, string headerName, bool parse )
    {
      return Parse( data, false, headerName, parse );
    }

    /// <summary>
    /// Parse a <see cref="DataColumn"/> to <see cref="DFColumn"/>.
    /// </summary>
    /// <param name="column">The <c>DataColumn</c>.</param>
    /// <returns>An empty <c>DFColumn</c> with the same type.</returns>
    public static DFColumn Parse( DataColumn column )
    {
      if ( column.DataType == typeof( double ) || column.DataType == typeof( float ) )
        return new DFNumericColumn( column.ColumnName );
      else if ( column.DataType == typeof( short ) || column.DataType == typeof( int ) || column.DataType == typeof( ushort ) )
        return new DFIntColumn( column.ColumnName );
      else if ( column.DataType == typeof( DateTime ) )
        return new DFDateTimeColumn( column.ColumnName );
      else if ( column.DataType == typeof( bool ) )
        return new DFBoolColumn( column.ColumnName );
      else if ( column.DataType == typeof( string ) )
        return new DFStringColumn( column.ColumnName );
      else
        return new DFGenericColumn( column.ColumnName );
    }

    #region Internal Methods
    internal static DFColumn Parse( ICollection data, bool hasHeader, string headerName, bool parse )
    {
      // Overloads that have no explicit header name use the first string as the column name, and
      // it is removed from the data.
      string[] col = StringArray.ToArray( data );
      string name = headerName;
      if ( hasHeader )
      {
        name = StringArray.TrimFront( ref col );
      }

      // The array is sized from data.Count, which can exceed col.Length by one when a header was
      // removed. Only the first col.Length entries are used.
      bool[] missing = new bool[data.Count];
      for ( int i = 0; i < col.Length; i++ )
      {
        missing[i] = StatsSettings.ParseAsMissing( col[i] );
      }

      // Tries the narrowest type first: int, then double, then bool. A conversion failure on any
      // element abandons that type, and the next one starts over from the beginning. Example:
      // {"1", "2.5"} fails as int and becomes a double column.
      if ( parse )
      {
        try
        {
          DFIntColumn intCol = new DFIntColumn( name );
          for ( int i = 0; i < col.Length; i++ )
          {
            if ( missing[i] )
            {
              intCol.Add( intCol.MissingValue );
            }
            else
            {
              intCol.Add( col[i] );
            }
          }
          return intCol;
        }
        catch ( Exception )
        {
        }

        try
        {
          DFNumericColumn numCol = new DFNumericColumn( name );
          for ( int i = 0; i < col.Length; i++ )
          {
            if ( missing[i] )
            {
              numCol.Add( numCol.MissingValue );
            }
            else
            {
              numCol.Add( col[i] );
            }
          }
          return numCol;
        }
        catch ( Exception )
        {
        }

        try
        {
          DFBoolColumn boolCol = new DFBoolColumn( name );
          for ( int i = 0; i < col.Length; i++ )
          {
            if ( missing[i] )
            {
              boolCol.Add( boolCol.MissingValue );
            }
            else
            {
              boolCol.Add( col[i] );
            }
          }
          return boolCol;
        }
        catch ( Exception )
        {
        }
      }

      // This is the fallback when parsing is off or no typed column accepted every entry. Values
      // are kept as text, and missing entries use the string missing marker.
      DFStringColumn stringCol = new DFStringColumn( name );
      for ( int i = 0; i < col.Length; i++ )
      {
        if ( missing[i] )
        {
          stringCol.Add( stringCol.MissingValue );
        }
        else
        {
          stringCol.Add( col[i] );
        }
      }
      return stringCol;
    }
    #endregion
  }
}
