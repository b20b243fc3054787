/*
 * IndexMap translates positions through a chain of reorderings: each map built from an order array
 * looks up its own entry, then passes that through the map it wraps, and Debug prints the chain
 * outermost first.
 */
namespace CenterSpace.NMath.Stats {

internal class IndexMap {

  internal IndexMap(int length) {
    map_ = new int[length];
    for (int i = 0; i < length; i++) {
      map_[i] = i;
    }
  }

  public IndexMap(IndexMap map, int[] order) {
    indexMap_ = map;
    map_ = order;
  }

  

  public int this[int i] {
    get {
      // A map built from a length wraps nothing, so it returns i unchanged.
      if (indexMap_ == null) {
        return i;
      } else {
        // For example, order {2,0,1} wrapping such a map gives this[0] = inner[2] = 2.
        return indexMap_[map_[i]];
      }
    }
  }

  public string Debug() {
    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    for (int i = 0; i < map_.Length; i++) {
      sb.Append(map_[i]);
      sb.Append(",");
    }
    if (sb.Length > 0) {
      sb.Remove(sb.Length-1, 1);
    }
    if (indexMap_ != null) {
      sb.Append(" ==> ");
      sb.Append(indexMap_.Debug());
    }
    return sb.ToString();
  }

  int[] map_;
  IndexMap indexMap_ = null;

}
}    
