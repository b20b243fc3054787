using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Class DFGenericColumn represents a column of arbitrary objects in a
  /// <see cref="DataFrame"/>. Missing values are <see cref="StatsSettings.GenericMissingValue"/>.
  /// </summary>
  [Serializable]
  public class DFGenericColumn : DFColumn, ISerializable
  {
    /// <summary>
    /// Constructs an empty column for cloning; SetClone fills in the rest.
    /// </summary>
    protected DFGenericColumn()
      : base()
    {
    }

    /// <summary>
    /// Constructs an empty column with the given name.
    /// </summary>
    /// <param name="name">The column name.</param>
    public DFGenericColumn( string name )
      : base( name )
    {
      missingValue_ = StatsSettings.GenericMissingValue;
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    protected DFGenericColumn( SerializationInfo info, StreamingContext context )
      : base( info, context )
    {
      list_.AddRange( (object[])info.GetValue( valuesName_, typeof( object[] ) ) );
      missingValue_ = info.GetValue( missingValueName_, typeof( object ) );
    }

    /// <summary>
    /// Gets the type of the column elements: object.
    /// </summary>
    public override Type ColumnType
    {
      get { return typeof( object ); }
    }

    /// <summary>
    /// Creates a deep copy of this column.
    /// </summary>
    public override object Clone()
    {
      DFGenericColumn result = new DFGenericColumn();
      DFColumn.SetClone( this, result );
      return result;
    }

    /// <summary>
    /// Serializes this column.
    /// </summary>
    public override void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      base.GetObjectData( info, context );
      info.AddValue( valuesName_, list_.ToArray() );
      info.AddValue( missingValueName_, missingValue_ );
    }

    /// <summary>
    /// Returns true if the element at the given position equals the missing value.
    /// </summary>
    public override bool IsMissing( int i )
    {
      return Object.Equals( list_[i], missingValue_ );
    }

    /// <summary>
    /// Returns a new column holding the elements at the positions of the subset.
    /// </summary>
    public override IDFColumn SubColumn( Subset subset )
    {
      DFGenericColumn result = new DFGenericColumn();
      DFColumn.SetClone( this, result, subset );
      return result;
    }
  }
}
