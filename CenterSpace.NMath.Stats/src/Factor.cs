using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;


namespace CenterSpace.NMath.Stats {
  /// <remarks>
  /// <para>
  /// Factor objects are categorical vectors. The individual elements
  /// can be anything that has sensible equal operator and hash code
  /// functions. Examples include int, double and string.
  /// </para>
  /// </remarks>  
  [Serializable]
  public class Factor : ICloneable, ISerializable {

    //
    // ISerializable constants
    //
    private const string nameName_ = "name";
    private const string dataName_ = "data";
    private const string levelsName_ = "levels";


    //
    // Private data members
    //
    private int[] data_;
    private object[] levels_;


    /// <summary>
    /// Creates a Factor object using <paramref name="levels"/> as the
    /// levels data and <paramref name="data"/> as the factor values.
    /// </summary>
    /// <param name="levels">An array of unique levels.</param>
    /// <param name="data">
    /// The data that defines the Factor object.
    /// </param>
    /// <exception cref="InvalidArgumentException">
    /// The Maximum value of <paramref
    /// name="data"/> is not less than <paramref name="levels"/> length.
    /// </exception>
    public Factor(object[] levels, int[] data) : this(levels, data, "") {
    }


    protected string name_ = "";

    /// <summary>
    /// Creates a Factor object using <paramref name="levels"/> as the
    /// levels data and <paramref name="data"/> as the factor values,
    /// and with Name <paramref name="name"/>.
    /// </summary>
    /// <param name="levels">An array of unique levels.</param>
    /// <param name="data">
    /// The data that defines the Factor object.
    /// </param>
    /// <param name="name">
    /// The name of the Factor object.
    /// </param>
    /// <exception cref="InvalidArgumentException">
    /// The Maximum value of <paramref
    /// name="data"/> is not less than <paramref name="levels"/> length.
    /// </exception>
    public Factor(object[] levels, int[] data, string name) {
      // Each code indexes levels, so the largest code must be below the level count; with three
      // levels only codes 0, 1 and 2 pass.
      if (IntArray.MaxValue(data) >= levels.Length)
        throw new InvalidArgumentException("Invalid Factor: Categorical vector contains an invalid level.");

      // Both arrays are kept as passed, not copied, so later changes by the caller show through
      // this Factor.
      levels_ = levels;
      data_ = data;

      name_ = name;
    }


    /// <summary>
    /// Creates a Factor object implied by the array of
    /// factor level values passed in.
    /// </summary>
    /// <param name="values">The values that define the Factor object.
    /// </param>
    public Factor(object[] values) : this(values, "") {
    }

    /// <summary>
    ///Creates a Factor object implied by the array of
    /// factor level values passed in.
    /// </summary>
    /// <param name="values">The values that define the Factor object.</param>
    /// <param name="name">The name of the Factor object.</param>
    public Factor(object[] values, string name) {
      // Sorted levels let each value's code be found by binary search. Array.BinarySearch throws
      // InvalidOperationException when the values cannot be compared, and the catch then rebuilds
      // everything without ordering.
      Set levelSet;
      try {
        levelSet = new Set(values, SetType.SortedSet);

        levels_ = new object[levelSet.Count];
        levelSet.Keys.CopyTo(levels_, 0);

        // With values {"b","a","b"} and levels {"a","b"}, the codes come out {1,0,1}.
        data_ = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
          data_[i] = Array.BinarySearch(levels_, values[i]);
      } catch (InvalidOperationException) {
        // Use HashSet if we can't sort the data.
        levelSet = new Set(values, SetType.HashSet);

        // In this fallback, level order follows the hash set's key order, so codes carry no sort
        // order. Each value is matched by a linear scan with Equals.
        levels_ = new object[levelSet.Count];
        levelSet.Keys.CopyTo(levels_, 0);

        data_ = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
          for (int j = 0; j < levels_.Length; j++)
            if (values[i].Equals(levels_[j])) {
              data_[i] = j;
              break;
            }
      }

      name_ = name;
    }

    /// <summary>
    /// Creates a Factor object using <paramref name="levels"/> as the level
    /// values for the new factor and <paramref name="values"/> as the level
    /// assigments.
    /// </summary>
    /// <param name="levels">The sorted levels for the Factor object.</param>
    /// <param name="values">The values that define the Factor object.</param>
    /// <exception cref="InvalidArgumentException">
    /// One of the <paramref name="values"/> isn't in the <paramref
    /// name="levels"/> array.
    /// </exception>
    public Factor(object[] levels, object[] values) : this(levels, values, "") {
    }

    /// <summary>
    ///Creates a Factor object using <paramref name="levels"/> as the level
    ///values for the new factor and <paramref name="values"/> as the level
    /// assigments.
    /// </summary>
    /// <param name="levels">The sorted levels for the Factor object.</param>
    /// <param name="values">The values that define the Factor object.</param>
    /// <param name="name">The name of the Factor object.</param>
    /// <exception cref="InvalidArgumentException">
    /// One of the <paramref name="values"/> isn't in the <paramref
    /// name="levels"/> array.
    /// </exception>
    public Factor(object[] levels, object[] values, string name) {
      // The levels array is kept as passed. The lookup uses only Equals, so levels need not be
      // sorted, and with duplicate levels the first match wins.
      levels_ = levels;
      data_ = new int[values.Length];
      // The -1 sentinel marks a value that matched no level, so it can be detected after the scan.
      int notAFactor = -1;
      for (int i = 0; i < values.Length; i++) {
        data_[i] =  notAFactor;
        for (int j = 0; j < levels_.Length; j++) { 
          if (values[i].Equals(levels_[j])) {
            data_[i] = j;
            break;
          }
        }
        // Construction stops at the first value that has no level, so no partly coded Factor is
        // built.
        if (data_[i].Equals(notAFactor)) throw 
          new InvalidArgumentException("Data value encountered that is not a factor level in Factor constructor.");
      }

      name_ = name;
    }


    //
    // Serialization
    //
    public Factor(SerializationInfo si, StreamingContext ctx) {
      // These keys must match the ones written in GetObjectData.
      name_ = si.GetString(nameName_);
      data_ = (int[])si.GetValue(dataName_, typeof(int[]));
      levels_ = (object[])si.GetValue(levelsName_, typeof(object[]));
    }

    //
    // Clone
    //    
    private Factor() {
      // Used internally by Clone.
    }


    //
    // Properties
    //

    /// <value>The integers used to refer to the Factor's levels.</value>
    public int[] Data {
      get {
        return data_;
      }
    }

    /// <value>The array of Factor levels.</value>
    public object[] Levels {
      get {
        return levels_;
      }
    }

    /// <value>The number of values in the Factor.</value>
    public int Length {
      get {
        return data_.Length;
      }
    }

    /// <value>The Factor's name.</value>
    public string Name {
      get {
        return name_;
      }
      set {
        name_ = value;
      }
    }

    /// <value>The number of levels in the Factor.</value>
    public int NumberOfLevels {
      get {
        return levels_.Length;
      }
    }


    //
    // Indexers
    //

    /// <value>The value associated with <paramref name="index"/>.</value>
    /// <param name="index">An integer index.</param>
    /// <exception cref="IndexOutOfRangeException">
    /// <paramref name="index"/> is negative or is greater
    /// than or equal to <see cref="Length"/>.
    /// </exception>    
    public object this[int index] {
      get {
        // The lookup takes two steps: first the code at the index, then the level it names. An
        // out-of-range index fails on the code lookup.
        return levels_[data_[index]];
      }
    }

    //
    // Factor Utilities
    //

    /// <summary>
    /// Builds a comma delimited string showing the corresponding values of the factor.
    /// </summary>
    /// <returns>A comma delimited string.</returns>
    public override string ToString() {
      char separator = ',';
      System.Text.StringBuilder sb = new System.Text.StringBuilder();

      if (Length > 0) {
        // The first value goes in without a separator so there is no leading or trailing comma. An
        // empty Factor gives an empty string.
        sb.Append(this[0]);

        for (int i = 1; i < Length; i++) {
          sb.Append(separator);
          sb.Append(this[i]);
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Builds a comma delimited string showing the levels of the factor.
    /// </summary>
    /// <returns>A comma delimited string.</returns>
    public string LevelsToString() {
      return Functions.ToString(levels_, ",");
    }

    /// <summary>
    /// Builds a comma delimited string showing the data of the factor.
    /// </summary>
    /// <returns>A comma delimited string.</returns>
    public string DataToString() {
      return Functions.ToString(data_, ",");
    }


    #region ISerializable Members

    /// <summary>
    /// ISerializable implementation.
    /// </summary>
    public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx) {
      si.AddValue(nameName_, name_);
      si.AddValue(dataName_, data_, typeof(int[]));
      si.AddValue(levelsName_, levels_, typeof(object[]));
    }

    #endregion


    #region ICloneable Members

    /// <summary>
    /// ICloneable Interface Implementation
    /// </summary>
    public object Clone() {
      // The private constructor leaves the fields unset, so every field is filled in here.
      Factor newFactor = new Factor();

      newFactor.name_ = (string)this.name_.Clone();

      if (data_ != null) {
        newFactor.data_ = new int[data_.Length];
        Array.Copy(data_, newFactor.data_, data_.Length);
      }

      // The levels array is copied, but the level objects are shared with this Factor.
      if (levels_ != null) {
        newFactor.levels_ = new object[levels_.Length];
        Array.Copy(levels_, newFactor.levels_, levels_.Length);
      }

      return newFactor;
    }


    #endregion

    /// <summary>
    /// Implicitly converts a Factor to an array of strings.
    /// </summary>
    /// <param name="factor">An object of type Factor.</param>
    /// <returns>A <c>String[]</c></returns>
    public static implicit operator String[] (Factor factor) {
      string[] result = new String[factor.Length];
      for (int i = 0; i < result.Length; i++) {
        // Each element shows as its level's ToString text, not as its integer code.
        result[i] = factor[i].ToString();
      }
      return result;
    }

    /// <summary>
    /// Implicitly converts a Factor to an array of objects.
    /// </summary>
    /// <param name="factor">An object of type Factor.</param>
    /// <returns>An <c>object[]</c>.</returns>
    public static implicit operator Object[] (Factor factor) {
      Object[] result = new Object[factor.Length];
      for (int i = 0; i < result.Length; i++) {
        result[i] = factor[i];
      }
      return result;
    }
  }

}
