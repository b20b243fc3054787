/*
 * Static helpers build, join, filter, split, pad, compare and load or save string arrays. The two
 * splitters skip runs of delimiter characters and trim each piece; Split2 also keeps balanced
 * parenthesized spans intact. ParseStatement builds on Split and SubArray to pull assignment-like
 * statements from text. A StringArray instance wraps one array and gives it value-based equality,
 * hashing and ordering via the static Equals and Compare.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace CenterSpace.NMath.Stats
{
  class StringArray : IComparable
  {
    /// <summary>
    /// Held by reference; the sorting constructor sorts the caller's array in place.
    /// </summary>
    private string[] sArray;

    /// <summary>
    /// Each element is joined to the prefix through string concatenation, so a null element yields
    /// just the prefix.
    /// </summary>
    internal static string[] Paste(string paste, ICollection c)
    {
      StringList sList = new StringList();
      IEnumerator ie = c.GetEnumerator();
      while (ie.MoveNext()) sList.Add(paste + ie.Current);
      return sList.ToArray();
    }

    internal static string[] Paste(ICollection c, string paste)
    {
      StringList sList = new StringList();
      IEnumerator ie = c.GetEnumerator();
      while (ie.MoveNext()) sList.Add(ie.Current + paste);
      return sList.ToArray();
    }

    internal static void Reverse(string [] sArray)
    {
      // The copy is needed because writing from the front in place would overwrite values not yet
      // moved to the back.
      string [] s = Copy(sArray);
      for(int i=0; i<sArray.Length; i++)
      {  
        sArray[i]=s[sArray.Length-i-1];
      }
    }

    internal static string[] Filter(string[] sArray, string filter)
    {
      // These three filter values return the same array instance unfiltered, not a copy.
      if (filter == "" || filter == null || filter == "*") return sArray;
      try
      {
        StringList sList = new StringList();
        for (int i = 0; i < sArray.Length; i++)
        {
          // Regex.Match succeeds on a match anywhere in the string: "^a" on ["ab","ba"] keeps only
          // "ab". An invalid pattern throws inside the try and yields an empty array.
          if (Regex.Match(sArray[i], filter).Success) sList.Add(sArray[i]);
        }
        return sList.ToArray();
      }
      catch (Exception)
      {
        return new string[0];
      }
    }

    /// <summary>
    /// Uses exact ordinal equality, replaces in place and returns how many entries changed.
    /// </summary>
    internal static int Replace(string[] c, string aStr, string bStr)
    {
      int k=0;
      for (int i = 0; i < c.Length; i++)
      {
        if (c[i] == aStr)
        {
          c[i] = bStr;
          k++;
        }
      }
      return k;
    }

    internal static void ToLower(string[] sArray)
    {
      for (int i = 0; i < sArray.Length; i++) sArray[i] = sArray[i].ToLower();
    }

    internal static void ToUpper(string[] sArray)
    {
      for (int i = 0; i < sArray.Length; i++) sArray[i] = sArray[i].ToUpper();
    }

    /// <summary>
    /// Puts the linker only between elements: ["a","b","c"] with "," gives "a,b,c", and an empty
    /// array gives "".
    /// </summary>
    internal static string ToString(string[] sArray, string linker)
    {
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < sArray.Length - 1; i++)
      {
        sb.Append(sArray[i]);
        sb.Append(linker);
      }
      if (sArray.Length > 0) sb.Append(sArray[sArray.Length - 1]);
      return sb.ToString();
    }

    internal static string ToString(string[] sArray)
    {
      return ToString(sArray, ",");
    }

    internal static bool Equals(string[] array1, string[] array2)
    {
      if (array1.Length != array2.Length) return false;
      for (int i = 0; i < array1.Length; i++)
      {
        if (array1[i] != array2[i]) return false;
      }
      return true;
    }

    /// <summary>
    /// Compares element by element with culture-sensitive string.CompareTo; when all shared
    /// positions are equal, the shorter array sorts first.
    /// </summary>
    internal static int Compare(string[] array1, string[] array2)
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
    
    internal static string[] New(int count, string initValue)
    {
      string[] sArray = new string[count];
      for (int i = 0; i < count; i++)
      {
        sArray[i] = initValue;
      }
      return sArray;
    }

    internal static string[] ToArray(ICollection ic)
    {
      string[] sArray = new string[ic.Count];
      IEnumerator ie = ic.GetEnumerator();
      int index = 0;
      while (ie.MoveNext())
      {
        sArray[index++] = ie.Current.ToString();
      }
      return sArray;
    }

    /// <summary>
    /// Skips the first index elements: 5 elements with index 2 give elements 2 to 4.
    /// </summary>
    internal static string[] ToArray(int index, ICollection ic)
    {
      string[] sArray = new string[ic.Count - index];
      IEnumerator ie = ic.GetEnumerator();
      int j = 0;
      int k = 0;
      while (ie.MoveNext())
      {
        if (j++ < index) continue;
        sArray[k++] = ie.Current.ToString();
      }
      return sArray;
    }

    /// <summary>
    /// The result always has length entries; if fewer remain after index, the trailing entries stay
    /// null.
    /// </summary>
    internal static string[] ToArray(int index, int length, ICollection ic)
    {
      string[] sArray = new string[length];
      IEnumerator ie = ic.GetEnumerator();
      int j = 0;
      int k = 0;
      while (ie.MoveNext())
      {
        if (j++ < index) continue;
        if (k == length) break;
        sArray[k++] = ie.Current.ToString();
      }
      return sArray;
    }

    internal static string[] ToArray(double[] dArray, string format)
    {
      string[] sArray = new string[dArray.Length];
      for (int i = 0; i < dArray.Length; i++)
      {
        sArray[i] = Numerics.ToString(dArray[i], format);
      }
      return sArray;
    }

    internal static string[] Merge(string[] s1, string[] s2)
    {
      string[] s1_2=new string[s1.Length+s2.Length];
      Array.Copy(s1, 0, s1_2, 0, s1.Length);
      Array.Copy(s2, 0, s1_2, s1.Length, s2.Length);
      return s1_2;
    }

    /// <summary>
    /// Replaces the caller's array with one lacking the first element and returns that element; an
    /// empty array throws.
    /// </summary>
    internal static string TrimFront(ref string[] s1)
    {
      string element=s1[0];
      string[] s2=new string[s1.Length-1];
      Array.Copy(s1, 1, s2, 0, s2.Length);
      s1=s2;
      return element;
    }

    /// <summary>
    /// Removes and returns the last element, replacing the caller's array reference.
    /// </summary>
    internal static string Trim(ref string[] s1, int length)
    {
      string element=s1[s1.Length-1];
      string[] s2=new string[s1.Length-1];
      Array.Copy(s1, 0, s2, 0, s2.Length);
      s1=s2;
      return element;
    }

    internal static string [] Copy(string [] sArray)
    {
      if(sArray==null) return null;
      string [] copy=new string[sArray.Length];
      Array.Copy(sArray, copy, sArray.Length);
      return copy;
    }

    internal static void Fill(string[] sArray, string str)
    {
      for(int i=0; i<sArray.Length; i++) sArray[i]=str;
    }

    internal static string[] SubArray(string[] sArray, Subset subset)
    {
      string[] sArray2=new string[subset.Length];
      int[] index=subset.Indices;
      for(int i=0; i<index.Length; i++) sArray2[i]=sArray[index[i]];
      return sArray2;
    }

    internal static int CountIf(string[] sArray, FOsTob ap)
    {
      int count=0;
      for(int i=0; i<sArray.Length; i++)
      {
        if (ap.Predicate(sArray[i])) count++;
      }
      return count;
    }

    internal static string[] Unique(string[] sArray)  // Unique
    {
      // The sorted set drops duplicates, so the result is distinct and in sorted order.
      Set strSet = new Set(sArray, SetType.SortedSet);
      return ToArray(strSet.Keys);
    }

    internal static string[] Split(string str)
    {
      // Default delimiters are space, tab, comma and semicolon.
      return Split(str, " \t,;");
    }

    /// <summary>
    /// Alternately skips a run of delimiter characters and collects a run of others, so consecutive
    /// delimiters produce no empty entries: "a, b;;c" gives ["a","b","c"].
    /// </summary>
    internal static string[] Split(string str, string delim)
    {
      StringList sList = new StringList();
      int i = 0; int j=0;
      while (i < str.Length)
      {
        j = 0;
        while (i < str.Length && delim.IndexOf(str[i]) > -1) i++;   // escape delim
        while (i < str.Length && delim.IndexOf(str[i]) == -1)
        {
          j++;
          i++;
        }
        if (j > 0)
        {
          string word = str.Substring(i - j, j);
          sList.Add(word.Trim());
        }
        while (i < str.Length - 1 && delim.IndexOf(str[i]) > -1) i++;   // escape delim
      }
      return sList.ToArray();
    }

    internal static string[] ParseStatement(string str)
    {
      string comment = @"/\*.*?\n?\*/";
      string str2=Regex.Replace(str, comment, string.Empty);
      string[] s=Split(str2, ";");
      IntList index=new IntList();
      for(int i=0; i<s.Length; i++)
      {
        // Pieces without '=' are dropped: "x=1; y; z=2" gives ["x=1","z=2"].
        if (s[i].IndexOf("=") < 0) continue;
        index.Add(i);
      }
      return SubArray(s, new Subset(index.ToArray()));
    }

    internal static string[] Split2(string str, string delim)
    {
      // After the first pass, bArray marks every character inside a balanced parenthesized span,
      // so delimiters there do not split.
      bool[] bArray = new bool[str.Length];
      int i = 0;
      while (i < bArray.Length)
      {
        if (str[i] == '(')
        {
          int openCount = 0;
          int j = i; 
          i++;
          while(i < bArray.Length)
          {
            // Nested '(' raise openCount so that only the matching ')' ends the span.
            if (str[i] == '(') openCount++;
            if (str[i] == ')') 
            {
              if (openCount == 0) break;
              openCount--;
            }
            i++;
          }
          // The inner loop stops before the end only at the matching ')'; an unmatched '(' leaves
          // its text unmarked and splittable.
          if (i < bArray.Length)  // match found
          {
            for (int k = j; k <= i; k++)
            {
              bArray[k] = true;
            }
          }
        }
        i++;
      }

      StringList sList = new StringList();
      int m = 0;
      while (m < str.Length)
      {
        int count = 0;
        while (m < str.Length && (bArray[m] == false) && delim.IndexOf(str[m]) > -1) m++;   // escape delim
        // "f(a,b), c" gives ["f(a,b)","c"], because the comma inside the parentheses is marked.
        while (m < str.Length && (delim.IndexOf(str[m]) == -1 || bArray[m] == true))
        {
          count++;
          m++;
        }
        if (count > 0)
        {
          string s = str.Substring(m - count, count);
          sList.Add(s.Trim());
        }
        while (m < str.Length - 1 && (bArray[m] == false) && delim.IndexOf(str[m]) > -1) m++;   // escape delim
      }
      return sList.ToArray();
    }

    internal static string[] Split2(string str)
    {
      string delim = " \t,;";
      return Split2(str, delim);
    }

    internal static void FixLength(string[] sArray, int length, bool truncateOnly)
    {
      int index=1;
      for(int i=0; i<sArray.Length; i++)
      {
        string s=sArray[i];
        // Strings no longer than length are right-padded with spaces to exactly length.
        if (sArray[i].Length <= length)
        {
          sArray[i] = s.PadRight(length, ' ');
        }
        else if(truncateOnly) sArray[i] = s.Substring(0, length);
        else
        {
          // Overlong strings keep a prefix and end with their 1-based position: length 5, third
          // element "abcdefg" becomes "abcd3". If the position's digits exceed length, an
          // ArgumentException is thrown.
          string num=index.ToString();
          if(num.Length > length)  throw new ArgumentException("Invalid argument length.");
          int subLen=length-num.Length;
          string str=s.Substring(0, subLen);
          sArray[i]= str+num;
        }
        // index advances for every element, so the suffix is always the element's position, not a
        // count of truncated entries.
        index++;
      }
    }

    internal static int MaxLength(string[] sArray)
    {
      int currentLength=0;
      for(int i=0; i<sArray.Length; i++)
      {
        if (sArray[i].Length > currentLength) currentLength=sArray[i].Length;
      }
      return currentLength;
    }

    internal static string[] LoadText(string fileName)
    {
      FileStream fs = new FileStream(fileName, FileMode.Open);
      StreamReader sr = new StreamReader(fs);
      StringList sList = new StringList();
      string str;
      while ((str = sr.ReadLine()) != null)
      {
        // Lines are trimmed and blank ones dropped.
        str = str.Trim();
        if (str.Length > 0) sList.Add(str);
      }
      sr.Close();
      fs.Close();
      return sList.ToArray();
    }

    internal static string[] LoadText(string fileName, string delims)
    {
      FileStream fs = new FileStream(fileName, FileMode.Open);
      StreamReader sr = new StreamReader(fs);
      string s = sr.ReadToEnd();
      // Unlike the line-based overload, the whole file is read and split on the given delimiter
      // characters, so line breaks only separate pieces if delims contains them.
      string[] sArray = StringArray.Split(s, delims);
      sr.Close();
      fs.Close();
      return sArray;
    }

    internal static void SaveText(string fileName, IList list)
    {
      // FileMode.Create overwrites an existing file; each item's ToString is written on its own
      // line.
      FileStream fs = new FileStream(fileName, FileMode.Create);
      StreamWriter sw = new StreamWriter(fs);
      for (int i = 0; i < list.Count; i++)
      {
        sw.WriteLine(list[i].ToString());
      }
      sw.Close();
      fs.Close();
    }

    /// <summary>
    /// -1 marks the hash as not yet computed; the cached value ignores later changes to the array.
    /// </summary>
    private int hashCode = -1;

    internal StringArray(string[] sArray)
    {
      this.sArray = sArray;
    }

    internal StringArray(string[] sArray, bool sort)
    {
      this.sArray = sArray;
      if (sort) Array.Sort(this.sArray);
    }

    public static implicit operator string[] (StringArray stringArray)
    {
      return stringArray.sArray;
    }

    public override int GetHashCode()
    {
      if (hashCode == -1)
      {
        // Hashes the plain concatenation, so ["ab","c"] and ["a","bc"] share a hash while not
        // being Equals.
        StringBuilder buf = new StringBuilder();
        for (int i = 0; i < sArray.Length; i++)
        {
          buf.Append(sArray[i]);
        }
        hashCode = buf.ToString().GetHashCode();
      }
      return hashCode;
    }

    public override bool Equals(object obj)
    {
      StringArray sArray2 = obj as StringArray;
      if (sArray2 == null) return false;
      return Equals(sArray, sArray2.sArray);
    }

    public override string ToString()
    {
      return Functions.ToString(sArray, ",");
    }

    #region IComparable Members

    public int CompareTo(object obj)
    {
      StringArray sArray2 = obj as StringArray;
      return Compare(sArray, sArray2.sArray);
    }

    #endregion
  }
}
