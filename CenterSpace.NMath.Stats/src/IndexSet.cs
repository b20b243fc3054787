using System;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// A list of indices collected in order, with an initial capacity.
  /// </summary>
  internal class IndexSet
  {
    private IntList list_;

    internal IndexSet( int capacity )
    {
      list_ = new IntList( Math.Max( capacity, 1 ) );
    }

    internal void Add( int index )
    {
      list_.Add( index );
    }

    internal int[] ToArray()
    {
      return list_.ToArray();
    }
  }
}
