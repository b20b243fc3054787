using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Class DFIntColumn represents a column of int values in a <see cref="DataFrame"/>.
  /// Missing values are <see cref="StatsSettings.IntegerMissingValue"/>, Int32.MinValue by
  /// default.
  /// </summary>
  [Serializable]
  public class DFIntColumn : DFColumn, ISerializable
  {
    #region Constructors

    /// <summary>
    /// Constructs an empty column for cloning; SetClone fills in the rest.
    /// </summary>
    protected DFIntColumn()
      : base()
    {
    }

    /// <summary>
    /// Constructs an empty column with the given name.
    /// </summary>
    /// <param name="name">The column name.</param>
    public DFIntColumn( string name )
      : base( name )
    {
      missingValue_ = StatsSettings.IntegerMissingValue;
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    protected DFIntColumn( SerializationInfo info, StreamingContext context )
      : base( info, context )
    {
      list_.AddRange( (int[])info.GetValue( valuesName_, typeof( int[] ) ) );
      missingValue_ = info.GetInt32( missingValueName_ );
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Gets the type of the column elements: int.
    /// </summary>
    public override Type ColumnType
    {
      get { return typeof( int ); }
    }

    /// <summary>
    /// Gets and sets the element at the given position.
    /// </summary>
    public new int this[int index]
    {
      get { return (int)base[index]; }
      set { base[index] = value; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Creates a deep copy of this column.
    /// </summary>
    public override object Clone()
    {
      DFIntColumn result = new DFIntColumn();
      DFColumn.SetClone( this, result );
      return result;
    }

    /// <summary>
    /// Converts an object to a boxed int. A string must hold an integer ("2.5" is rejected).
    /// </summary>
    /// <exception cref="FormatException">A string that is not an integer.</exception>
    public override object Convert( object obj )
    {
      return System.Convert.ToInt32( obj );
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
    /// Returns true if the element at the given position equals the missing value.
    /// </summary>
    public override bool IsMissing( int i )
    {
      return list_[i].Equals( missingValue_ );
    }

    /// <summary>
    /// Returns a new column holding the elements at the positions of the subset.
    /// </summary>
    public override IDFColumn SubColumn( Subset subset )
    {
      DFIntColumn result = new DFIntColumn();
      DFColumn.SetClone( this, result, subset );
      return result;
    }

    /// <summary>
    /// Returns the element at the given position formatted with
    /// <see cref="StatsSettings.IntegerFormat"/>, or the string missing value.
    /// </summary>
    public override string ToString( int index )
    {
      if ( IsMissing( index ) )
        return StatsSettings.StringMissingValue;
      return this[index].ToString( StatsSettings.IntegerFormat );
    }

    #endregion Methods
  }
}
