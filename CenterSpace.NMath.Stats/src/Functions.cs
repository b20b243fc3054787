/*
 * Internal helpers for the stats code: copying arrays and lists by index, searching and joining
 * collections, centering matrix columns and scaling vectors, plus a sorted key/value Dictionary.
 * The Dictionary parses "key=value" scripts into string values and reads them back as typed
 * values. Getters without a default go through the private GetValue, which throws when a key is
 * absent or its value is null. Getters with a default return that default instead.
 * Dictionary.ToString feeds Functions.ToString, and Clone goes through the overriding Add, so keys
 * stay unique and sorted.
 */
using System;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
  internal class Functions {
    /// <summary>
    /// Copies source into target without the element at index, so target needs n-1 slots; for n = 5
    /// and index 2, elements 0 and 1 land at 0 and 1, and elements 3 and 4 land at 2 and 3.
    /// </summary>
    internal static void Drop(Array source, int index, Array target) {
      int n = source.GetLength(0);
      if (index < 0 || index >= n)
        source.CopyTo(target, index);
      else {
        Array.Copy(source, 0, target, 0, index);
        Array.Copy(source, index+1, target, index, n-1-index);
      }
    }
    /// <summary>
    /// Returns the elements at the subset's indices, in the subset's order; repeated indices repeat
    /// the element.
    /// </summary>
    internal static ArrayList SubList(ArrayList list, Subset subset) {
      object[] subObjects = new object[subset.Length];
      int[] indices = subset.Indices;
      for (int i = 0; i < indices.Length; i++)
        subObjects[i] = list[indices[i]];
      return new ArrayList(subObjects);
    }
    internal static string ToString(ICollection c, string linker1) {
      return ToString(c, linker1, null, false);
    }
    /// <summary>
    /// Joins items with linker1. A DictionaryEntry is written as its key, and, when linkElement is
    /// set and the value is non-null, as linker2 plus its value. A nested collection value is
    /// bracketed and joined with commas by recursion, so entries a=1 and b=2 with ";" and "=" give
    /// "a=1;b=2".
    /// </summary>
    internal static string ToString(ICollection c, string linker1, string linker2, bool linkElement) {
      IEnumerator e = c.GetEnumerator();
      StringBuilder sb = new StringBuilder();
      while (e.MoveNext()) {
        object obj = e.Current;
        if (obj is DictionaryEntry) {
          DictionaryEntry entry = (DictionaryEntry)obj;
          sb.Append(entry.Key);
          if (entry.Value != null && linkElement) {
            sb.Append(linker2);
            ICollection subC = entry.Value as ICollection;
            if (subC != null)
              sb.Append("[" + ToString(subC, ",", linker2, true) + "]");
            else
              sb.Append(entry.Value);
          }
        }
        else sb.Append(obj);
        sb.Append(linker1);
      }
      // Strips the trailing linker1; the Count check keeps an empty collection from removing a
      // negative length.
      if (c.Count > 0) sb.Remove(sb.Length - linker1.Length, linker1.Length);
      return sb.ToString();
    }
    /// <summary>
    /// Returns the position of the first element equal to obj by obj.Equals, so only the first of
    /// several duplicates is found; -1 for a null collection or no match.
    /// </summary>
    internal static int IndexOf(ICollection c, object obj) {
      if (c == null)
        return -1;
      int i = 0;
      IEnumerator e = c.GetEnumerator();
      while (e.MoveNext()) {
        if (obj.Equals(e.Current))
          return i;
        i++;
      }
      return -1;
    }
    /// <summary>
    /// Maps each item of subC to its first position in c; items not found are skipped, so the
    /// result can be shorter than subC.
    /// </summary>
    internal static int[] IndicesOf(ICollection c, ICollection subC) {
      if (c == null || subC == null)
        return new int[0];
      IntList list = new IntList();
      IEnumerator e = subC.GetEnumerator();
      while (e.MoveNext()) {
        int index = IndexOf(c, e.Current);
        if (index >= 0) list.Add(index);
      }
      return list.ToArray();
    }
    internal static bool Contains(ICollection c, object obj) {
      IEnumerator e = c.GetEnumerator();
      while (e.MoveNext()) {
        if (obj.Equals(e.Current))
          return true;
      }
      return false;
    }
    internal static bool IsUnique(ICollection ic) {
      Set s = new Set(SetType.HashSet);
      IEnumerator e = ic.GetEnumerator();
      while (e.MoveNext()) {
        // Stops at the first element for which Set.Add does not return 1.
        if (s.Add(e.Current) != 1) return false;
      }
      return true;
    }
    /// <summary>
    /// Centers the columns of a matrix
    /// </summary>
    /// <param name="X">The DoubleMatrix containing the data.</param>
    public static DoubleMatrix CenterData(DoubleMatrix X) {
      // Works on a clone so X is left unchanged; each column has its own mean subtracted, so a
      // column [1, 2, 3] with mean 2 becomes [-1, 0, 1].
      DoubleMatrix dataCopy = (DoubleMatrix)X.Clone();
      for (int j = 0; j < X.Cols; j++) {
        double meanSum = NMathFunctions.Mean(X.Col(j));
        for (int i = 0; i < X.Rows; i++) {
          dataCopy[i, j] -= meanSum;
        }
      }
      return dataCopy;
    }
    /// <summary>
    /// Normalize x to satisfy Dot(x,x) = 1.
    /// </summary>
    /// <remarks>
    /// <paramref name="x"/> is changed.
    /// </remarks>
    /// <param name="x">A vector.</param>
    public static void Normalize(DoubleVector x) {
      if (x == null || x.Length == 0)
        return;

      // Divides in place by the Euclidean norm, so [3, 4] becomes [0.6, 0.8]; an all-zero vector
      // has norm 0, and each entry becomes NaN.
      double norm = Math.Sqrt(NMathFunctions.Dot(x, x));
      for (int i = 0; i < x.Length; i++) {
        x[i] /= norm;
      }
    }
  }


  [Serializable]
  internal class Dictionary : SortedList {
    /// <summary>
    /// Gives each element of the Set built from c its position in that Set, starting at 0, as its
    /// value.
    /// </summary>
    internal static Dictionary Index(ICollection c) {
      Set s = new Set(c, SetType.SortedSet);
      Dictionary dic = new Dictionary();
      int index = 0;
      for (int i = 0; i < s.Count; i++) {
        dic.Add(s[i], index++);
      }
      return dic;
    }
    /// <summary>
    /// Each statement with an '=' after its first character is split at the first '='. Key and
    /// value are trimmed, and the value is stored as a string, so "n = 5" gives key "n" and value
    /// "5". Statements without a key are skipped, and a repeated key keeps the last value.
    /// </summary>
    internal static Dictionary Load(string script) {
      string[] strArray = StringArray.ParseStatement(script);
      Dictionary dic = new Dictionary();
      for (int i = 0; i < strArray.Length; i++) {
        int n = strArray[i].IndexOf("=");
        if (n <= 0) continue;
        string key = strArray[i].Substring(0, n);
        string val = strArray[i].Substring(n + 1);
        dic.Add(key.Trim(), val.Trim());
      }
      return dic;
    }
    /// <summary>
    /// The getter returns null for a missing key, as the SortedList indexer does.
    /// </summary>
    internal object this[object key] {
      get { return base[key]; }
      set {
        object o = base[key];
        if (o != null) base[key] = value;
        else base.Add(key, value);
      }
    }
    /// <summary>
    /// Replaces the value of an existing key instead of letting SortedList.Add throw on a
    /// duplicate.
    /// </summary>
    public override void Add(object key, object val) {
      if (ContainsKey(key)) base[key] = val;
      else base.Add(key, val);
    }
    internal string[] StringKeys {
      get { return StringArray.ToArray(Keys); } 
    }
    /// <summary>
    /// Casts each key, in sorted order, to int, so every key must be a boxed int.
    /// </summary>
    internal int[] IntKeys {
      get { 
        int[] iV = new int[Count];
        for(int i = 0; i<Count; i++) {
          iV[i] = (int)GetKey(i);
        }
        return iV;
      } 
    }
    internal object GetValue(object key, object defaultValue) {
      object o = base[key];
      if (o == null) return defaultValue;
      return o;
    }
    private object GetValue(object key) {
      object o = base[key];
      if (o == null)
        throw new Exception("The following field is required:" + key);
      return o;
    }
    /// <summary>
    /// GetValue first throws for a missing field; a failing Convert.ToInt32 is then reported as a
    /// missing numeric value, so "5" gives 5 and "abc" throws.
    /// </summary>
    internal int GetIntValue(object key) {
      object val = GetValue(key);
      try {
        return Convert.ToInt32(base[key]);
      }
      catch (Exception) {
        throw new Exception("Numeric value is required for field:" + key);
      }
    }
    internal int GetIntValue(object key, int defaultValue) {
      object o = base[key];
      if (o == null) return defaultValue;
      // Unlike the overload without a default, a conversion failure here is not rewrapped.
      return Convert.ToInt32(o);
    }
    internal double GetDoubleValue(object key) {
      object val = GetValue(key);
      try {
        return Convert.ToDouble(base[key]);
      }
      catch (Exception) {
        throw new Exception("Numeric value is required for field:" + key);
      }
    }
    internal double GetDoubleValue(object key, double defaultValue) {
      object o = base[key];
      if (o == null) return defaultValue;
      return Convert.ToDouble(o);
    }
    internal bool GetBoolValue(object key) {
      object val = GetValue(key);
      try {
        return Convert.ToBoolean(base[key]);
      }
      catch (Exception) {
        throw new Exception("Boolean value is required for field:" + key);
      }
    }
    internal bool GetBoolValue(object key, bool defaultValue) {
      object o = base[key];
      if (o == null) return defaultValue;
      return Convert.ToBoolean(o);
    }
    internal string GetStringValue(object key) {
      object val = GetValue(key);
      try {
        return Convert.ToString(base[key]);
      }
      catch (Exception) {
        throw new Exception("String value is required for field:" + key);
      }
    }
    internal string GetStringValue(object key, string defaultValue) {
      object o = base[key];
      if (o == null) return defaultValue;
      return o.ToString();
    }
    /// <summary>
    /// A missing key gives an empty array, and a stored int[] is returned as the same array.
    /// Otherwise the text is split on whitespace, commas, semicolons and parentheses before
    /// conversion.
    /// </summary>
    internal int[] GetIntArrayValue(object key) {
      object o = base[key];
      if (o == null) return new int[0];
      if (o is int[]) return (int[])o;
      try {
        string[] strArray = StringArray.Split(o.ToString(), " \t\r\n,;()");
        return IntArray.Convert(strArray);
      }
      catch (Exception) {
        throw new Exception("Numeric array value is required for field:" + key);
      }
    }
    internal double[] GetDoubleArrayValue(object key) {
      object o = base[key];
      if (o == null) return new double[0];
      if (o is double[]) return (double[])o;
      try {
        string[] strArray = StringArray.Split(o.ToString(), " \t\r\n,;()");
        return DoubleArray.Convert(strArray);
      }
      catch (Exception) {
        throw new Exception("Numeric array value is required for field:" + key);
      }
    }
    internal string[] GetStringArrayValue(object key) {
      object o = base[key];
      if (o == null) return new string[0];
      if (o is string[]) return (string[])o;
      return StringArray.Split(o.ToString(), " \t\r\n,;()");
    }
    /// <summary>
    /// Expects a table written as parenthesized rows inside one outer pair of parentheses. Every
    /// row must have the column count of the first, or the method throws. Rows are appended at the
    /// bottom of the Table in order, and zero rows or columns give an empty DataFrame.
    /// </summary>
    internal DataFrame GetDataFrame(object key, bool hasHeader, 
      bool hasRowKey, bool parse) {

      string s = GetStringValue(key);
      s = s.TrimStart(new char[6] {'\r', '\n', ' ', '\t', ',', ';'});
      s = s.TrimEnd(new char[6] {'\r', '\n', ' ', '\t', ',', ';'});
      // Length must exceed 2, so "()" is rejected as well as text without enclosing parentheses.
      if (s.Length <= 2 || s[0] != '(' || s[s.Length-1] != ')')
        throw new Exception("Table value is expected for field:" + key);
      s = s.Substring(1, s.Length-2);
      string[] aStr = StringArray.Split2(s, " \r\n\t,;");
      int nRow = aStr.Length;
      int nCol = 0;
      Table tbl = new Table();
      for (int i = 0; i < nRow; i++) {
        string t = aStr[i];
        if (t.Length <= 2 || t[0] != '(' || t[t.Length-1] != ')')
          throw new Exception("Table value is expected for field:" + key);
        t = t.Substring(1, t.Length-2);
        string[] rStr = StringArray.Split2(t, " \r\n\t,;");
        if (i == 0) nCol = rStr.Length;
        else if (rStr.Length != nCol)
          throw new Exception("Table value is expected for field:" + key);
        tbl.Add(DirectionType.Bottom, rStr);
      }
      if (nRow == 0 || nCol == 0)
        return new DataFrame();
      return new DataFrame(tbl, hasHeader, hasRowKey, parse);
    }
    /// <summary>
    /// Writes each entry as key=value, separated by ";" and a newline.
    /// </summary>
    public override string ToString() {
      string nl = Environment.NewLine;
      return Functions.ToString(this, ";" + nl.ToString(), "=", true);
    }
    internal string ToString(string itemLinker, string keyValueLinker) {
      return Functions.ToString(this, itemLinker, keyValueLinker, true);
    }
    public override object Clone() {
      // A new dictionary with the same entries, so the copy does not share the sorted arrays.
      Dictionary dic = new Dictionary();
      // Values are added as the same objects, so the two dictionaries share any mutable value.
      foreach (DictionaryEntry entry in this) dic.Add(entry.Key, entry.Value);
      return dic;
    }
  }
}
