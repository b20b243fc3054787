/*
 * Keeps each distinct key in an IDictionary, a SortedList for the sorted types and a Hashtable
 * otherwise, mapped to an Integer count. Plain sets keep that count at 1, while multiple sets
 * raise it on each repeat add. Counts, Frequencies, TotalCount and the enumerator are all read
 * from these counts. The static set operators first check that both sets share one SetType, then
 * walk the smaller set against the larger. Index-based members work only when the keys are stored
 * in a SortedList and throw otherwise.
 */
using System;
using System.Collections;

namespace CenterSpace.NMath.Stats
{

// A internal set class of hashed or sorted set type (multiple or not multiple set, 
// they are decided by you so there are actually four types) which was much less 
// completed and usually is used by other classes for the concern of efficiency. It 
// is not stable so it is not open to user directly. It could be converted from 
// System.Collections classes as well as other internal sets. Except Count property, 
// there is also a property called TotalCount which make sense only for multiple set. 
// A set could be open to user with great updates by declaring a public class based 
// on this one.

[Serializable()]
internal class Set : ICloneable
{
  #region Internal data members
  /// <summary>
  /// Maps each key to its Integer count; every member casts the values to Integer, so nothing else
  /// may be stored here.
  /// </summary>
  private IDictionary id;
  private bool isSorted;
  private SetType setType;
  private bool isMultiple;
	#endregion
	
	#region Constructors
  private Set(){} // You should decide type when you construct the object

  internal Set(SetType setType)
  {
    this.setType = setType;
    // Both flags come only from setType, so the storage kind and the counting rule are fixed for
    // the life of the set.
    this.isSorted = ((setType == SetType.SortedMultiSet) ||
      (setType == SetType.SortedSet));
    this.isMultiple = ((setType == SetType.SortedMultiSet) ||
      (setType == SetType.HashMultiSet));
    if (isSorted) id = new SortedList();
		else id = new Hashtable();
	}

	internal Set(ICollection c, SetType setType) : this(setType)
  {
    AddRange(c);
	}
	#endregion

	#region Getting or setting
	/// <summary>
	/// Returns the key at that position in sort order, not its count.
	/// </summary>
	internal object this[int index]	// Only available for sorted set
	{
		get
		{
			if (!isSorted) throw new InvalidOperationException("Indexer unavailable "+
				"for Hashed set.");
			return ((SortedList)id).GetKey(index);
		}
	}

	public  object Clone()
	{
		Set newSet = new Set(setType);
		IDictionaryEnumerator enu = id.GetEnumerator();
		while (enu.MoveNext()) newSet.id.Add(enu.Key, ((ICloneable)enu.Value).Clone());
		return newSet;
	}

	internal int[] Counts
	{
		get
		{
      int[] iArray = new int[Count];
      IDictionaryEnumerator enu = id.GetEnumerator();
      int pos = 0;
      while (enu.MoveNext()) iArray[pos++] = ((Integer)enu.Value).IntValue;
      return iArray;
    }
	}

	internal double[] Frequencies
	{
		get
		{
      double[] dArray = new double[Count];
      IDictionaryEnumerator enu = id.GetEnumerator();
      int pos = 0;
      while (enu.MoveNext()) dArray[pos++] = ((Integer)enu.Value).IntValue;
      DoubleArray.ToFrequency(dArray);
      return dArray;
    }
	}

	/// <summary>
	/// iArray holds entry positions in enumeration order; loading them into a sorted plain Set
	/// drops duplicates and sorts them, so one pass can match them from the front. For example
	/// {3,1,3} becomes {1,3} and picks the second and fourth entries; positions past the end never
	/// match.
	/// </summary>
	internal Set Subset(int[] iArray)
	{
		// Make the pointer moving from small to large
		Set pointerSet = new Set(iArray, SetType.SortedSet);
		Set newSet = new Set(setType);
		IDictionaryEnumerator enu = id.GetEnumerator();
		int index = 0;
		while (enu.MoveNext() && pointerSet.Count > 0)
		{
			// pointerSet[0] is always the smallest position not yet taken.
			if (index == (int)pointerSet[0])
			{
				newSet.id.Add(enu.Key, enu.Value);
				((SortedList)pointerSet.id).RemoveAt(0);
			}
			index ++;
		}
		return newSet;
	}

	internal int CountKey(object key)
	{
		object temp = id[key];
		// A missing key reads as null from both dictionary kinds, so it counts as zero.
		if (temp == null) return 0;
		else return ((Integer)temp).IntValue;
	}

	internal ICollection Keys
	{
		get
		{
			return id.Keys;
		}
	}

	internal SortedList ToSortedList()
	{
		if (!isSorted) throw new InvalidOperationException("Invalid accessing SortedList "+
			"when the set is not stored as sorted.");
		return ((SortedList)id).Clone() as SortedList;
	}

	internal Hashtable ToHashtable()
	{
		if (isSorted) throw new InvalidOperationException("Invalid accessing Hashtable "+
			"when the set is not stored as hashed.");
		return ((Hashtable)id).Clone() as Hashtable;
	}
	#endregion

	#region Adding, Removing and Clearing
  /// <summary>
  /// A plain set returns 0 for a duplicate and leaves it out, while a multiple set always returns
  /// 1. AddRange sums these values to report how many items went in.
  /// </summary>
  internal int Add(object obj) // 1 means Add successfully but 0 means not
  {
    object temp;
    if (!isMultiple)
    {
      temp = id[obj];
      if (temp == null) { id.Add(obj, new Integer(1)); return 1; }
      else return 0;
    }
    else
    {
      temp = id[obj];
      if (temp == null) id.Add(obj, new Integer(1));
      else ((Integer)temp).Increment();
      return 1;
    }
  }

  internal int AddRange(ICollection c)
	{
		int count = 0;
		IEnumerator enu = c.GetEnumerator();
		while (enu.MoveNext()) count += Add(enu.Current);
		return count;
	}

	internal void AddRange(Set aSet)
	{
		IDictionaryEnumerator enu = aSet.id.GetEnumerator();
    // A multiple target keeps the source counts, while a plain target adds each key once, so
    // counts collapse to 1.
    if (isMultiple)
    {
      while (enu.MoveNext()) Add(enu.Key, ((Integer)enu.Value).IntValue);
    }
    else
    {
      while (enu.MoveNext()) Add(enu.Key);
    }
	}

	internal void Add(object obj, int times)
	{
		// Non-positive times return before the type check, so a plain set does not throw for them.
		if (times <= 0) return;
		if (!isMultiple) throw new InvalidOperationException("Try to add object "+
			"many times in non-multiple set.");
		object temp = id[obj];
		if (temp == null) id.Add(obj, new Integer(times));
		else ((Integer)temp).Increment(times);
	}

	internal ISetEnumerator GetEnumerator()
	{
		// TotalCount and Count are read now, so the enumerator's frequencies reflect the set as it
		// is at this call.
		return new SetEnum(id.GetEnumerator(), TotalCount, Count);
	}

	internal IDictionaryEnumerator GetDictionaryEnumerator()
	{
		return id.GetEnumerator();
	}

	internal bool Contains(object key)
	{
		return id.Contains(key);
	}

  internal void Remove(object key)
	{
		// Drops the key together with its whole count.
		id.Remove(key);
	}

	internal void RemoveRange(ICollection c)
	{
		foreach(object obj in c) id.Remove(obj);
	}

	internal void RemoveAt(int keyIndex)
	{
		if (!isSorted) throw new InvalidOperationException("RemoveAt unavailable "+
			"for Hashed set.");
		((SortedList)id).RemoveAt(keyIndex);
	}

	internal int IndexOfKey(object key)
	{
		if (!isSorted) throw new InvalidOperationException("IndexOfKey unavailable "+
			"for Hashed set.");
		return ((SortedList)id).IndexOfKey(key);
	}

	internal bool Remove(object key, int times)
	{
		if (times <= 0) return false;
		if (!isMultiple) throw new InvalidOperationException("Try to remove object "
			 + "many times in non-multiple set.");
		int repeat = CountKey(key);
		// If the count would fall to zero or below, the key is removed and true returned. With
		// count 5, times 2 leaves 3 and returns false, while times 5 removes it. An absent key has
		// count 0, so the call also returns true.
		if (repeat <= times)
		{
			Remove(key);
			return true;
		}
		else
		{
			object temp = id[key];
			((Integer)temp).Decrement(times);
			return false;
		}
	}

  internal void Clear()
	{
		id.Clear();
	}
	#endregion

	#region Count and ToString
  internal int Count
  {
    get { return id.Count; }
  }

  internal int TotalCount
  {
    get
    {
      int result = 0;
      IDictionaryEnumerator enu = id.GetEnumerator();
      while (enu.MoveNext()) result += ((Integer)enu.Value).IntValue;
      return result;
    }
  }

  internal string ToString(string linker1, string linker2)
  {
    return "{" + Functions.ToString(id, linker1, linker2, isMultiple) + "}";
  }

  public override string ToString()
  {
    return ToString(",", ":");
  }

	#endregion

	#region Set Operators
	private static void Check(Set set1, Set set2)
	{
		if (set1.setType != set2.setType) throw new ArgumentException("Different type of "+
			"sets when performing set operators.");
	}

  internal static Set Union(Set set1, Set set2)
  {
    Check(set1, set2);
    // Cloning the larger set and merging the smaller keeps the loop short; for multiple sets the
    // counts add, for example 2 and 3 give 5.
    Set bigSet = (set1.Count >= set2.Count) ? set1 : set2;
    Set smallSet = (set1.Count >= set2.Count) ? set2 : set1;
    Set newSet = bigSet.Clone() as Set;
    IDictionaryEnumerator enu = smallSet.id.GetEnumerator();
		while (enu.MoveNext())
    {
      if (newSet.isMultiple)
				newSet.Add(enu.Key, ((Integer)enu.Value).IntValue);
      else
				newSet.Add(enu.Key);
    }
    return newSet;
  }
	
	internal static int UnionSize(Set set1, Set set2)
	{
		Check(set1, set2);
		Set bigSet = (set1.Count >= set2.Count) ? set1 : set2;
		Set smallSet = (set1.Count >= set2.Count) ? set2 : set1;
		IDictionaryEnumerator enu = smallSet.id.GetEnumerator();
		// Counts distinct keys only: the sizes of both sets minus the keys they share.
		int size = set1.Count + set2.Count;
		while (enu.MoveNext()) if (bigSet.Contains(enu.Key)) size -- ;
		return size;
	}

  internal static Set Intersection(Set set1, Set set2)
  {
    Check(set1, set2);
    Set bigSet = (set1.Count >= set2.Count) ? set1 : set2;
    Set smallSet = (set1.Count >= set2.Count) ? set2 : set1;
    Set newSet = new Set(set1.setType);
    IDictionaryEnumerator enu = smallSet.id.GetEnumerator();
		while (enu.MoveNext())
		{
			// The result count is the smaller of the two counts; in plain sets that is 1 when both
			// sets hold the key.
			int times = Math.Min(((Integer)enu.Value).IntValue, bigSet.CountKey(enu.Key));
			if (times > 0)
			{
				if (newSet.isMultiple) newSet.Add(enu.Key, times);
				else newSet.Add(enu.Key);
			}
		}
    return newSet;
  }
	
	internal static int IntersectionSize(Set set1, Set set2)
	{
		Check(set1, set2);
		Set bigSet = (set1.Count >= set2.Count) ? set1 : set2;
		Set smallSet = (set1.Count >= set2.Count) ? set2 : set1;
		IDictionaryEnumerator enu = smallSet.id.GetEnumerator();
		int size = 0;
		while (enu.MoveNext()) if (bigSet.Contains(enu.Key)) size ++ ;
		return size;
	}

	internal static Set Difference(Set set1, Set set2)
	{
		Check(set1, set2);
		// In multiple sets, each count in set2 is subtracted, and keys that reach zero drop out.
		Set newSet = set1.Clone() as Set;
		IDictionaryEnumerator enu = set2.id.GetEnumerator();
		while (enu.MoveNext())
      if (newSet.isMultiple)
				newSet.Remove(enu.Key, ((Integer)enu.Value).IntValue);
      else
				newSet.Remove(enu.Key);
		return newSet;
	}

	internal static int DifferenceSize(Set set1, Set set2)
	{
		Check(set1, set2);
		// Starts from the distinct keys of set1 and removes each key whose count is not above
		// set2's count. For example, set1 {a:3,b:1} minus set2 {a:2,b:4} keeps a and drops b,
		// giving 1.
		int size = set1.Count;
		IDictionaryEnumerator enu = set2.id.GetEnumerator();
		while (enu.MoveNext())
		{
			int count1 = set1.CountKey(enu.Key);
			if (count1 == 0) continue;
			if (set1.CountKey(enu.Key) > ((Integer)enu.Value).IntValue) continue;
			size --;
		}
		return size;
	}
  
  internal static Set SymmetricDifference(Set set1, Set set2)
  {
    return Union(Difference(set1, set2),Difference(set2, set1));
  }

	internal static int SymmetricDifferenceSize(Set set1, Set set2)
	{
		return DifferenceSize(set1, set2) + DifferenceSize(set2, set1);
	}
	#endregion

	private class SetEnum : ISetEnumerator
	{
		private double totalCount;
		private int length;
		private IDictionaryEnumerator en;

		internal SetEnum(IDictionaryEnumerator en, int totalCount, int length)
		{
			this.en = en;
			this.totalCount = totalCount;
			this.length = length;
		}
		
		public void Reset()
		{
			en.Reset();
		}
		
		public bool MoveNext()
		{
			return en.MoveNext();
		}
		
		public object Current
		{
			get
			{
				DictionaryEntry temp = (DictionaryEntry)en.Current;
				int count = ((Integer)temp.Value).IntValue;
				// totalCount is a double, so count/totalCount is a real fraction, for example 2 of
				// 8 gives 0.25.
				return new SetEntry(temp.Key, count, count/totalCount);
			}
		}

		public int Length
		{
			get
			{
				return length;
			}
		}

		public SetEntry SetEntry
		{
			get
			{
				return (SetEntry)Current;
			}
		}
	}
}

}
