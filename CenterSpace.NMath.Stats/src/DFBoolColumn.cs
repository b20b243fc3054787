using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Class DFBoolColumn represents a column of logical values in a <see cref="DataFrame"/>.
  /// A missing entry is held as null.
  /// </summary>
  [Serializable]
  public class DFBoolColumn : DFColumn, ISerializable
  {
    /// <summary>
    /// Constructs an empty column for cloning; SetClone fills in the rest.
    /// </summary>
    protected DFBoolColumn()
      : base()
    {
    }

    /// <summary>
    /// Constructs an empty column with the given name.
    /// </summary>
    /// <param name="name">The column name.</param>
    public DFBoolColumn( string name )
      : base( name )
    {
      missingValue_ = null;
    }

    /// <summary>
    /// Deserialization constructor.
    /// </summary>
    protected DFBoolColumn( SerializationInfo info, StreamingContext context )
      : base( info, context )
    {
      list_.AddRange( (object[])info.GetValue( valuesName_, typeof( object[] ) ) );
      missingValue_ = null;
    }

    /// <summary>
    /// Gets the type of the column elements: bool.
    /// </summary>
    public override Type ColumnType
    {
      get { return typeof( bool ); }
    }

    /// <summary>
    /// Creates a deep copy of this column.
    /// </summary>
    public override object Clone()
    {
      DFBoolColumn result = new DFBoolColumn();
      DFColumn.SetClone( this, result );
      return result;
    }

    /// <summary>
    /// Converts an object ("true", "false", a bool) to a boxed bool; null stays null (missing).
    /// </summary>
    /// <exception cref="FormatException">A string that is neither "true" nor "false".</exception>
    public override object Convert( object obj )
    {
      if ( obj == null )
        return null;
      return System.Convert.ToBoolean( obj );
    }

    /// <summary>
    /// Serializes this column.
    /// </summary>
    public override void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      base.GetObjectData( info, context );
      info.AddValue( valuesName_, list_.ToArray() );
    }

    /// <summary>
    /// Returns true if the element at the given position is missing (null).
    /// </summary>
    public override bool IsMissing( int i )
    {
      return list_[i] == null;
    }

    /// <summary>
    /// Returns a new column holding the elements at the positions of the subset.
    /// </summary>
    public override IDFColumn SubColumn( Subset subset )
    {
      DFBoolColumn result = new DFBoolColumn();
      DFColumn.SetClone( this, result, subset );
      return result;
    }
  }
}
