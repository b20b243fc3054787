using System;
using System.Collections;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// An automatically resizing list of integers.
  /// </summary>
  [Serializable]
  internal class IntList : IList, ICloneable
  {
    const int DEFAULT_CAPACITY = 16;

    #region IList support

    internal int[] ToArray() {
      int[] v = new int[Count];
      CopyTo(v);
      return v;
    }

    internal static IntList Synchronized( IntList list ) {
      if ( list == null ) throw new ArgumentNullException("list");
      return new SyncIntList( list );
    }

    internal static IntList ReadOnly( IntList list ) {
      if ( list == null ) throw new ArgumentNullException("list");
      return new ReadOnlyIntList(list);
    }

    #endregion // IList support

    /// <summary>
    /// Constructs an empty list.
    /// </summary>
    internal IntList() {
      // 16 slots, so the first 16 Adds need no reallocation.
      m_array = new int[DEFAULT_CAPACITY];
    }

    internal IntList(int capacity) {
      m_array = new int[capacity];
    }

    /// <summary>
    /// Constructs a list with the values contained in a list.
    /// </summary>
    /// <param name="c">A list of integers.</param>
    internal IntList(IntList c) {
      // Capacity equals c.Count exactly, so AddRange fits the values without growing.
      m_array = new int[c.Count];
      AddRange(c);
    }


    /// <summary>
    /// Constructs a list with the values contained in the given array.
    /// </summary>
    /// <param name="a">A array of integers.</param>
    internal IntList(int[] a) {
      m_array = new int[a.Length];
      AddRange(a);
    }

    /// <summary>
    /// Constructs a list without storage, for use by the wrapper classes.
    /// </summary>
    /// <param name="t"></param>
    protected IntList(Tag t) {
      // A wrapper has no storage of its own. Every member that touches m_array must be overridden
      // to forward to the wrapped list.
      m_array = null;
    }

    // Read-only property describing number of integers in the list.
    public virtual int Count {
      get { return m_count; }
    }

    #region ICollection and IList Methods

    internal virtual void CopyTo(int[] array) {
      CopyTo(array, 0);
    }

    // Copies the entire list to a compatible 1-dimensional array, starting at the specified index of the target array.
    internal virtual void CopyTo(int[] array, int start) {
      // GetUpperBound(0)+1 is the array length. A length-10 array with start 7 has room for 3
      // items.
      if (m_count > (array.GetUpperBound(0)+1-start))
        throw new ArgumentException("Destination array was not long enough.");
      System.Array.Copy(m_array, 0, array, start, m_count);  
    }
    
    // Returns whether list is syncronized or not.
    public virtual bool IsSynchronized {
      get { return m_array.IsSynchronized; }
    }

    // Returns a syncronized access object for this object.
    public virtual Object SyncRoot {
      get { return m_array.SyncRoot; }
    }

    // read/write property giving you array access.
    internal virtual int this[int index] {
      get { ValidateIndex(index); return m_array[index]; }
      // The setter bumps the version, so live enumerators throw on their next MoveNext.
      set { ValidateIndex(index); m_version++; m_array[index] = value; }
    }

    internal virtual int Add(int item) {
      // The array grows only when it is full.
      if (m_count == m_array.Length) EnsureCapacity(m_count+1);
      m_array[m_count] = item;
      m_version++;
      // Returns the index of the new item, then increments the count.
      return m_count++;
    }

    public virtual void Clear() {
      m_version++;
      // Clear allocates a new default-size array rather than keeping the old capacity.
      m_array = new int[DEFAULT_CAPACITY];
      m_count = 0;
    }

    public virtual Object Clone() {
      int[] a = ToArray();
      IntList l = new IntList(a.Length);
      // The clone's capacity equals the count. An empty clone has a zero-length array, which
      // EnsureCapacity grows to 16 on the first Add.
      System.Array.Copy(a, 0, l.m_array, 0, a.Length);
      l.m_count = a.Length;
      l.m_version = m_version;
      return l;
    }

    internal virtual bool Contains(int item) {
      for ( int i = 0; i != m_count; i++)
        if (m_array[i].Equals(item)) return true;
      return false;
    }

    internal virtual int IndexOf(int item) {
      for ( int i = 0; i != m_count; i++)
        if (m_array[i].Equals(item)) return i;
      return -1;
    }

    internal virtual void Insert(int index, int item) {
      // index == Count is allowed here and appends.
      ValidateIndex(index,true);
      if (m_count == m_array.Length) EnsureCapacity(m_count+1);
      if (index < m_count) {
        // Shifts the tail right by one; Array.Copy handles the overlapping ranges.
        System.Array.Copy(m_array, index, m_array, index + 1, m_count - index);
      }
      m_array[index] = item;
      m_count++;
      m_version++;
    }

    internal virtual void Remove(int item) {
      int index = IndexOf(item);
      if (index < 0) throw new ArgumentException("Cannot remove the specified item because it was not found in the specified Collection.");
      m_version++;
      RemoveAt(index);
    }

    internal virtual void RemoveAt(int index) {
      ValidateIndex(index);
      m_count--;
      if (index < m_count) {
        // Shifts the tail left over the removed slot.
        System.Array.Copy(m_array, index+1, m_array, index, m_count - index);
      }
      
      // Zeroes the vacated last slot, at the new m_count.
      int[] temp = new int[1]; 
      System.Array.Copy(temp, 0, m_array, m_count , 1);
      
      m_version++;
    }

    // Returns whether list is of fixed size or not.
    public virtual bool IsFixedSize {
      get { return false; }
    }

    // Returns whether list is read only or not.
    public virtual bool IsReadOnly {
      get { return false; }
    }

    #endregion  // ICollection and IList Methods

    #region IEnumerable Methods (and IEnumerator)

    // Returns an enumerator over the integers in the list.
    internal virtual IIntListEnumerator GetEnumerator() {
      return new Enumerator(this);
    }

    /// <summary>
    /// Defines an enumerator for an IntList.
    /// </summary>
    private class Enumerator: System.Collections.IEnumerator, IIntListEnumerator
    {
      #region Constructors

      // Construct a new Enumerator for given IntList.
      internal Enumerator(IntList tc) {
        m_collection = tc;
        m_index = -1;
        // Snapshot of the version; MoveNext throws if the list has changed since.
        m_version = tc.m_version;
      }

      #endregion

      #region IEnumerator Methods

      // Reset enumerator index.
      public void Reset() { 
        m_index = -1; 
      }

      Object IEnumerator.Current {
        get { return Current; }
      }

      // Get the current element.
      public int Current {
        // Before the first MoveNext, or after the end, the index check in the indexer throws
        // ArgumentOutOfRangeException.
        get { return m_collection[m_index]; }
      }

      // Increment the current position. Returns true if new position is valid.
      public bool MoveNext() {
        if (m_version != m_collection.m_version) 
          throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");      
        m_index++;
        return (m_index < m_collection.Count) ? true : false;
      }
      #endregion // IEnumerator
      
      #region Private Data

      private IntList m_collection;
      private Int32 m_index;
      private Int32 m_version;
      #endregion
    }

    #endregion // IEnumerable Methods

    #region Thread Aware Synchronized Wrapper ( not  composited with )

    /// <summary>
    /// A thread aware implementation of Synchronization class wrapper.
    /// </summary>    
    private class SyncIntList : IntList {
      private IntList m_collection;
      private object m_root;

      internal SyncIntList( IntList list ) :
      base(Tag.Default) {
        // The lock object is captured once here. Other code that locks the same list's SyncRoot
        // serializes with this wrapper.
        m_root  = list.SyncRoot;
        m_collection = list;
      }
      
      #region ICollection and IList Methods
      
      internal override void CopyTo(int[] array) {
        lock (m_root)
          m_collection.CopyTo(array);
      }
      
      internal override void CopyTo(int[] array, int start) {
        lock (m_root)
          m_collection.CopyTo(array, start);   
      }
      
      public override int Count { 
        get { lock (m_root) { return m_collection.Count; } }
      }
      
      public override bool IsSynchronized {
        get { return true; }
      }
      
      public override object SyncRoot {
        get { return m_root; }
      }
      
      internal override int this[int i] {
        get { lock (m_root) { return m_collection[i];} }
        set { lock (m_root) m_collection[i] = value; }
      }

      internal override int Add(int x) {
        lock (m_root) { return m_collection.Add(x); }
      }
      
      public override void Clear() {
        lock (m_root) m_collection.Clear();
      }

      internal override bool Contains(int x) {
        lock (m_root) { return m_collection.Contains(x); }
      }
      
      internal override int IndexOf(int x) {
        lock (m_root) { return m_collection.IndexOf(x); }
      }
      
      internal override void Insert(int pos, int x) {
        lock (m_root) m_collection.Insert(pos,x);
      }
      
      internal override void Remove(int x) {
        lock (m_root) m_collection.Remove(x); 
      }
      
      internal override void RemoveAt(int pos) {
        lock (m_root) m_collection.RemoveAt(pos);
      }
      
      public override bool IsFixedSize {
        get { return m_collection.IsFixedSize; }
      }
      
      public override bool IsReadOnly {
        get { return m_collection.IsReadOnly; }
      }
      #endregion // ICollection and IList Methods
      
      #region IEnumerable Methods (and IEnumerator)
      
      #region IEnumerable methods
      
      internal override IIntListEnumerator GetEnumerator() {    
        // Only the creation of the enumerator is locked; callers must hold SyncRoot while
        // enumerating.
        lock (m_root) { return m_collection.GetEnumerator(); }
      }
      
      #endregion // IEnumerable methods
      
      #endregion // IEnumerable Methods
      
      #region IntList-specific Methods

      internal override int Capacity {
        get { lock (m_root) { return m_collection.Capacity; } }
        set { lock (m_root) m_collection.Capacity = value; }
      }

      internal override int AddRange(IntList x) {
        lock (m_root) { return m_collection.AddRange(x); }
      }
      internal override int AddRange(int[] x) {
        lock (m_root) { return m_collection.AddRange(x); }
      }

      #endregion // IntList-specific Methods            
    }

    /// <summary>
    /// An implmentation of ReadOnlyIntList class.
    /// </summary>
    private class ReadOnlyIntList : IntList {
      private IntList m_collection;

      internal ReadOnlyIntList( IntList list ) :base(Tag.Default){
        // This is a view, not a copy: later changes to the wrapped list show through it.
        m_collection = list;
      }
      
      #region ICollection and IList Methods
      
      internal override void CopyTo(int[] array) {
        m_collection.CopyTo(array);
      }
      
      internal override void CopyTo(int[] array, int start) {
        m_collection.CopyTo(array,start);   
      }
      
      public override int Count { 
        get { return m_collection.Count; }
      }
      
      public override bool IsSynchronized {
        get { return m_collection.IsSynchronized; }
      }
      
      public override object SyncRoot {
        get { return m_collection.SyncRoot; }
      }
      
      internal override int this[int i] {
        get { return m_collection[i]; }
        set { throw new NotSupportedException("This is a Read Only Collection and can not be modified");}
      }
      
      internal override int Add(int x) {
        throw new NotSupportedException("This is a Read Only Collection and can not be modified");
      }
      
      public override void Clear() {
        throw new NotSupportedException("This is a Read Only Collection and can not be modified");
      }
      
      internal override bool Contains(int x) {
        return m_collection.Contains(x);
      }
      
      internal override int IndexOf(int x) {
        return m_collection.IndexOf(x);
      }
      
      internal override void Insert(int pos, int x) {
        throw new NotSupportedException("This is a Read Only Collection and can not be modified");
      }
      
      internal override void Remove(int x) {
        throw new NotSupportedException("This is a Read Only Collection and can not be modified");
      }
      
      internal override void RemoveAt(int pos) {
        throw new NotSupportedException("This is a Read Only Collection and can not be modified");
      }
      
      public override bool IsFixedSize {
        get { return true; }
      }
      
      public override bool IsReadOnly {
        get { return true; }
      }
      #endregion // ICollection and IList Methods
      
      #region IEnumerable Methods (and IEnumerator)
      
      #region IEnumerable methods
      
      internal override IIntListEnumerator GetEnumerator() {    
        return m_collection.GetEnumerator();
      }
      
      #endregion // IEnumerable methods
      
      #endregion // IEnumerable Methods
      
      #region IntList-specific Methods
      
      internal override int Capacity {
        get { return m_collection.Capacity; }
        set { throw new NotSupportedException("This is a Read Only Collection and can not be modified"); }
      }
      
      internal override int AddRange(IntList x) {
        throw new NotSupportedException("This is a Read Only Collection and can not be modified");
      }
      
      internal override int AddRange(int[] x) {
        throw new NotSupportedException("This is a Read Only Collection and can not be modified");
      }
      #endregion // IntList-specific Methods            
    }

    #endregion // Thread Aware Synchronized Wrapper

    #region IntList-specific Methods

    // The Capacity property accesses the "current capacity" or size of the array container.

    internal virtual int Capacity {
      get { return m_array.Length; }
      set {
	      // Capacity is never set below the count, so no values are lost.
	      if (value < m_count) value = m_count;
	      if (value != m_array.Length) {
	        // A request of zero, as when TrimToSize runs on an empty list, gives a default-size
	        // array.
	        if (value > 0) {
	          int[] newarray = new int[value];
	          System.Array.Copy(m_array, newarray, m_count);
	          m_array = newarray;
	        }     
	        else{
	          m_array = new int[ DEFAULT_CAPACITY ];
	        }
	      }
      }
    }

    /// <summary>
    /// Adds elements from given list to this dynamic integer list.
    ///  
    /// <para>
    /// These elements are appended at the end of the list in order, beginning 
    /// with index Count and ending with index Count+x.Count.
    /// </para>
    /// 
    /// <para>
    /// This method automatically resizes the list so that it can 
    /// contain all the old elements plus all the new.
    /// </para>
    /// 
    /// <para>
    /// Returns a count of the number of elements in the list after the new
    /// elements were added.
    /// </para>
    /// </summary>
    /// <param name="x">The dynamic integer list to add.</param>
    /// <returns>The number of elements in the list after the new
    /// elements were added.</returns>

    internal virtual int AddRange(IntList x) {
      int[] a = x.ToArray();
      // must do this cause X maybe aliased to this ...
      if (m_count + a.Length >= m_array.Length) EnsureCapacity(m_count+a.Length);
      // Capacity is ensured before the copy, so the destination always has room for x.Count
      // values.
      System.Array.Copy(a, 0, m_array, m_count, a.Length);
      m_count += a.Length;
      m_version ++;
      return m_count;
    }

    /// <summary>
    /// Adds elements from given integer array to this dynamic array.
    ///  
    /// <para>
    /// These elements are appended at the end of the list in order, beginning 
    /// with index Count and ending with index Count+x.Length.
    /// </para>
    /// 
    /// <para>
    /// This method automatically resizes the list so that it can 
    /// contain all the old elements plus all the new.
    /// </para>
    /// 
    /// <para>
    /// Returns a count of the number of integers in the list after the new
    /// integers were added.
    /// </para>
    /// </summary>
    /// <param name="x">The integer array to add.</param>
    /// <returns>The number of elements in the list after the new
    /// elements were added.</returns>

    internal virtual int AddRange(int[] x) {
      // Grows first so the destination has room for all x.Length values.
      if (m_count + x.Length >= m_array.Length) EnsureCapacity(m_count+x.Length);
      System.Array.Copy(x, 0, m_array, m_count, x.Length);
      m_count += x.Length;
      m_version ++;
      return m_count;
    }


    /// <summary>
    /// Resets the capacity of list to the count of the list.
    /// </summary>
    internal virtual void TrimToSize() {
      Capacity = m_count;
    }


    #endregion IntList-specific Methods

    #region Data Members and Helper Methods
    
    // Container of data for vector.
    private int[] m_array;

    // Number of valid integers in this collection.
    private int m_count = 0;

    // Version number of processed data, to track changes.
    [NonSerialized]
    private int m_version = 0;

    void ValidateIndex(int i) {
      ValidateIndex(i, false);
    }
    void ValidateIndex(int i, bool allowEqualEnd) {
      // allowEqualEnd lets Insert use index Count; every other caller needs 0..Count-1.
      int max = (allowEqualEnd) ? (m_count) : (m_count-1);
      if (i < 0 || i > max) {
	      throw new ArgumentOutOfRangeException("Index was out of range.  Must be non-negative and less than the size of the collection.", (Object)i, "Specified argument was out of the range of valid values.");
      }
    }

    void EnsureCapacity(int min) {
       // Capacity doubles, and a zero-length array jumps to 16. A full list of 16 becomes 32,
       // unless min is larger, in which case min is used.
       int newCapacity = m_array.Length == 0 ? DEFAULT_CAPACITY : m_array.Length * 2;
       if (newCapacity < min) newCapacity = min;
       Capacity = newCapacity;
    }

    #endregion
    
    #region IList Adapter Methods
    
    // IList methods.
    void System.Collections.ICollection.CopyTo( System.Array array, int start ) {
      // The cast throws InvalidCastException for any array that is not int[].
      CopyTo((int[])array, start); 
    }
    
    object System.Collections.IList.this[int i] {
      get { return (Object)this[i]; }
      // The unboxing cast throws for anything but a boxed int.
      set { this[i] = (int)value; }
    }
    
    int System.Collections.IList.Add( object x ) {
      return Add((int)x);
    }
    
    bool System.Collections.IList.Contains( object x ) {
      return Contains((int)x);
    }
    
    int System.Collections.IList.IndexOf( object x ) {
      return IndexOf((int)x);
    }
    
    void System.Collections.IList.Insert( int pos, object x ) {
      Insert(pos,(int)x);
    }
    
    void System.Collections.IList.Remove( object x ) {
      Remove((int)x);
    }
    
    void System.Collections.IList.RemoveAt(int pos) {
      RemoveAt(pos);
    }
    #endregion
    
    #region IEnumerable Adapter Methods
    
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator(){
      // The returned Enumerator implements System.Collections.IEnumerator, so this cast holds for
      // the wrappers as well, since they return the wrapped list's enumerator.
      return (System.Collections.IEnumerator)this.GetEnumerator();
    }
    #endregion
    
    
    internal interface IIntListEnumerator 
    {
      int Current { get; }
      bool MoveNext();
      void Reset();
    }    
    
    
    /// <summary>
    /// Tag exists only to select the storage-less constructor used by the wrappers.
    /// </summary>
    protected enum Tag {Default}
  }
}
