/*
 * Holds a zero-based cluster label for each object in a series, with the i-th label belonging to
 * the i-th object. Both constructors that take data call Update after storing the label array, so
 * that NumberOfClusters is set from the largest label. Clone, Equals, GetHashCode and the ==
 * operator all compare or copy by label contents. Serialization writes and reads only the label
 * array, so the cluster count is recomputed on load.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
#region Class ClusterSet

/// <summary>
/// A set of clusters.
/// </summary>
/// <remarks>
/// A <c>ClusterSet</c> gives cluster assignments to a series of objects. 
/// The cluster assignments are zero-based indices. The <c><see cref="Clusters"/></c> 
/// property returns an array where 
/// the i<sup>th</sup> value is the cluster assignment of the i<sup>th</sup> object.
/// </remarks>
[Serializable]
public class ClusterSet : IEnumerable, ICloneable, ISerializable {
  #region Constructors

  /// <summary>
  /// Keeps a reference to the caller's array rather than a copy, so later edits to that array show
  /// through Clusters and the indexer.
  /// </summary>
  internal ClusterSet(int[] clusters) {
    clusters_ = clusters;
    Update();
  }

  public ClusterSet(
    SerializationInfo si,
    StreamingContext ctx)
  {
    clusters_ = (int[])si.GetValue(clustersName_, typeof(int[]));
    Update();
  }

  private ClusterSet() {}
  #endregion Constructors

  #region Properties

  /// <summary>
  /// Returns the internal array itself. Writing into it does not rerun Update, so NumberOfClusters
  /// can go stale.
  /// </summary>
  public int[] Clusters {
    get {
      return clusters_;
    }
  }

  public int N {
    get {
      return clusters_.Length;
    }
  }

  public int NumberOfClusters {
    get {
      return numClusters_;
    }
  }

  public int this[int index] {
    get {
      if ( (index < 0) || (index >= clusters_.Length) ) {
        string indexMsg = string.Format(
          "index {0} is out of bounds.", index);
        throw new IndexOutOfRangeException(indexMsg);
      }
      return clusters_[index];
    }
  }

  #endregion Properties

  #region Public Methods

  public object Clone() {
    ClusterSet cs = new ClusterSet();
    // A set built by the private constructor has a null array, and its clone is left empty in the
    // same way.
    if ( clusters_ != null ) {
      cs.clusters_ = new int[clusters_.Length];
      Array.Copy(clusters_, cs.clusters_, clusters_.Length);
      cs.numClusters_ = numClusters_;
    }
    return cs;
  }

  public override bool Equals(object o) {
    if ( o == null || o.GetType() != GetType() ) {
      return false;
    }

    ClusterSet other = (ClusterSet)o;
    if ( other.N != clusters_.Length ) {
      return false;
    }

    for ( int i = 0; i < other.N; i++ ) {
      if ( this[i] != other[i] ) {
        return false;
      }
    }
    return true;
  }

  public IEnumerator GetEnumerator() {
    return clusters_.GetEnumerator();
  }

  public override int GetHashCode() {
    int result = 1;
    // XOR of the labels ignores their order: both {0,1} and {1,0} hash to 1^0^1 = 0. Sets that
    // Equals treats as equal still get equal hashes.
    for ( int i = 0; i < clusters_.Length; i++ ) {
      result = result ^ this[i].GetHashCode();
    }
    return result;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx)
  {
    si.AddValue(clustersName_, clusters_);
  }

  /// <summary>
  /// Scans every label in order, so the returned indices are ascending. For example, {0,2,0,1} with
  /// clusterNum 0 gives {0,2}. A label that never occurs gives an empty array.
  /// </summary>
  public int[] Cluster(int clusterNum) {
    ArrayList indices = new ArrayList();

    for ( int i = 0; i < clusters_.Length; i++ ) {
      if ( clusters_[i] == clusterNum ) {
        indices.Add(i);
      }
    }

    int[] numbers = new int[indices.Count];  
    for ( int i = 0; i < numbers.Length; i++ ) {
      numbers[i] = (int)indices[i];
    }

    return numbers;
  }

  /// <summary>
  /// Produces comma-separated labels with no spaces, such as "0,2,1". An empty set gives an empty
  /// string.
  /// </summary>
  public override string ToString() {
    StringBuilder temp = new StringBuilder();
    for (int i = 0; i < clusters_.Length; i++) {
      temp.Append(clusters_[i]);
      if ( i != clusters_.Length - 1 ) {
        temp.Append(",");
      }
    }
    return temp.ToString();
  }
  #endregion Public Methods

  #region Private Methods

  private void Update() {
    // Because the running maximum starts at 0, an empty or all-negative array still reports one
    // cluster. Unused labels are still counted: {0,2,0} reports 3.
    int maxCluster = 0;
    for (int i = 0 ; i < clusters_.Length; i++) {
      if (clusters_[i] > maxCluster) { maxCluster = clusters_[i]; }
    }
    numClusters_ = maxCluster + 1;
  }
  #endregion Private Methods

  #region Operators

  public static implicit operator int[](ClusterSet clusters) {
    return clusters.Clusters;
  }

  public static bool operator ==(ClusterSet x, ClusterSet y) {
    // check for null on both sides
    object otherObj = y;
    // The cast to object avoids calling this operator again. If x is null, the result is true only
    // when y is also null. Otherwise Equals handles a null y by returning false.
    if ((object)x == null)  {
      return (otherObj == null);
    }
    return x.Equals(y);
  }

  public static bool operator !=(ClusterSet x, ClusterSet y) {
    return !(x == y);
  }
  #endregion Operators

  #region Private variables

  private int[] clusters_ = null;
  private int numClusters_ = 0;
  private static string clustersName_ = "clusters";
  #endregion Private variables
} 
#endregion Class ClusterSet
}
