using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Class DFNumericColumn represents a column of double values in a <see cref="DataFrame"/>.
  /// Missing values are <see cref="StatsSettings.NumericMissingValue"/>, NaN by default.
  /// </summary>
  [Serializable]
  public class DFNumericColumn : DFColumn, ISerializable
  {
    #region Constructors

    /// <summary>
    /// Constructs an empty column for cloning; SetClone fills in the rest.
    /// </summary>
    protected DFNumericColumn()
      : base()
    {
    }

    /// <summary>
    /// Constructs an empty column with the given name.
    /// </summary>
    /// <param name="name">The column name.</param>
    public DFNumericColumn( string name )
      : base( name )
    {
      missingValue_ = StatsSettings.NumericMissingValue;
    }

    /// <summary>
    /// Constructs a column with the given name and values.
    /// </summary>
    /// <param name="name">The column name.</param>
    /// <param name="data">The values.</param>
    public DFNumericColumn( string name, params double[] data )
      : this( name )
    {
      list_.AddRange( data );
    }

    /// <summary>
    /// Constructs a column with the given name and the values of a vector.
    /// </summary>
    /// <param name="name">The column name.</param>
    /// <param name="data">The values.</param>
    public DFNumericColumn( string name, DoubleVector data )
      : this( name )
    {
      for ( int i = 0; i < data.Length; i++ )
        list_.Add( data[i] );
    }

    /// <summary>
    /// Constructs a column by converting each element of another column to double. Missing
    /// entries of the source become this column's missing value.
    /// </summary>
    /// <param name="name">The column name.</param>
    /// <param name="data">The source column.</param>
    /// <exception cref="InvalidArgumentException">An element cannot be converted.</exception>
    public DFNumericColumn( string name, IDFColumn data )
      : base( name )
    {
      if ( data is DFNumericColumn )
        missingValue_ = data.MissingValue;
      else
        missingValue_ = StatsSettings.NumericMissingValue;
      try
      {
        for ( int i = 0; i < data.Count; i++ )
        {
          if ( data.IsMissing( i ) )
            Add( missingValue_ );
          else
            Add( data[i] );
        }
      }
      catch ( FormatException e )
      {
        throw new InvalidArgumentException( "Could not convert data in column constructor.", e );
      }
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    protected DFNumericColumn( SerializationInfo info, StreamingContext context )
      : base( info, context )
    {
      list_.AddRange( (double[])info.GetValue( valuesName_, typeof( double[] ) ) );
      missingValue_ = info.GetDouble( missingValueName_ );
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets the type of the column elements: double.
    /// </summary>
    public override Type ColumnType
    {
      get { return typeof( double ); }
    }

    /// <summary>
    /// Gets and sets the element at the given position.
    /// </summary>
    public new double this[int index]
    {
      get { return (double)base[index]; }
      set { base[index] = value; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Creates a deep copy of this column.
    /// </summary>
    public override object Clone()
    {
      DFNumericColumn result = new DFNumericColumn();
      DFColumn.SetClone( this, result );
      return result;
    }

    /// <summary>
    /// Converts an object to a boxed double.
    /// </summary>
    /// <exception cref="FormatException">A string that is not a number.</exception>
    /// <exception cref="InvalidCastException">An object that cannot be converted.</exception>
    public override object Convert( object obj )
    {
      return System.Convert.ToDouble( obj );
    }

    /// <summary>
    /// Serializes this column.
    /// </summary>
    public override void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      base.GetObjectData( info, context );
      info.AddValue( valuesName_, ToArray() );
      info.AddValue( missingValueName_, missingValue_ );
    }

    /// <summary>
    /// Returns true if the element at the given position is NaN or equals the missing value.
    /// </summary>
    public override bool IsMissing( int i )
    {
      double value = this[i];
      return Double.IsNaN( value ) || value.Equals( missingValue_ );
    }

    /// <summary>
    /// Returns a new column holding the elements at the positions of the subset.
    /// </summary>
    public override IDFColumn SubColumn( Subset subset )
    {
      DFNumericColumn result = new DFNumericColumn();
      DFColumn.SetClone( this, result, subset );
      return result;
    }

    /// <summary>
    /// Returns the element at the given position formatted with
    /// <see cref="StatsSettings.NumericFormat"/>, or the string missing value.
    /// </summary>
    public override string ToString( int index )
    {
      if ( IsMissing( index ) )
        return StatsSettings.StringMissingValue;
      return this[index].ToString( StatsSettings.NumericFormat );
    }

    /// <summary>
    /// Applies a function to every element, in place.
    /// </summary>
    public DFNumericColumn Transform( NMathFunctions.DoubleUnaryFunction function )
    {
      for ( int i = 0; i < Count; i++ )
        this[i] = function( this[i] );
      return this;
    }

    /// <summary>
    /// Applies a function of each element and a constant, in place.
    /// </summary>
    public DFNumericColumn Transform( NMathFunctions.DoubleBinaryFunction function, double d )
    {
      for ( int i = 0; i < Count; i++ )
        this[i] = function( this[i], d );
      return this;
    }

    /// <summary>
    /// Applies a function of each element and an integer, in place.
    /// </summary>
    public DFNumericColumn Transform( NMathFunctions.DoubleIntFunction function, int x )
    {
      for ( int i = 0; i < Count; i++ )
        this[i] = function( this[i], x );
      return this;
    }

    /// <summary>
    /// Applies a function of each element and the matching vector element, in place.
    /// </summary>
    /// <exception cref="MismatchedSizeException">The lengths differ.</exception>
    public DFNumericColumn Transform( NMathFunctions.DoubleBinaryFunction function, DoubleVector v )
    {
      if ( Count != v.Length )
        throw new MismatchedSizeException( "Apply binary function", Count, v.Length );
      for ( int i = 0; i < Count; i++ )
        this[i] = function( this[i], v[i] );
      return this;
    }

    /// <summary>
    /// Applies a function of each element and the matching element of another column, in place.
    /// </summary>
    /// <exception cref="MismatchedSizeException">The lengths differ.</exception>
    public DFNumericColumn Transform( NMathFunctions.DoubleBinaryFunction function, DFNumericColumn column )
    {
      if ( Count != column.Count )
        throw new MismatchedSizeException( "Apply binary function", Count, column.Count );
      for ( int i = 0; i < Count; i++ )
        this[i] = function( this[i], column[i] );
      return this;
    }

    #endregion Methods
  }
}
