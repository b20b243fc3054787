/*
 * A growable list of strings backed by an array that doubles when full; slots past the count are
 * spare. Each change to the contents bumps a version counter. An enumerator records that counter
 * when it is created, and its MoveNext throws once the list has changed. Synchronized and ReadOnly
 * return subclasses built through a protected constructor that gives them no array of their own.
 * These subclasses forward each overridden member to the wrapped list, either under a lock on its
 * SyncRoot or by throwing on any change. The non-generic IList and ICollection members cast to
 * string and call the typed members.
 */
using System;
using System.Collections;

namespace CenterSpace.NMath.Stats {
    #region internal class StringList

    // a descendent of object class
    [Serializable()]
    internal class StringList : IList, ICloneable {
        #region member vars

        /// <summary>
        /// Capacity for the default constructor, and the size that Clear and a zero Capacity fall
        /// back to.
        /// </summary>
        private const int DEFAULT_CAPACITY = 16;
        /// <summary>
        /// Items live in positions 0..m_count-1; the positions from m_count onward hold no items.
        /// </summary>
        private string[] m_array;
        private int m_count = 0;
        /// <summary>
        /// Marked NonSerialized, so a deserialized list starts its version from 0. Enumerators
        /// compare against this value to detect changes.
        /// </summary>
        [NonSerialized]
        private int m_version = 0;

        /// <summary>
        /// Copies exactly Count items through the virtual CopyTo, so it also works on the wrappers.
        /// </summary>
        internal string[] ToArray() {
            string[] x = new string[Count];
            CopyTo(x);
            return x;
        }
        #endregion

        #region synchronized and readonly decorators
        /// <summary>
        /// Its single value only selects the protected constructor used by the wrappers.
        /// </summary>
        protected enum Tag {
            Default
        }

        // Returns a thread-safe wrapper around the given list
        internal static StringList Synchronized(StringList list) {
            if (list == null)
                throw new ArgumentNullException("list");
            return new SyncStringList(list);
        }

        // Returns a read-only wrapper around the given list
        internal static StringList ReadOnly(StringList list) {
            if (list == null)
                throw new ArgumentNullException("list");
            return new ReadOnlyStringList(list);
        }

        // thread-safe wrapper
        private class SyncStringList : StringList {
            private StringList m_collection;
            private object m_root;
            internal SyncStringList(StringList list)
                : base(Tag.Default) {
                // The lock object is taken once from the wrapped list. For a plain StringList that
                // is the list itself, so code that locks the list directly is serialized with this
                // wrapper.
                m_root = list.SyncRoot;
                m_collection = list;
            }

            internal override void CopyTo(string[] array) {
                lock (m_root)
                    m_collection.CopyTo(array);
            }

            internal override void CopyTo(string[] array, int start) {
                lock (m_root)
                    m_collection.CopyTo(array, start);
            }

            public override int Count {
                get {
                    lock (m_root)
                        return m_collection.Count;
                }
            }

            public override bool IsSynchronized {
                get { return true; }
            }

            public override object SyncRoot {
                get { return m_root; }
            }

            internal override string this[int i] {
                get {
                    lock (m_root)
                        return m_collection[i];
                }
                set {
                    lock (m_root)
                        m_collection[i] = value;
                }
            }

            internal override int Add(string x) {
                lock (m_root)
                    return m_collection.Add(x);
            }

            public override void Clear() {
                lock (m_root)
                    m_collection.Clear();
            }

            internal override bool Contains(string x) {
                lock (m_root)
                    return m_collection.Contains(x);
            }

            internal override int IndexOf(string x) {
                lock (m_root)
                    return m_collection.IndexOf(x);
            }

            internal override void Insert(int pos, string x) {
                lock (m_root)
                    m_collection.Insert(pos, x);
            }

            internal override void Remove(string x) {
                lock (m_root)
                    m_collection.Remove(x);
            }

            internal override void RemoveAt(int pos) {
                lock (m_root)
                    m_collection.RemoveAt(pos);
            }

            /// <summary>
            /// These two properties are read without the lock.
            /// </summary>
            public override bool IsFixedSize {
                get { return m_collection.IsFixedSize; }
            }

            public override bool IsReadOnly {
                get { return m_collection.IsReadOnly; }
            }

            /// <summary>
            /// Only creating the enumerator is under the lock. The enumerator walks the wrapped
            /// list directly, and its MoveNext runs unlocked and throws if the list has changed.
            /// </summary>
            internal override StringList.IStringListEnumerator GetEnumerator() {
                lock (m_root)
                    return m_collection.GetEnumerator();
            }

            internal override int Capacity {
                get {
                    lock (m_root)
                        return m_collection.Capacity;
                }
                set {
                    lock (m_root)
                        m_collection.Capacity = value;
                }
            }

            internal override int AddRange(StringList x) {
                lock (m_root)
                    return m_collection.AddRange(x);
            }
            internal override int AddRange(string[] x) {
                lock (m_root)
                    return m_collection.AddRange(x);
            }
        }

        private class ReadOnlyStringList : StringList {
            private StringList m_collection;
            internal ReadOnlyStringList(StringList list)
                : base(Tag.Default) {
                // Reads go through to the live list, so later changes made through the original
                // reference are visible here.
                m_collection = list;
            }
            internal override void CopyTo(string[] array) {
                m_collection.CopyTo(array);
            }
            internal override void CopyTo(string[] array, int start) {
                m_collection.CopyTo(array, start);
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

            internal override string this[int i] {
                get { return m_collection[i]; }
                // Each member that would change the list throws NotSupportedException; reads,
                // CopyTo and enumeration pass through.
                set {
                    throw new NotSupportedException(
                        "This is a Read Only Collection and can not be modified");
                }
            }

            internal override int Add(string x) {
                throw new NotSupportedException(
                    "This is a Read Only Collection and can not be modified");
            }

            public override void Clear() {
                throw new NotSupportedException(
                    "This is a Read Only Collection and can not be modified");
            }

            internal override bool Contains(string x) {
                return m_collection.Contains(x);
            }

            internal override int IndexOf(string x) {
                return m_collection.IndexOf(x);
            }

            internal override void Insert(int pos, string x) {
                throw new NotSupportedException(
                    "This is a Read Only Collection and can not be modified");
            }

            internal override void Remove(string x) {
                throw new NotSupportedException(
                    "This is a Read Only Collection and can not be modified");
            }

            internal override void RemoveAt(int pos) {
                throw new NotSupportedException(
                    "This is a Read Only Collection and can not be modified");
            }

            public override bool IsFixedSize {
                // Reports a fixed size whatever the wrapped list says, since no member of this
                // wrapper can add or remove.
                get { return true; }
            }

            public override bool IsReadOnly {
                get { return true; }
            }

            internal override StringList.IStringListEnumerator GetEnumerator() {
                return m_collection.GetEnumerator();
            }

            internal override int Capacity {
                get { return m_collection.Capacity; }
                set {
                    throw new NotSupportedException(
                        "This is a Read Only Collection and can not be modified");
                }
            }

            internal override int AddRange(StringList x) {
                throw new NotSupportedException(
                    "This is a Read Only Collection and can not be modified");
            }

            internal override int AddRange(string[] x) {
                throw new NotSupportedException(
                    "This is a Read Only Collection and can not be modified");
            }
        }

        // Wraps an IEnumerator and makes it strongly the IEnumerator interface
        private class Enumerator : IEnumerator, StringList.IStringListEnumerator {
            private StringList m_collection;
            private int m_index;
            private int m_version;

            #region Constructor
            // Construct a StringListEnumerator
            internal Enumerator(StringList tc) {
                m_collection = tc;
                // Starts before the first element, so the first MoveNext lands on index 0.
                m_index = -1;
                // Records the list's version now; any later change to the list makes MoveNext
                // throw.
                m_version = tc.m_version;
            }
            #endregion

            #region IEnumerator
            // Return the current element
            public string Current {
                get {
                    // Goes through the list's validating indexer, so reading Current before the
                    // first MoveNext or after the end throws ArgumentOutOfRangeException. It does
                    // not check the version.
                    return m_collection[m_index];
                }
            }


            // Move to the next element
            public bool MoveNext() {
                if (m_version != m_collection.m_version)
                    throw new InvalidOperationException(
                        "Collection was modified; enumeration operation may not execute.");
                ++m_index;
                // Returns false once the index reaches Count; further calls keep incrementing and
                // keep returning false.
                return (m_index < m_collection.Count) ? true : false;
            }

            // Reset to the first element
            public void Reset() {
                // The stored version is not refreshed, so after a change the enumerator still
                // throws.
                m_index = -1;
            }
            #endregion

            object IEnumerator.Current {
                get { return Current; }
            }
        }

        #endregion

        #region Construction

        // Construct default list
        internal StringList()
            : base() {
            m_array = new string[DEFAULT_CAPACITY];
        }

        // Construct given a capacity
        internal StringList(int capacity)
            : base() {
            // A capacity of 0 gives an empty array; the first Add then jumps to DEFAULT_CAPACITY
            // through EnsureCapacity.
            m_array = new string[capacity];
        }

        // Construct given a TypedCollection
        internal StringList(StringList c)
            : this(c.Count) {
            // AddRange grows whenever the result would reach capacity, so the array is doubled at
            // once: copying 5 items leaves a capacity of 10.
            AddRange(c);
        }

        // Construct given a normal Array
        internal StringList(string[] a)
            : this(a.Length) {
            AddRange(a);
        }

        // for creating Synchronized and ReadOnly wrappers with no backingstore
        protected StringList(Tag t) : base() {
            // Wrappers keep no array, so each base member that reads or writes this object's
            // m_array is overridden in both wrappers.
            m_array = null;
        }
        #endregion

        #region Generic and ICollection methods
        // Gets the number of elements actually contained in the list
        public virtual int Count {
            get { return m_count; }
        }

        // Copies the entire TypedCollection to a compatible one_dimensional Array, 
        //       starting at the beginning of the target array. 
        internal virtual void CopyTo(string[] array) {
            CopyTo(array, 0);
        }

        // Copies the entire TypedCollection to a compatible one_dimensional Array, 
        //       starting at the specified index of the target array. 
        internal virtual void CopyTo(string[] array, int start) {
            // Items fit when Count <= array length - start. For example, 3 items fit into a 5-slot
            // array at start 2 but throw at start 3.
            if (m_count > array.GetUpperBound(0) + 1 - start)
                throw new ArgumentException("Destination array was not long enough.");
            Array.Copy(m_array, 0, array, start, m_count);
        }

        // Gets a value indicating whether the collection is synchronized (thread-safe). 
        public virtual bool IsSynchronized {
            // Array.IsSynchronized is false for plain arrays, so an unwrapped list reports false.
            get { return m_array.IsSynchronized; }
        }

        // Gets an object that can be used to synchronize the collection. 
        public virtual object SyncRoot {
            // The list itself is the lock object, which SyncStringList then takes over as its
            // root.
            get { return this; }
        }

        // Gets or sets an element at the given index
        internal virtual string this[int index] {
            get {
                ValidateIndex(index);
                return m_array[index];
            }
            set {
                ValidateIndex(index);
                // Assignment counts as a change and makes live enumerators throw on their next
                // MoveNext.
                ++m_version;
                m_array[index] = value;
            }
        }

        // Adds an element to the end of the list, returns position
        internal virtual int Add(string item) {
            // Grows only when full, and EnsureCapacity doubles, so the 17th Add to a default list
            // raises the capacity to 32.
            if (m_count == m_array.Length)
                EnsureCapacity(m_count + 1);
            m_array[m_count] = item;
            ++m_version;
            // The post-increment returns the new item's index, which is the count before the add.
            return m_count++;
        }

        // Removes all elements from the list
        public virtual void Clear() {
            ++m_version;
            // Swaps in a fresh default-size array instead of clearing the old one, so a large
            // capacity is dropped.
            m_array = new string[DEFAULT_CAPACITY];
            m_count = 0;
        }

        // Creates a shallow copy of the list.
        public virtual object Clone() {
            lock (SyncRoot) {
                // The copy's array is exactly Count long, so its count equals its array length.
                // The string references are shared, and the version is carried over.
                StringList newColl = new StringList(Count);
                CopyTo(newColl.m_array);
                newColl.m_count = newColl.m_array.Length;
                newColl.m_version = m_version;
                return newColl;
            }
        }

        // Determines whether a given string is in the list
        internal virtual bool Contains(string item) {
            // Scans only the first m_count slots and compares with each stored string's Equals, an
            // ordinal value comparison.
            for (int index = 0; index != m_count; ++index)
                if (m_array[index].Equals(item))
                    return true;
            return false;
        }

        // Returns the index of a given member.  Returns -1 if not found.
        internal virtual int IndexOf(string item) {
            for (int i = 0; i != m_count; ++i)
                if (m_array[i].Equals(item))
                    return i;
            return -1;
        }

        // Inserts an element into the list at a given index.
        internal virtual void Insert(int index, string item) {
            // Passing true allows index == Count, which appends at the end.
            ValidateIndex(index, true);	// throws

            if (m_count == m_array.Length)
                EnsureCapacity(m_count + 1);

            if (index < m_count) {
                // Array.Copy handles the overlap when shifting the tail one slot right to open
                // position index.
                Array.Copy(m_array, index, m_array, index + 1, m_count - index);
            }

            m_array[index] = item;
            ++m_count;
            ++m_version;
        }

        // Removes the first occurrence of a given string
        internal virtual void Remove(string item) {
            int i = IndexOf(item);
            // A string that is not in the list raises ArgumentException; otherwise the first
            // occurrence is removed.
            if (i < 0)
                throw new ArgumentException("Cannot remove the specified item because it was not found in the specified Collection.");
            ++m_version;
            RemoveAt(i);
        }

        // Removes an element at a given index
        internal virtual void RemoveAt(int index) {
            ValidateIndex(index);	// throws if invalid

            // Decrementing first makes m_count the index of the old last slot, which is used below
            // both for the tail length and for the slot to clear.
            --m_count;

            if (index < m_count) {
                Array.Copy(m_array, index + 1, m_array, index, m_count - index);
            }

            string[] sa = new string[1];
            // Copies a null from a one-element array into the freed last slot, so the array no
            // longer refers to the string that used to sit there.
            Array.Copy(sa, 0, m_array, m_count, 1);
            ++m_version;
        }

        #endregion

        #region custom section
        // Is the list Fixed Size?  yes/no
        public virtual bool IsFixedSize {
            get { return false; }
        }

        // Is the list read only?
        public virtual bool IsReadOnly {
            get { return false; }
        }

        // Gets an enumerator over this list
        internal virtual IStringListEnumerator GetEnumerator() {
            return new Enumerator(this);
        }

        // Gets or sets the capacity of this list.  
        //  This value indicates the internal capacity of the ArrayList and
        // not the actual number of elements.
        internal virtual int Capacity {
            get { return m_array.Length; }
            set {
                // A request below the count is raised to the count. A value of 0, which is
                // possible only on an empty list, gives a DEFAULT_CAPACITY array instead of an
                // empty one, so TrimToSize on an empty list leaves 16 slots.
                if (value < m_count)
                    value = m_count;

                if (value != m_array.Length) {
                    if (value > 0) {
                        string[] temp = new string[value];
                        Array.Copy(m_array, temp, m_count);
                        m_array = temp;
                    }
                    else {
                        m_array = new string[DEFAULT_CAPACITY];
                    }
                }
            }
        }

        // Copies all the elements of a given collection to the end of the list
        internal virtual int AddRange(StringList x) {
            int n = x.Count;
            // The >= test grows even when the new items would exactly fill the array: 10 items at
            // capacity 16 plus 6 more doubles the capacity to 32.
            if (m_count + n >= m_array.Length)
                EnsureCapacity(m_count + n);

            // Uses x's virtual CopyTo, so a wrapper works as the source.
            x.CopyTo(m_array, m_count);
            m_count += n;
            ++m_version;

            return m_count;
        }

        // Copies all the elements of a given array to the end of the list
        internal virtual int AddRange(string[] x) {
            if (m_count + x.Length >= m_array.Length)
                EnsureCapacity(m_count + x.Length);

            Array.Copy(x, 0, m_array, m_count, x.Length);
            m_count += x.Length;
            ++m_version;

            return m_count;
        }

        // Sets the capacity of this list to the size of the list.  
        // This method can be used to minimize a list's memory overhead 
        // if no new elements will be added to the list. 
        internal virtual void TrimToSize() {
            Capacity = m_count;
        }
        #endregion

        #region helper methods

        private void ValidateIndex(int i) {
            ValidateIndex(i, false);	// default to false
        }

        private void ValidateIndex(int i, bool allowEqualEnd) {
            // max is the last valid index, or Count itself when an insert is allowed at the end.
            int max = (allowEqualEnd) ? (m_count) : (m_count - 1);
            if (i < 0 || i > max)
                throw new ArgumentOutOfRangeException(
                    "Index was out of range.  Must be non-negative and less than the size of the collection.",
                    (object)i, "Specified argument was out of the range of valid values.");
        }

        private void EnsureCapacity(int min) {
            // Doubles the current length, or starts at DEFAULT_CAPACITY from an empty array, but
            // never goes below min: capacity 16 with min 40 gives 40.
            int newCAP = (m_array.Length == 0)
                                   ? DEFAULT_CAPACITY : m_array.Length * 2;

            if (newCAP < min)
                newCAP = min;

            Capacity = newCAP;
        }
        #endregion

        #region explicit interface definitions

        void ICollection.CopyTo(Array array, int start) {
            // Casting through object means any array that is not a string[] fails with
            // InvalidCastException.
            CopyTo((string[])(object)array, start);
        }

        object IList.this[int i] {
            get {
                return this[i];
            }
            set {
                // A non-string value fails the cast with InvalidCastException; null passes through
                // as a null string.
                this[i] = (string)value;
            }
        }

        int IList.Add(object x) {
            return Add((string)x);
        }

        bool IList.Contains(object x) {
            return Contains((string)x);
        }

        int IList.IndexOf(object x) {
            return IndexOf((string)x);
        }

        void IList.Insert(int pos, object x) {
            Insert(pos, (string)x);
        }

        void IList.Remove(object x) {
            Remove((string)x);
        }

        void IList.RemoveAt(int pos) {
            RemoveAt(pos);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            // The base GetEnumerator creates an Enumerator, which implements both interfaces, so
            // the cast holds.
            return (IEnumerator)GetEnumerator();
        }
        #endregion

        #region Public Interfaces
        //enumerator interface for caller of list

        internal interface IStringListEnumerator {
            /// <summary>
            /// Typed Current, so callers of GetEnumerator get a string without casting.
            /// </summary>
            string Current { get; }
            bool MoveNext();
            void Reset();
        }
        #endregion
    }
    #endregion
}
