/*
 * Static helpers create, copy, fill, convert, slice and compare plain bool arrays. A BoolArray
 * instance wraps one bool array and gives it value-based equality, hashing and ordering, so the
 * array can serve as a hash key or be sorted. Equals, GetHashCode and CompareTo all delegate to
 * the static element-wise helpers.
 */
using System;
using System.Collections;

namespace CenterSpace.NMath.Stats
{
  class BoolArray : IComparable
  {
    /// <summary>
    /// The wrapped array is held by reference, so later changes to it through the caller's array
    /// show through this instance.
    /// </summary>
    private bool[] bArray;

    internal static int Count(bool[] array)
    {
      int count=0;
      for(int i=0; i<array.Length; i++) if(array[i]) count++;
      return count;
    }

    internal static bool Equals(bool[] array1, bool[] array2)
    {
      if (array1.Length != array2.Length) return false;
      for (int i=0; i<array1.Length; i++)
      {
        if (array1[i] != array2[i]) return false;
      }
      return true;
    }

    /// <summary>
    /// Arrays are compared element by element, with false sorting before true, and a shorter array
    /// that is a prefix of a longer one sorts first. For example, [T,F] vs [T,T] gives -1, and [T]
    /// vs [T,F] gives -1.
    /// </summary>
    internal static int Compare(bool[] array1, bool[] array2)
    {
      int size1 = array1.Length;
      int size2 = array2.Length;
      int sizeMin=Math.Min(size1, size2);
      for(int i=0; i<sizeMin; i++)
      {
	      int cmp=array1[i].CompareTo(array2[i]);
	      if (cmp!=0) return cmp;
      }
      if(size1>size2) return 1;
      else if(size1<size2) return -1;
      else return 0;
    }

    internal static bool[] New(int count, bool aBool)
    {
      bool[] bArray = new bool[count];
      // A new bool array already holds all false, so only a true fill needs the extra pass.
      if(aBool==false) return bArray;
      Fill(bArray, aBool);
      return bArray;
    }

    /// <summary>
    /// Each element is judged by its string form. Empty, "F", any-case "FALSE" or "N/A", "." and
    /// "?" become false; anything else goes to System.Convert.ToBoolean, which throws for strings
    /// it cannot parse.
    /// </summary>
    internal static bool[] Convert(ICollection c)
    {
      bool[] bArray = new bool[c.Count];
      IEnumerator ie = c.GetEnumerator();
      for (int i = 0; i < bArray.Length; i++)
      {
        ie.MoveNext();
        string o = ie.Current.ToString();
        if(o==""||o=="F"||o.ToUpper()=="FALSE"||o.ToUpper()=="N/A"||o=="."||o=="?") 
          bArray[i] = false;
        else
          bArray[i] = System.Convert.ToBoolean(ie.Current);
      }
      return bArray;
    }

    /// <summary>
    /// Sets indices from through from+length-1; a range past the end throws
    /// IndexOutOfRangeException.
    /// </summary>
    internal static void Fill(bool[] bArray, int from, int length, bool aBool)
    {
      for (int i = from; i < (from+length); i++) bArray[i] = aBool;
    }

    internal static void Fill(bool[] bArray, bool aBool)
    {
      Fill(bArray, 0, bArray.Length, aBool);
    }

    internal static bool[] Copy(bool[] bArray)
    {
      if (bArray == null) return null;
      bool[] copy = new bool[bArray.Length];
      Array.Copy(bArray, copy, bArray.Length);
      return copy;
    }

    internal static bool[] ToArray(ICollection c)
    {
      bool[] bArray=new bool[c.Count];
      // CopyTo requires the collection's elements to be bool, otherwise it throws.
      c.CopyTo(bArray, 0);
      return bArray;
    }

    internal static bool[] Append(bool[] b1, bool[] b2)
    {
      bool[] b3=new bool[b1.Length+b2.Length];
      Array.Copy(b1, 0, b3, 0, b1.Length);
      Array.Copy(b2, 0, b3, b1.Length, b2.Length);
      return b3;
    }

    /// <summary>
    /// Keeps the first Length-length elements; 5 elements with length 2 keep indices 0 to 2.
    /// </summary>
    internal static bool[] Truncate(bool[] b1, int length)
    {
      bool[] b2 = new bool[b1.Length-length];
      Array.Copy(b1, 0, b2, 0, b2.Length);
      return b2;
    }

    /// <summary>
    /// Drops the first length elements instead; 5 elements with length 2 keep indices 2 to 4.
    /// </summary>
    internal static bool[] TruncateLeft(bool[] b1, int length)
    {
      bool[] b2 = new bool[b1.Length - length];
      Array.Copy(b1, length, b2, 0, b2.Length);
      return b2;
    }

    internal static bool[] SubArray(bool[] bArray, Subset subset)
    {
      bool[] bArray2=new bool[subset.Length];
      int[] index=subset.Indices;
      // Output order follows the subset's index order, and an index may repeat.
      for(int i=0; i<index.Length; i++) bArray2[i]=bArray[index[i]];
      return bArray2;
    }

    /// <summary>
    /// A value of -1 marks the hash as not yet computed; once set, it is not recomputed if the
    /// array changes.
    /// </summary>
    private int hashCode = -1;

    internal BoolArray(bool[] bArray) 
    {
      this.bArray = bArray;
    }

    /// <summary>
    /// When sort is true, the caller's array itself is sorted in place.
    /// </summary>
    internal BoolArray(bool[] bArray, bool sort)
    {
      this.bArray = bArray;
      if (sort) Array.Sort(this.bArray);
    }

    public static implicit operator bool[] (BoolArray boolArray)
    {
      return boolArray.bArray;
    }

    /// <summary>
    /// Maps each element to one char and hashes the resulting string, so arrays that are Equals
    /// always give equal hashes.
    /// </summary>
    public override int GetHashCode()
    {
      if (hashCode == -1)
      {
        char[] cArray = new char[bArray.Length];
        for (int i = 0; i < bArray.Length; i++)
        {
          if (bArray[i]) cArray[i] = '0';
          else cArray[i] = '1';
        }
        hashCode = new string(cArray).GetHashCode();
      }
      return hashCode;
    }

    public override bool Equals(object obj)
    {
      BoolArray bArray2 = obj as BoolArray;
      if (bArray2 == null) return false;
      return Equals(bArray, bArray2.bArray);
    }

    public override string ToString()
    {
      return Functions.ToString(bArray, ",");
    }

    #region IComparable Members

    public int CompareTo(object obj)
    {
      BoolArray bArray2 = obj as BoolArray;
      return Compare(bArray, bArray2.bArray);
    }

    #endregion
  }
}
