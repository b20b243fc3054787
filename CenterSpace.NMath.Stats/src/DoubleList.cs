using System;
using System.Collections;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// A growable list of doubles, the double twin of <see cref="IntList"/>.
  /// </summary>
  [Serializable]
  internal class DoubleList
  {
    const int DEFAULT_CAPACITY = 16;

    private double[] m_array;
    private int m_count;

    internal DoubleList()
    {
      m_array = new double[DEFAULT_CAPACITY];
    }

    internal int Count
    {
      get { return m_count; }
    }

    /// <summary>
    /// Gets and sets the number of slots; it cannot be set below Count.
    /// </summary>
    internal int Capacity
    {
      get { return m_array.Length; }
      set
      {
        if ( value < m_count )
          throw new ArgumentOutOfRangeException( "value", "Capacity cannot be less than Count." );
        double[] a = new double[value];
        Array.Copy( m_array, 0, a, 0, m_count );
        m_array = a;
      }
    }

    /// <summary>
    /// Gets the element at the given index, boxed.
    /// </summary>
    internal object this[int index]
    {
      get
      {
        if ( index < 0 || index >= m_count )
          throw new ArgumentOutOfRangeException( "index" );
        return m_array[index];
      }
    }

    internal int Add( double d )
    {
      if ( m_count == m_array.Length )
        Capacity = Math.Max( DEFAULT_CAPACITY, 2 * m_array.Length );
      m_array[m_count] = d;
      return m_count++;
    }

    internal double[] ToArray()
    {
      double[] a = new double[m_count];
      Array.Copy( m_array, 0, a, 0, m_count );
      return a;
    }
  }
}
