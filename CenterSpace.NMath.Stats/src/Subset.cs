using System;
using System.Collections;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Class Subset is an ordered list of integer indices, used to select rows or columns of a
  /// data frame and elements of a column.
  /// </summary>
  [Serializable]
  public class Subset : ICloneable
  {
    private IntList indices_;

    /// <summary>
    /// Constructs a subset holding the indices 0 to n - 1.
    /// </summary>
    /// <param name="n">The number of indices.</param>
    public Subset( int n )
    {
      indices_ = new IntList( n );
      for ( int i = 0; i < n; i++ )
        indices_.Add( i );
    }

    /// <summary>
    /// Constructs a subset holding the given indices, in the given order.
    /// </summary>
    /// <param name="indices">The indices.</param>
    public Subset( int[] indices )
    {
      indices_ = new IntList( indices );
    }

    /// <summary>
    /// Constructs a subset holding the positions at which the mask is true.
    /// </summary>
    /// <param name="mask">The mask.</param>
    public Subset( bool[] mask )
    {
      indices_ = new IntList();
      for ( int i = 0; i < mask.Length; i++ )
      {
        if ( mask[i] )
          indices_.Add( i );
      }
    }

    /// <summary>
    /// Gets the number of indices in the subset.
    /// </summary>
    public int Length
    {
      get { return indices_.Count; }
    }

    /// <summary>
    /// Gets a copy of the indices in the subset.
    /// </summary>
    public int[] Indices
    {
      get { return indices_.ToArray(); }
    }

    /// <summary>
    /// Gets and sets the index at the given position.
    /// </summary>
    public int this[int i]
    {
      get { return indices_[i]; }
      set { indices_[i] = value; }
    }

    /// <summary>
    /// Removes the given index value from the subset.
    /// </summary>
    /// <param name="index">The index value to remove.</param>
    /// <returns>This subset.</returns>
    public Subset Remove( int index )
    {
      indices_.Remove( index );
      return this;
    }

    /// <summary>
    /// Creates a deep copy of this subset.
    /// </summary>
    /// <returns>The copy.</returns>
    public object Clone()
    {
      return new Subset( Indices );
    }

    /// <summary>
    /// Groups the positions of a factor by level.
    /// </summary>
    /// <param name="f">The factor.</param>
    /// <returns>One subset per level, in level order; element i holds the positions at
    /// level i.</returns>
    public static Subset[] GetGroupings( Factor f )
    {
      IntList[] lists = new IntList[f.NumberOfLevels];
      for ( int i = 0; i < lists.Length; i++ )
        lists[i] = new IntList();
      int[] data = f.Data;
      for ( int r = 0; r < data.Length; r++ )
        lists[data[r]].Add( r );
      Subset[] result = new Subset[lists.Length];
      for ( int i = 0; i < lists.Length; i++ )
        result[i] = new Subset( lists[i].ToArray() );
      return result;
    }

    /// <summary>
    /// Groups the positions of two factors by pairs of levels.
    /// </summary>
    /// <param name="a">The first factor.</param>
    /// <param name="b">The second factor.</param>
    /// <returns>Element [i, j] holds the positions at level i of a and level j of b; empty cells
    /// have length zero.</returns>
    public static Subset[,] GetGroupings( Factor a, Factor b )
    {
      IntList[,] lists = new IntList[a.NumberOfLevels, b.NumberOfLevels];
      for ( int i = 0; i < a.NumberOfLevels; i++ )
        for ( int j = 0; j < b.NumberOfLevels; j++ )
          lists[i, j] = new IntList();
      int[] da = a.Data;
      int[] db = b.Data;
      for ( int r = 0; r < da.Length; r++ )
        lists[da[r], db[r]].Add( r );
      Subset[,] result = new Subset[a.NumberOfLevels, b.NumberOfLevels];
      for ( int i = 0; i < a.NumberOfLevels; i++ )
        for ( int j = 0; j < b.NumberOfLevels; j++ )
          result[i, j] = new Subset( lists[i, j].ToArray() );
      return result;
    }
  }
}
