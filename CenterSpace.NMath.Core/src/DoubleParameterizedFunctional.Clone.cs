using System;

namespace CenterSpace.NMath.Core
{
  public abstract partial class DoubleParameterizedFunctional
  {
    /// <summary>
    /// Clone method to clone should be defined in derived classes.
    /// </summary>
    public virtual object Clone()
    {
      throw new System.NotImplementedException( "Classes deriving from DoubleParameterizedFunctional must override Clone method" );
    }
  }
}
