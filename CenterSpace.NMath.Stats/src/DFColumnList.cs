using System;
using System.Collections.Generic;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// A typed list of data frame columns, the column store of a <see cref="DataFrame"/>.
  /// </summary>
  [Serializable]
  internal class DFColumnList : List<IDFColumn>
  {
  }
}
