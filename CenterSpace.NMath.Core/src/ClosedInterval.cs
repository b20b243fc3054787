using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {

  /// <summary>A closed interval, [|min,max|].</summary>
  [Serializable]
  public class ClosedInterval : Interval
  {
    /// <summary>Initializes a new instance of ClosedInterval.</summary>
    public ClosedInterval()
      : this( 0.0, 1.0 ) { }

    /// <summary>Initializes a new instance of ClosedInterval
    /// with the specified min and max values.</summary>
    /// <param name="min">The left endpoint of the interval. </param>
    /// <param name="max">The right endpoint of the interval. </param>
    public ClosedInterval( double min, double max )
      : base( min, max, Type.Closed ) { }

    /// <summary>Deserializes a ClosedInterval.</summary> 
    public ClosedInterval( SerializationInfo si, StreamingContext ctx )
      : base( si, ctx ) { }

    /// <summary>The interval type.</summary>
    public override Type IntervalType
    {
      get
      {
        return intervalType_;
      }
      set
      {
        // The only value the setter accepts is the current type; any other value throws, so a
        // ClosedInterval always stays Closed.
        if ( value != IntervalType )
        {
          throw new NMathException( "Cannot change the interval type of a ClosedInterval. " +
                                    "Use base class Interval instead." );
        }
      }
    }

    /// <summary>Creates a copy of this ClosedInterval object.</summary> 
    public override object Clone()
    {
      // Cloning goes through the constructor, which keeps the Closed type and the same endpoints.
      return new ClosedInterval( min_, max_ );
    }
  }
}
