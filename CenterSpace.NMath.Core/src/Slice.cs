using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core {

  /// <summary>A Slice is a triple (i, n, s) specifying a set of indices i+k*s,
  /// for k=0..n-1.</summary>
  /// 
  /// <remarks>
  /// Here "start" = i, "numElements" = n, and "stride" = s.  A Slice is
  /// used to select a portion of a matrix or vector.
  /// </remarks>
  [Serializable]
  public class Slice : ICloneable, ISerializable
  {
    #region Serialization

    // for serialization...

    private const string StartName = "Start";
    /// <summary>
    /// These keys must match those read back by the serialization constructor.
    /// </summary>
    private const string EndName = "End";
    private const string StrideName = "Stride";
    private const string ElementsName = "Elements";
    #endregion


    #region Protected fields

    // start_ is the non-negative index for
    // the Slice's start. A value of -1
    // means the last value in the range permitted 
    // for the vector/matrix.  If it is
    // -2, it means a range which runs from the 
    // 'middle' of the permitted range.
    protected int start_;

    // end_ is the non-negative index for
    // the Slice's end, or it is set to -1 or -2 by
    // the object's static methods. A value of -1
    // means the last value in the range permitted 
    // for the vector/matrix.  If it is
    // -2, it means a range which runs from the 
    // 'middle' of the permitted range.
    protected int end_;

    // The number of elements in the slice. This
    // is controlled by the constructor.  This
    // is calculated if needed.
    protected int numElements_ = -1;

    // The stride of the slice.  In a view of a matrix
    // the stride can either be over rows or columns.
    protected int stride_ = DEFAULT_STRIDE;
    #endregion


    #region Constructors

    /// <summary>
    /// A slice is a triple (i, n, s) specifying a set of indices i+k*s,
    /// for k=0..n-1.  This Slice constructor takes
    /// the index for the start (i), the number of elements (n) and the stride (s).
    /// </summary>
    /// <param name="start">Non-negative starting value.</param>
    /// <param name="numElements">Positive number of elements.</param>
    /// <remarks>
    /// <para>
    /// This constructor assumes a stride of 1.
    /// </para>
    /// <para>
    /// In most cases, Slice objects will be created with the static member
    /// functions defined above.  However, some situations require explicit
    /// constructions, viz., LinearAlgebra.Function code.
    /// </para>
    /// </remarks>
    /// <seealso cref="Slice(int, int, int)"/>
    /// <seealso cref="Slice(SerializationInfo,  StreamingContext )"/>
    /// <seealso cref="Slice.Set(Position, Position, int)"/>
    public Slice( int start, int numElements )
      : this( start, numElements, DEFAULT_STRIDE ) { }

    /// <summary>
    /// A slice is a triple (i, n, s) specifying a set of indices i+k*s,
    /// for k=0..n-1.  This Slice constructor takes
    /// the index for the start (i), the number of elements (n) and the stride (s).
    /// </summary>
    /// <param name="start">Non-negative starting value.</param>
    /// <param name="numElements">Positive number of elements.</param>
    /// <param name="stride">Non-zero stride.</param>
    /// <remarks>
    /// <para>
    /// In most cases, Slice objects will be created with the static member
    /// functions defined above.  However, some situations require explicit
    /// constructions, viz., LinearAlgebra.Function code.
    /// </para>
    /// </remarks>
    /// <seealso cref="Slice(int, int)"/>
    /// <seealso cref="Slice(SerializationInfo,  StreamingContext )"/>
    /// <seealso cref="Slice.Set(Position, Position, int)"/>
    public Slice( int start, int numElements, int stride )
    {
      Set( start, numElements, stride );
    }

    /// <summary>Constructs a Slice from serialized data.</summary> 
    public Slice( SerializationInfo si,
                  StreamingContext ctx )
    {
      // The fields are restored directly without running Set, so the position codes -1 and -2 come
      // back exactly as stored.
      start_ = si.GetInt32( StartName );
      end_ = si.GetInt32( EndName );
      numElements_ = si.GetInt32( ElementsName );
      stride_ = si.GetInt32( StrideName );
    }

    // This constructor is used to construct 'special' Slices.
    protected Slice() { }

    #endregion


    #region Public properties

    /// <summary>
    /// The starting value of the slice.  A non-negative integer.
    /// </summary>
    /// <value>The starting value of the slice.  A non-negative integer.</value>
    /// <seealso cref="Stride"/>
    public int Start
    {
      get
      {
        return start_;
      }
    }

    /// <summary>
    /// The ending value of the slice.  A non-negative integer.
    /// </summary>
    /// <value>The ending value of the slice.  A non-negative integer.</value>
    /// <seealso cref="Start"/>
    /// <seealso cref="Stride"/>
    public int End
    {
      get
      {
        return end_;
      }
    }

    /// <summary>
    /// The length of the slice. The number of indices the slice specifies.
    /// </summary>
    /// <value>The length of the slice. The number of indices the slice specifies.</value>
    /// <remarks>
    /// For most slices the value of this number is what is passed by
    /// the user in the constructor.  However, for slices such as those
    /// returned by <c>Slice.All</c>, this is -1.  In these cases, one
    /// may call Length to find the value.
    /// </remarks>
    /// <seealso cref="Slice.Stride"/>
    public int NumElements
    {
      get
      {
        return numElements_;
      }
    }

    /// <summary>
    /// The stride between indices in the slice.
    /// </summary>
    /// <value>The stride between indices in the slice.</value>
    public int Stride
    {
      get
      {
        return stride_;
      }
    }
    #endregion


    #region Public methods

    /// <summary>
    /// <c>Slice.All</c> is a static member function which
    /// returns a view of a whole vector or matrix.  Thus, one can think
    /// of this as a slice of a vector or matrix beginning at the start
    /// and ending at the end.  It is the same as the MATLAB colon (:)
    /// operator.
    /// </summary>
    public static Slice All
    {
      get
      {
        // Each read returns a fresh instance, so a caller that changes one All slice does not
        // affect the others.
        var all = new Slice();
        // start_ 0 together with end_ -1 means from the first index to the last. The count stays
        // -1 until it is resolved against a length by Length(len).
        all.start_ = 0;
        all.end_ = -1;
        all.numElements_ = -1;
        all.stride_ = 1;
        return all;
      }
    }

    /// <summary>Create a copy.</summary> 
    public virtual object Clone()
    {
      // A copy of every field, so a position-based slice keeps its codes.
      return MemberwiseClone();
    }

    /// <summary>Compiles the state of this Slice and returns it.</summary> 
    /// <param name="si">A SerializationInfo to fill with data.</param>
    /// <param name="ctx">A StreamingContext specifying the source or
    /// destination.</param> 
    public virtual void GetObjectData( SerializationInfo si,
                                        StreamingContext ctx )
    {
      si.AddValue( StartName, start_ );
      si.AddValue( EndName, end_ );
      si.AddValue( ElementsName, numElements_ );
      si.AddValue( StrideName, stride_ );
    }

    /// <summary>
    /// Returns the length of the slice for a matrix or vector of a certain length.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The length is derived from of the number of integers specified by the slice -- and -- not the size
    /// of the matrix or vector to which the slice is associated with.  Recall a slice may specify more
    /// integer values than the size of the matrix or vector of interest.
    /// </para>
    /// </remarks>
    public virtual int Length( int len )
    {
      int result = -1;

      // Without a positive length, nothing can be resolved, so the stored count is returned, which
      // is -1 for position-based slices.
      if ( len <= 0 )
      {
        result = numElements_;
        return result;
      }

      // The codes are 0 for the first index, -1 for the last and -2 for the middle. The middle
      // index is (len + 1) / 2 - 1, so it is 2 for len 5 and 1 for len 4.
      switch ( start_ )
      {
        case 0:

          switch ( end_ )
          {
            case 0:
              result = 1;
              break;
            case -2:
              // From the first index to the middle: len 5 with stride 1 gives (3 - 1) / 1 + 1 = 3
              // elements, namely 0, 1 and 2.
              result = ( ( ( ( len + 1 ) / 2 ) - 1 ) / stride_ ) + 1;
              break;
            case -1:
              // From the first index to the last: len 5 with stride 2 gives 4 / 2 + 1 = 3
              // elements, namely 0, 2 and 4.
              result = ( ( len - 1 ) / stride_ ) + 1;
              break;
            default:
              // An explicit end here comes from Set(start, numElements, stride), so the count
              // stored there already applies.
              result = numElements_;
              break;
          }
          break;
        case -2:

          switch ( end_ )
          {
            case 0:
              // From the middle down to 0, the stride is negative and -stride_ makes the divisor
              // positive. For len 5 with stride -1 the result is 3.
              result = ( ( ( ( len + 1 ) / 2 ) - 1 ) / -stride_ ) + 1;
              break;
            case -2:
              result = 1;
              break;
            case -1:
              // From the middle to the last index: len 5 with stride 1 gives (5 - 3) / 1 + 1 = 3
              // elements, namely 2, 3 and 4.
              result = ( ( len - ( ( len + 1 ) / 2 ) ) / stride_ ) + 1;
              break;
            default:
              {
                int mid_len = ( ( len + 1 ) / 2 ) - 1;
                // The result stays -1 when the explicit end lies on the wrong side of the middle
                // for the stride's direction.
                if ( ( ( stride_ > 0 && end_ >= mid_len ) || ( stride_ < 0
                       && end_ <= mid_len ) ) )
                {
                  result = ( end_ - mid_len ) / stride_ + 1;
                }
              }
              break;
          }
          break;
        case -1:

          switch ( end_ )
          {
            case 0:
              // From the last index down to 0: len 5 with stride -1 gives 4 / 1 + 1 = 5 elements.
              result = ( ( len - 1 ) / -stride_ ) + 1;
              break;
            case -2:
              result = ( ( len - ( ( len + 1 ) / 2 ) ) / -stride_ ) + 1;
              break;
            case -1:
              result = 1;
              break;
            default:
              if ( stride_ < 0 )
                result = ( len - 1 - end_ ) / -stride_ + 1;
              else
                result = 1;
              break;
          }
          break;
        default:

          switch ( end_ )
          {
            case 0:
              result = numElements_;
              break;
            case -2:
              {
                int mid_len = ( ( len + 1 ) / 2 ) - 1;
                // The result stays -1 when the middle cannot be reached from start_ in the
                // stride's direction.
                if ( ( ( stride_ > 0 && mid_len >= start_ ) || ( stride_ < 0
                       && mid_len <= start_ ) ) )
                {
                  result = ( mid_len - start_ ) / stride_ + 1;
                }
              }
              break;
            case -1:
              if ( stride_ < 0 )
                result = start_ / -stride_ + 1;
              else if ( len > start_ )
              {
                // len 5, start 1 and stride 2 give (5 - 1 - 1) / 2 + 1 = 2 elements, namely 1 and
                // 3. When start_ is at or past len, the result stays -1.
                result = ( len - start_ - 1 ) / stride_ + 1;
              }
              break;
            default:
              result = numElements_;
              break;
          }

          break;
      }
      return result;
    }

    /// <summary>
    /// Returns the beginning value of the slice for a matrix or vector of a certain
    /// length.
    /// </summary>
    /// <remarks>
    /// <para>
    /// As the length of the slice can be independent of the length of the matrix or vector
    /// to which the slice is associated with, one must take caution calculating the value
    /// of the range.
    /// </para>
    /// </remarks>
    public virtual int Begin( int len )
    {
      // Begin turns the position codes into real indices, and an explicit start_ is returned
      // unchanged.
      int count = start_;

      switch ( start_ )
      {
        case 0:
          count = 0;
          break;
        case -2:
          // This is the same middle index as in Length: 2 for len 5 and 1 for len 4.
          count = ( ( len + 1 ) / 2 ) - 1;
          break;
        case -1:
          count = len - 1;
          break;
      }
      return count;
    }

    /// <summary>
    /// Sets a slice to (start, numElements, stride) values.
    /// </summary>
    public virtual void Set( int start, int numElements, int stride )
    {
      if ( start < 0 )
      {
        throw new InvalidArgumentException( "Start value of " + start
                                            + " is invalid.  It must be a non-negative integer" );
      }

      if ( numElements <= 0 )
      {
        throw new InvalidArgumentException( "Number of elements was " +
                                            numElements + ".  It must be a positive number" );
      }

      if ( stride == 0 )
      {
        throw new InvalidArgumentException( "Stride cannot be zero." );
      }

      // The last index is start + (n - 1) * stride. Start 2, n 3 and stride 2 give 6. Start 1, n 3
      // and stride -1 give -1, which is rejected.
      int end = start + ( numElements - 1 ) * stride;
      if ( end < 0 )
        throw new InvalidArgumentException( "Start of " + start +
                                            ", numElements of " + numElements +
                                            " and stride of " + stride +
                                            " would result in a negative ending point." );

      start_ = start;
      numElements_ = numElements;
      stride_ = stride;
      end_ = end;
    }

    /// <summary>
    /// Sets a slice to (start, end, stride) values.
    /// </summary>
    /// <param name="start">Non-negative starting value.</param>
    /// <param name="position">End of range.</param>
    /// <param name="stride">Non-zero stride.</param>
    /// <remarks>
    /// This member function determines the end_ from the position value.
    /// </remarks>
    public void Set( int start, Position position, int stride )
    {
      if ( start < 0 )
      {
        throw new InvalidArgumentException( "Start value of " + start
                                            + " is invalid.  It must be a non-negative integer" );
      }

      if ( stride == 0 )
      {
        throw new InvalidArgumentException( "Stride cannot be zero." );
      }

      switch ( position )
      {
        case Position.Start:
          if ( stride > 0 && start > 0 )
            throw new InvalidArgumentException( "Stride of " + stride +
                                                " is invalid.  Start is greater than end so stride must be negative." );

          end_ = 0;
          // The count down to index 0 is: start 4 with stride -2 gives 4 / 2 + 1 = 3 elements,
          // namely 4, 2 and 0. Start 0 gives one element.
          numElements_ = -start / stride + 1;
          break;
        case Position.MidPoint:
          end_ = -2;
          // The count takes the middle code -2, which means it is resolved by Length(len) only
          // once a length is known.
          numElements_ = end_;
          break;
        case Position.End:
          if ( stride < 0 )
            throw new InvalidArgumentException( "Stride of " + stride +
                                                " is invalid.  Start is less than end so stride must be positive." );
          end_ = -1;
          // -1 here means the count runs to the last index and is resolved by Length(len).
          numElements_ = end_;
          break;
      }

      start_ = start;
      stride_ = stride;
    }

    /// <summary>
    /// Sets a slice to (start, end, stride) values.
    /// </summary>
    /// <param name="position">Start of range.</param>
    /// <param name="end">Non-negative End value.</param>
    /// <param name="stride">Non-zero stride.</param>
    /// <remarks>
    /// This member determines the start_ from the position value.
    /// </remarks>
    public void Set( Position position, int end, int stride )
    {
      if ( end < 0 )
      {
        throw new InvalidArgumentException( "End value of " + end
                                            + " is invalid.  It must be a non-negative integer" );
      }

      if ( stride == 0 )
      {
        throw new InvalidArgumentException( "Stride cannot be zero." );
      }

      switch ( position )
      {
        case Position.Start:
          if ( stride < 0 && end > 0 )
            throw new InvalidArgumentException( "Stride of " + stride +
                                                " is invalid.  Start is less than end so stride must be positive." );
          start_ = 0;
          end_ = end;
          // The count up from index 0: end 4 with stride 2 gives 4 / 2 + 1 = 3 elements, namely
          // 0, 2 and 4. End 0 gives one element.
          numElements_ = end / stride + 1;
          break;
        case Position.MidPoint:
          start_ = -2;
          end_ = end;
          // As the end is explicit but the start is the middle, the count can only be found from a
          // length, so the code is kept here.
          numElements_ = start_;
          break;
        case Position.End:
          if ( stride > 0 )
            throw new InvalidArgumentException( "Stride of " + stride +
                                                " is invalid.  Must be negative." );
          start_ = -1;
          end_ = end;
          numElements_ = start_;
          break;
      }

      stride_ = stride;
    }

    /// <summary>
    /// Sets this slice to (start, end, stride) values.
    /// </summary>
    /// <param name="position1">Begining of range.</param>
    /// <param name="position2">End of range.</param>
    /// <param name="stride">Non-zero stride.</param>
    /// <remarks>
    /// This member determines the start_ and end_ from the position values.
    /// </remarks>
    public void Set( Position position1, Position position2, int stride )
    {
      if ( stride == 0 )
      {
        throw new InvalidArgumentException( "Stride cannot be zero." );
      }

      switch ( position1 )
      {
        case Position.Start:
          Set( 0, position2, stride );
          break;
        case Position.End:
          {
            switch ( position2 )
            {
              case Position.End:
                start_ = -1;
                end_ = -1;
                break;
              case Position.MidPoint:
                {
                  if ( stride > 0 )
                    throw new InvalidArgumentException( "Stride of " +
                                                        stride +
                                                        " is invalid for a range from end to middle." );
                  start_ = -1;
                  end_ = -2;
                  break;
                }
              case Position.Start:
                {
                  if ( stride > 0 )
                    throw new InvalidArgumentException( "Stride of " +
                                                        stride +
                                                        " is invalid for a range from end to start." );
                  start_ = -1;
                  end_ = 0;
                  break;
                }
            }
          }
          break;
        case Position.MidPoint:
          {
            switch ( position2 )
            {
              case Position.End:
                {
                  if ( stride < 0 )
                    throw new InvalidArgumentException( "Stride of " +
                                                        stride +
                                                        " is invalid for a range from start to end." );
                  start_ = -2;
                  end_ = -1;
                  break;
                }
              case Position.MidPoint:
                start_ = -2;
                end_ = -2;
                break;
              case Position.Start:
                {
                  if ( stride > 0 )
                    throw new InvalidArgumentException( "Stride of " +
                                                        stride +
                                                        " is invalid for a range from middle to start." );
                  start_ = -2;
                  end_ = 0;
                  break;
                }
            }
            break;
          }
      }
      stride_ = stride;
      // This overrides any count that the delegated Set call computed, so every position-pair
      // slice is resolved through Length(len).
      numElements_ = -1;
    }
    #endregion


    // The default, and most used stride is 1.
    protected static int DEFAULT_STRIDE = 1;
  }
}
