using System;
using System.Text;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// A square symmetric matrix.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Only the elements on and above the diagonal are stored. The elements
  /// below the diagonal are the mirror images of the stored ones, and no
  /// storage is allocated for them.
  /// </para>
  /// </remarks>
  [Serializable]
  public class SymmetricMatrix : ICloneable, ISerializable
  {
    /// <summary>
    /// These names are the serialization keys shared by GetObjectData and the serialization
    /// constructor; renaming them stops stored data from being read back.
    /// </summary>
    private const string DataVectorName = "DataVector";
    private const string OrderName = "Order";

    /// <summary>
    /// The order of the matrix.
    /// </summary>
    protected int order_;

    /// <summary>
    /// The packed data of the matrix.
    /// </summary>
    protected DoubleVector dataVector_;

    #region Protected constructors

    /// <overloads>
    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="SymmetricMatrix"/> class.
    /// </summary>
    /// </overloads>
    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="SymmetricMatrix"/> 
    /// class of the given order.
    /// </summary>
    /// <param name="order">
    /// The order of the matrix.
    /// </param>
    protected SymmetricMatrix( int order )
    {
      order_ = order;
      // The packed size is n(n+1)/2, so order 4 allocates 10 elements. order*(order+1) exceeds the
      // int range once order passes 46340.
      dataVector_ = new DoubleVector( order_ * (order_ + 1) / 2 );
    }

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="SymmetricMatrix"/> 
    /// class from a given vector.
    /// </summary>
    /// <param name="data">data vector.</param>
    /// <exception cref="MatrixNotSquareException">
    /// The length of <paramref name="data"/> is not consistent with square
    /// symmetric dimensions.
    /// </exception>
    protected SymmetricMatrix( DoubleVector data )
    {
      // The order is derived entirely from the vector length; a length that is not a triangular
      // number yields -1 and is rejected below.
      order_ = CalculateSize( data.Length );
      if (order_ == -1)
      {
        String msg = String.Format("Vector of length {0} cannot be made into a square " +
            "symmetric matrix.", data.Length, order_);
        throw new MatrixNotSquareException(msg);
      }      
      
      // The vector is kept by reference, so later changes to it through the caller's variable show
      // up in this matrix.
      dataVector_ = data;
    }

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="SymmetricMatrix"/>
    /// class of order <paramref name="order"/> from data vector 
    /// <paramref name="data"/>.
    /// </summary>
    /// <param name="data">data vector</param>
    /// <param name="order">order of the matrix</param>
    /// <exception cref="MatrixNotSquareException">
    /// The length of <see cref="DataVector"/> is not consistent with the square
    /// symmetric form of <see cref="SymmetricMatrix"/>.
    /// </exception>
    protected SymmetricMatrix( DoubleVector data, int order )
    {
      order_ = order;
      dataVector_ = data;
      // The required length is n(n+1)/2. A longer vector is accepted, but elements past that point
      // are never reached through the indexer. For order 0, DataIndex(-1,-1) + 1 is 0, so any
      // length passes.
      if (dataVector_.Length < DataIndex(order_-1, order_-1) + 1 )
      {
        String msg = String.Format("Vector of length {0} cannot be made into a " +
            "square {1}x{1} symmetric matrix.", dataVector_.Length, order_);
        throw new MatrixNotSquareException(msg);
      }
    }

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="SymmetricMatrix"/> class of order <paramref name="order"/>.
    /// using the existing data in 
    /// <paramref name="data"/> without copying them.
    /// </summary>
    /// <param name="data">data vector</param>
    /// <param name="order">order of the matrix</param>
    /// <param name="check">check creates an overload which does not perform size checking</param>
    /// <remarks>This constructor makes <i>no</i> copy of 
    /// <paramref name="data"/>; the new matrix becomes 
    /// a <i>shallow copy</i> of <paramref name="data"/>.
    /// Because of this the returned matrix can not be resized.
    /// Use with caution.
    /// </remarks>
    protected SymmetricMatrix( DoubleVector data, int order, bool check )
    {
       // No length check is made. Callers must pass a vector holding at least order*(order+1)/2
       // elements. Clone, ShallowCopy and LeadingSubmatrix rely on this overload because their
       // vectors already satisfy that length.
       dataVector_ = data;
       order_ = order;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SymmetricMatrix"/>
    /// class of order <paramref name="A"/>.<see cref="DoubleMatrix.Rows"/>. 
    /// from a given matrix.
    /// </summary>
    /// <param name="A">Matrix from which to construct.</param>
    /// <exception cref="MatrixNotSquareException">
    /// <paramref name="A"/> is not square.
    /// </exception>
    protected SymmetricMatrix( DoubleMatrix A )
    {
      if ( A.Rows != A.Cols )
        throw new MatrixNotSquareException(
            "Non-square matrix cannot be made into a square triangular matrix.");
      // n(n-1)/2 + n equals n(n+1)/2, the packed length; for n = 3 that is 3 + 3 = 6.
      dataVector_ = new DoubleVector( A.Rows * (A.Rows - 1)/2 + A.Cols );
      order_ = A.Rows;
      int count = 0;
      // The column-then-row walk visits elements in exactly the order DataIndex assigns, so count
      // always equals DataIndex(i,j). Only the upper triangle of A is read; whatever is below its
      // diagonal is ignored.
      for ( int j = 0; j < A.Cols; j++ )
        for ( int i = 0; i <= j; i++ )
          dataVector_[ count++ ] = A[i,j];                
    }

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="SymmetricMatrix"/> class.  
    /// </summary>
    /// <param name="si">serialized object data.</param>
    /// <param name="ctx">context data.</param>
    protected SymmetricMatrix( SerializationInfo si, StreamingContext ctx )
    {
      // The keys read here must match the ones written in GetObjectData.
      order_ = (int)si.GetValue( OrderName, typeof( int ) );
      dataVector_ = (DoubleVector)si.GetValue( DataVectorName, 
                                            typeof( DoubleVector ) );
      // Unlike the (data, order) constructor this check demands the exact packed length, so a
      // stored vector with extra elements is rejected. The order is read first because the check
      // depends on it.
      if ( dataVector_.Length != DataIndex(order_-1, order_-1) + 1 )
      {
        String msg = String.Format("Vector of length {0} cannot be made into a " +
            "{1}x{1} symmetrical matrix.", dataVector_.Length, order_);
        throw new MatrixNotSquareException(msg);
      }
    }
    #endregion Protected constructors
    
    #region Public Properties

    /// <summary>
    /// Gets the order of the matrix.
    /// </summary>
    /// <value><c>Order</c> of a <c>SymmetricMatrix</c> is equal to
    /// its Rows and Columns.</value>
    public int Rows { get { return order_; } }

    /// <summary>
    /// Gets the order of the matrix
    /// </summary>
    /// <value><c>Order</c> of a <c>SymmetricMatrix</c> is equal to
    /// its Rows and Columns.</value>
    public int Cols { get { return order_; } }

    /// <summary>
    /// Gets the order of the matrix <c>A</c>, 
    /// which is either <c>A.Rows</c> or <c>A.Cols</c>.
    /// </summary>
    public int Order { get { return order_; } }

    /// <summary>
    /// Gets or sets the data vector of the matrix.
    /// </summary>
    /// <value>
    /// The data for a symmetric matrix are stored in a
    /// <c>DoubleVector</c> in the upper triangle starting with the
    /// element a00 and going down within columns, then across 
    /// columns.
    /// <para><c>DataVector</c> is of length <c>n*(n + 1)/2</c> where
    /// n is the order of the matrix.</para>
    /// </value>
    public DoubleVector DataVector
    {
      get  { return dataVector_; }
      // The setter does not check the length. An assigned vector must hold at least
      // Order*(Order+1)/2 elements or the indexer will reach past its end.
      set  { dataVector_ = value; }
    }
    #endregion Public Properties

    #region Indexers
    /// <summary>
    /// Gets or sets the elements of the symmetric matrix. 
    /// In C#, this property is the indexer for the <c>SymmetricMatrix</c> class.
    /// </summary>
    /// <param name="row">
    /// The row index of the element to be got or set.
    /// </param>
    /// <param name="col">
    /// The column index of the element to be got or set.
    /// </param>
    /// <value>
    /// Indexed element of the matrix.
    /// </value>
    /// <remarks>
    /// <para>
    /// The indices of the matrix begin at 0 (zero).
    /// e. <c>A[0,0]</c> is the first element in the matrix.
    /// </para>
    /// </remarks>
    /// <exception cref="IndexOutOfRangeException">
    /// An element is accessed that is out of bounds for this matrix.
    /// </exception>
    public double this[int row, int col]
    {
      get
      {
        // Only the upper bound is tested here; the packed index is then computed with DataIndex.
        if (row >= order_ || col >= order_)
        {
          String msg = String.Format("({0},{1}) is out of bounds.", row, col);
          throw new IndexOutOfRangeException(msg);
        }

        return dataVector_[DataIndex(row, col)];
      }

      set
      {
        if (row >= order_ || col >= order_)
        {
          String msg = String.Format("({0},{1}) is out of bounds.", row, col);
          throw new IndexOutOfRangeException(msg);
        }

        // Because (i,j) and (j,i) map to one stored element, writing either position changes both.
        dataVector_[DataIndex(row, col)] = value;
      }
    }

    #endregion

    #region Row and Column accessors

    /// <summary>
    /// Builds the full row of length Order, reading the lower-triangle part through the mirrored
    /// stored elements.
    /// </summary>
    private DoubleVector Row(int i)
    {
      DoubleVector row = new DoubleVector(order_);
      for ( int j = 0; j < order_; j++ )
        row[j] = this[i,j];
      return row;
    }

    private DoubleVector Col(int j)
    {
      // In a symmetric matrix column j equals row j, so the row is reused.
      return Row(j);
    }

    #endregion Row and Column accessors

    #region Methods

    #region Public Methods

    /// <summary>
    /// Returns a new <see cref="SymmetricMatrix"/> containing a deep copy (by value)
    /// of a <c>SymmetricMatrix</c>.
    /// </summary>
    /// <returns>a deep copy of the matrix.</returns>
    public virtual Object Clone()
    {
      // The cloned vector is passed to the unchecked constructor because it already has the length
      // this matrix was built with.
      return new SymmetricMatrix( (DoubleVector) dataVector_.Clone(), order_, false );
    }

    /// <summary>
    /// Deepens a copy-by-reference object to a completely independent copy-by-value
    /// object.
    /// </summary>
    /// <remarks>
    /// A <see cref="SymmetricMatrix"/> is copy-by-reference, and after a 
    /// <see cref="ShallowCopy"/>, the two variables will refer to the 
    /// same data.
    /// The <see cref="DeepenThisCopy"/> method will deepen the copy, so that
    /// the copy refers to an independent copy of the same data.
    /// </remarks>
    public void DeepenThisCopy()
    {
      // Only this instance gets the new vector reference; any matrix that shared the old vector
      // keeps it and no longer sees writes made here.
      dataVector_ = (DoubleVector)dataVector_.Clone();
    }

    /// <summary>
    /// Returns a new <see cref="SymmetricMatrix"/> containing a shallow copy (reference)
    /// of a <c>SymmetricMatrix</c>.
    /// </summary>
    /// <returns>a shallow copy of the matrix.</returns>
    public SymmetricMatrix ShallowCopy()
    {
        // The returned matrix shares this vector, so writes through either matrix, including
        // Transform and the increment operators, are seen by both.
        return new SymmetricMatrix( dataVector_, order_, false );
    }

    /// <summary>
    /// Resize the given matrix.
    /// </summary>
    /// <param name="order">the order of the resized matrix.</param>
    public void Resize( int order )
    {
        // Since columns are packed one after another, the first k(k+1)/2 elements always describe
        // the leading k-by-k block. Shrinking from order 3 to 2 keeps elements 0 to 2, which are
        // (0,0), (0,1) and (1,1), in place.
        order_ = order;
        dataVector_.Resize( DataIndex(order_-1, order_-1) + 1 );
    }

    /// <summary>
    /// Generates a square symmetric matrix of the given order using the 
    /// upper-left elements of this square symmetric matrix
    /// </summary>
    /// <param name="k">the order of the submatrix</param>
    /// <returns>Upper left submatrix</returns>
    public SymmetricMatrix LeadingSubmatrix(int k)
    {
        // Only an order larger than this one is rejected here.
        if (k > order_)
        {
            String msg = String.Format(
                "Cannot make a {0}x{0} submatrix from a {1}x{1} matrix",
                k, order_);
            throw new IndexOutOfRangeException(msg);
        }

        // The Range end is DataIndex(k-1,k-1), the last packed element of the leading block. For k
        // = 2 that is Range(0, 2), three elements. k equal to the current order is allowed and
        // covers the whole vector.
        return new SymmetricMatrix(
            dataVector_[new Range(0, DataIndex(k - 1, k - 1))],
            k, 
            false);
    }

    #endregion Public Methods

    #region Overridden Methods
    /// <summary>
    /// Returns a string representation of the <c>SymmetricMatrix</c> 
    /// object.
    /// </summary>
    /// <returns>
    /// A <c>String</c> representation of this <c>SymmetricMatrix</c>. 
    /// </returns>
    public override String ToString()
    {
      return FormatMatrix( false,  null );
    }

    /// <summary>
    /// Returns a string representation of the matrix using the indicated 
    /// format string.
    /// </summary>
    /// <returns>a <c>String</c> representation of the matrix.</returns>
    public String ToString(string formatString)
    {
      return FormatMatrix( true, formatString );
    }

    /// <summary>
    /// Determines whether two <c>SymmetricMatrix</c> objects are equal.
    /// </summary>
    /// <param name="o">The <c>Object</c> to compare with
    /// the current Object</param>
    /// <returns>
    /// True if the specified <c>Object</c> is 
    /// equal to the current <c>Object</c>; otherwise, false.
    /// </returns>
    public override bool Equals(object o)
    {
      // The exact-type test means an instance of a derived class is never equal to a plain
      // SymmetricMatrix, even with the same data.
      if (o == null || o.GetType() != this.GetType() )
        return false;
      SymmetricMatrix A2 = (SymmetricMatrix) o;
      if ( A2.order_ != order_ ) 
        return false;
      // The comparison covers the whole data vector, including any elements beyond the packed
      // length.
      return dataVector_.Equals( A2.DataVector );
    }

    /// <summary>
    /// Returns the hash code for this <see cref="SymmetricMatrix"/>.
    /// </summary>
    /// <returns>
    /// A hashcode for the current <see cref="SymmetricMatrix"/>.
    /// </returns>
    public override int GetHashCode()
    {
      // The order is mixed in so that matrices of different orders are less likely to share a hash
      // code. The result relies only on order_ and the data vector, the same fields Equals
      // compares.
      int hc = dataVector_.GetHashCode();
      hc ^= order_;
      return hc;
    }

    /// <summary>
    /// Fills the <see cref="SerializationInfo"/> with the data needed to serialize the target object.
    /// </summary>
    /// <param name="si">serialization info.</param>
    /// <param name="ctx">context data.</param>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      // The order is written as well as the vector so the serialization constructor can check the
      // vector length against it.
      si.AddValue( OrderName, (Object) order_, order_.GetType() );
      si.AddValue( DataVectorName, dataVector_, dataVector_.GetType() );
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Returns a string representation of the <c>SymmetricMatrix</c> 
    /// object.
    /// </summary>
    /// <returns>
    /// A <c>String</c> representation of this <c>SymmetricMatrix</c>. 
    /// </returns>
    private String FormatMatrix( bool useFormatString, String formatString )
    {
        StringBuilder sb = new StringBuilder();
        String str = String.Format( "{0}x{1} [ ", order_, order_ );
        sb.Append(str);
        // Every one of the n*n positions is printed row by row, with lower-triangle values taken
        // from their mirrored stored elements. An extra space separates rows: [[1,2],[2,3]] prints
        // as "2x2 [ 1 2  2 3 ]".
        for (int i = 0; i < order_; i++)
        {
            for (int j = 0; j < order_; j++)
            {
                if (useFormatString)
                    sb.Append(dataVector_[ DataIndex(i, j) ].ToString( formatString ));
                else
                    sb.Append(dataVector_[ DataIndex(i, j) ]);
                sb.Append(' ');
                if (j == order_ - 1 && i < order_-1)
                    sb.Append(' ');
            }
        }
        sb.Append(']');
        return sb.ToString();
    }

    /// <summary>
    /// Returns the index corresponding to the matrix element (i,j)
    /// in the data vector.
    /// </summary>
    /// <param name="r">Row of the matrix.</param>
    /// <param name="c">Column of the matrix.</param>
    /// <returns>The index into the data vector.</returns>
    private int DataIndex(int r, int c)
    {
        if (r <= c)
            return c * (c + 1) / 2 + r;
        else 
            return DataIndex(c, r);
    }

    /// <summary>
    /// The order of the square symmetric matrix created from a data vector
    /// of length <paramref name="l"/>, or -1 if l cannot be used to 
    /// create a square symmetric matrix.
    /// </summary>
    /// <param name="l">Length of <see cref="DataVector"/>.</param>
    /// <returns>Order of the square symmetric matrix, or -1.</returns>
    private int CalculateSize(int l)
    {
        // A packed vector of length l holds n(n+1)/2 elements, so 2l must equal n(n+1). Because
        // n*n <= n(n+1) < (n+1)*(n+1), the floor of the square root of 2l is the only candidate n.
        // For l = 6, 2l = 12, floor(sqrt 12) = 3 and 3*4 = 12, giving order 3. For l = 7, 2l = 14
        // gives 3 but 3*4 != 14, so -1. For l = 0 the result is order 0.
        int tmp = 2 * l;
        int tmp2 = (int) Math.Floor(Math.Sqrt((double) tmp));
        if (tmp2 * (tmp2 + 1) == tmp)
            return tmp2;
        else
            return -1;
    }

    #endregion Private methods
    #endregion Methods

    #region Aplication of Functions

    /// <summary>
    /// Overloaded. Returns the result of applying a method with 
    /// the signature <c>double (double)</c> to each element of a matrix.
    /// </summary>
    /// <param name="function">
    /// The unary function to apply to each element of the matrix.
    /// </param>
    /// <returns>
    /// The result of applying the given method.
    /// </returns>
    public SymmetricMatrix Apply( NMathFunctions.DoubleUnaryFunction function )
    {
      // Functions act on the packed storage, so each off-diagonal pair is evaluated once and the
      // result stays symmetric. The two-argument constructor checks that the returned vector has a
      // valid length.
      return new SymmetricMatrix( dataVector_.Apply( function ), order_ );
    }

    /// <summary>
    /// Overloaded.  Returns the result of applying a method of signature 
    /// <c>double (int, double)</c> to each element of a matrix.
    /// </summary>
    /// <param name="function">
    /// A method capable of accepting a <c>double</c> and an <c>int</c> parameter.
    /// </param>
    /// <param name="x">
    /// The <c>int</c> parameter to be passed to <paramref name="function"/>
    /// </param>
    /// <returns>
    /// The result of applying  the given function to each element of this
    /// matrix.
    /// </returns>
    public SymmetricMatrix Apply( NMathFunctions.DoubleIntFunction function, int x )
    {
      return new SymmetricMatrix( dataVector_.Apply( function, x ), order_ );
    }

    /// <summary>
    /// Overloaded.  Returns the result of applying a method with signature 
    /// <c>double (double, double)</c> to each element of a matrix.
    /// </summary>
    /// <param name="function">
    /// The binary function to apply to each element of the matrix.
    /// </param>
    /// <param name="x">
    /// The double value to be passed to the <c>function</c> argument
    /// as the second argument.
    /// </param>
    /// <returns>
    /// The result of applying the given method to each element of
    /// the matrix with the value as the second argument.
    /// </returns>
    public SymmetricMatrix Apply( NMathFunctions.DoubleBinaryFunction function, double x )
    {
      return new SymmetricMatrix( dataVector_.Apply( function, x ), order_ );
    }

    /// <summary>
    /// Returns the result of applying a binary method 
    /// with the signature <c>double (double, double)</c> to the
    /// corresponding elements of this matrix and another of the
    /// same size and type.
    /// </summary>
    /// <param name="function">
    /// The binary function to apply to each pair of corresponding 
    /// elements of the two matrices.
    /// </param>
    /// <param name="B">
    /// The other <c>SymmetricMatrix</c> to which to apply the function.
    /// </param>
    /// <returns>The result of applying the given method to the matrices.</returns>
    /// <exception cref="MismatchedSizeException">B.Order != this.Order</exception>
    public SymmetricMatrix Apply( NMathFunctions.DoubleBinaryFunction function, SymmetricMatrix B )
    {
      if ( order_ != B.Order )
      {
        throw new MismatchedSizeException( "Applying binary function", order_, B.Order );
      }
      // The orders are checked first because the packed vectors are combined position by position,
      // which only matches elements when both matrices have the same layout.
      return new SymmetricMatrix( dataVector_.Apply( function, B.DataVector ), order_ );
    }


    /// <summary>
    /// Returns the result of applying a method with the signature <c>double (DoubleVector)</c>
    /// to the row vectors of a matrix.
    /// </summary>
    /// <param name="function">
    /// The function to apply to the row vectors of the matrix.
    /// </param>
    /// <returns>
    /// The <c>DoubleVector</c> result of applying the given method.
    /// </returns>
    public DoubleVector Apply( NMathFunctions.DoubleVectorDoubleFunction function )
    {
        // The result has one entry per row. Each row is rebuilt at full length, so the function
        // sees all n elements including the mirrored ones.
        DoubleVector result = new DoubleVector(order_);
        for (int i = 0; i < order_; ++i)
        {
            result[i] = function(Row(i));
        }
        return result;
    }

    /// <summary>
    /// Overloaded. Transforms a symmetric matrix by applying
    /// the given function to each element.
    /// </summary>
    /// <param name="function">
    /// The unary function to apply to each element of the matrix.
    /// </param>
    public void Transform( NMathFunctions.DoubleUnaryFunction function )
    {
      // Works in place on the shared vector, so any ShallowCopy of this matrix changes too.
      dataVector_.Transform( function );
    }

    /// <summary>
    /// Overloaded.  Transforms a symmetric matrix by applying
    /// the given function to each element of the matrix.
    /// </summary>
    /// <param name="function">
    /// A method capable of accepting a double and an int parameter.
    /// </param>
    /// <param name="x">
    /// The int parameter to pass to the <paramref name="function"/> argument.
    /// </param>
    public void Transform( NMathFunctions.DoubleIntFunction function, int x )
    {
      dataVector_.Transform( function, x );
    }

    /// <summary>
    /// Overloaded.  Transforms a square symmetric matrix by applying 
    /// the given function to each element with the given value as the 
    /// second argument.
    /// </summary>
    /// <param name="function">
    /// The binary function to apply to each element of the matrix.
    /// </param>
    /// <param name="x">
    /// The value to be passed to the <paramref name="function"/> as
    /// the second parameter.
    /// </param>
    public void Transform(NMathFunctions.DoubleBinaryFunction function, double x)
    {
      dataVector_.Transform(function, x);
    }

    /// <summary>
    /// Transforms this matrix by applying the given method to each 
    /// corresponding element of both this and another matrix.
    /// </summary>
    /// <param name="function">
    /// The binary function to apply to each pair of corresponding elements.
    /// </param>
    /// <param name="B">
    /// Other <c>SymmetricMatrix</c>.
    /// </param>
    /// <exception cref="MismatchedSizeException">B.Order != this.Order</exception>
    public void Transform( NMathFunctions.DoubleBinaryFunction function, SymmetricMatrix B )
    {
      if ( order_ != B.Order )
      {
        throw new MismatchedSizeException( "Apply binary function", order_, B.Order );
      }
      // B is only read; this matrix is changed in place.
      dataVector_.Transform( function, B.DataVector );
    }


    #endregion Aplication of Functions

    #region Specialized Operations
    
    /// <summary>
    /// Returns the transpose of this matrix, which for a symmetric
    /// matrix is the matrix itself.
    /// </summary>
    /// <returns>The transpose</returns>
    public SymmetricMatrix Transpose()
    {
      // The same instance is returned, not a copy, so changes made through the result also change
      // this matrix.
      return this;
    }
    #endregion Specialized Operations

    #region Static Methods

    /// <summary>
    /// Returns the additive inverse of a <c>SymmetricMatrix</c>.
    /// </summary>
    /// <param name="A">Matrix to negate.</param>
    /// <returns>-A</returns>
    public static SymmetricMatrix Negate(SymmetricMatrix A)
    {
        return -A;
    }

    /// <summary>
    /// Returns the sum of two <c>SymmetricMatrix</c>s.
    /// </summary>
    /// <param name="A">Matrix to add</param>
    /// <param name="B">Matrix to add</param>
    /// <returns>A + B</returns>
    /// <exception cref="MismatchedSizeException">B.Order != A.Order</exception>
    public static SymmetricMatrix Add(SymmetricMatrix A, SymmetricMatrix B)
    {
        return A + B;
    }

    /// <summary>
    /// Overloaded.  Returns the sum of a <c>SymmetricMatrix</c> and a scalar.
    /// </summary>
    /// <param name="A">Matrix to add</param>
    /// <param name="s">Value to add</param>
    /// <returns>A + s</returns>
    public static SymmetricMatrix Add(SymmetricMatrix A, double s)
    {
        return A + s;
    }

    /// <summary>
    /// Overloaded. Returns the sum of a <c>SymmetricMatrix</c>
    /// and a scalar.
    /// </summary>
    /// <param name="s"><c>double</c> to add</param>
    /// <param name="A"><c>SymmetricMatrix</c> to add</param>
    /// <returns>s + A</returns>
    public static SymmetricMatrix Add(double s, SymmetricMatrix A)
    {
        return A + s;
    }

    /// <summary>
    /// Returns the difference of two matrices.
    /// </summary>
    /// <param name="A">Matrix from which to subtract.</param>
    /// <param name="B">Matrix to be subtracted.</param>
    /// <returns>A - B</returns>
    /// <exception cref="MismatchedSizeException">B.Order != A.Order</exception>
    public static SymmetricMatrix Subtract(SymmetricMatrix A, SymmetricMatrix B)
    {
        return A - B;
    }

    /// <summary>
    /// Overloaded. Returns the difference of a <c>SymmetricMatrix</c>
    /// and a scalar.
    /// </summary>
    /// <param name="A">Matrix from which to subtract.</param>
    /// <param name="s"><c>double</c> to be subtracted.</param>
    /// <returns>A - s</returns>
    public static SymmetricMatrix Subtract(SymmetricMatrix A, double s)
    {
        return A - s;
    }

    /// <summary>
    /// Overloaded. Returns the difference of a <c>SymmetricMatrix</c>
    /// and a scalar.
    /// </summary>
    /// <param name="s"><c>double</c> to be subtracted.</param>
    /// <param name="A">Matrix from which to subtract.</param>
    /// <returns>s - A</returns>
    public static SymmetricMatrix Subtract(double s, SymmetricMatrix A)
    {
        // The scalar comes first, so each element becomes s minus that element.
        return s - A;
    }

    /// <summary>
    /// Returns the componentwise product of two <c>SymmetricMatrix</c>s.
    /// </summary>
    /// <param name="A">Matrix to mutiply.</param>
    /// <param name="B">Other matrix to multiply.</param>
    /// <returns>A * B</returns>
    /// <exception cref="MismatchedSizeException">B.Order != A.Order</exception>
    public static SymmetricMatrix Multiply(SymmetricMatrix A, 
      SymmetricMatrix B)
    {
        return A * B;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise product of a 
    /// <c>SymmetricMatrix</c>
    /// and a scalar.
    /// </summary>
    /// <param name="A">Matrix to multiple.</param>
    /// <param name="s"><c>double</c> to multiple.</param>
    /// <returns>A * s</returns>
    public static SymmetricMatrix Multiply(SymmetricMatrix A, double s)
    {
        // Forwards to s * A, which in turn calls A * s.
        return s * A;
    }

    /// <summary>
    /// Overloaded.  Returns the componentwise product of a 
    /// scalar and a <c>SymmetricMatrix</c>.
    /// </summary>
    /// <param name="s"><c>double</c> to multiple.</param>
    /// <param name="A">Matrix to multiple.</param>
    /// <returns>s * A</returns>
    public static SymmetricMatrix Multiply(double s, SymmetricMatrix A)
    {
        return s * A;
    }

    /// <summary>
    /// Returns the componentwise quotient of two 
    /// <c>SymmetricMatrix</c>s.
    /// </summary>
    /// <param name="A">Matrix to divide.</param>
    /// <param name="B">Other matrix of divide.</param>
    /// <returns>A / B</returns>
    /// <exception cref="MismatchedSizeException">B.Order != A.Order</exception>
    public static SymmetricMatrix Divide(SymmetricMatrix A, 
      SymmetricMatrix B)
    {
        return A / B;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise quotient of a 
    /// <c>SymmetricMatrix</c>
    /// and a scalar.
    /// </summary>
    /// <param name="A">Matrix to divide.</param>
    /// <param name="s"><c>double</c> to divide.</param>
    /// <returns>A / s</returns>
    public static SymmetricMatrix Divide(SymmetricMatrix A, double s)
    {
        return A / s;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise quotient of a scalar
    /// and a <c>SymmetricMatrix</c>.
    /// </summary>
    /// <param name="s"><c>double</c> do divide.</param>
    /// <param name="A"><c>SymmetricMatrix</c> to divide.</param>
    /// <returns>s / A</returns>
    public static SymmetricMatrix Divide(double s, SymmetricMatrix A)
    {
        return s / A;
    }

    #endregion Static methods

    #region Operator Overloads

    /// <summary>
    /// Returns the given matrix.
    /// </summary>
    /// <param name="A">Matrix to return.</param>
    /// <returns>+A</returns>
    public static SymmetricMatrix operator +(SymmetricMatrix A)
    {
        return A;
    }

    /// <summary>
    /// Overloaded. Unary minus.  Returns the additive inverse of a matrix.
    /// </summary>
    /// <param name="A">Matrix to negate.</param>
    /// <returns>-A</returns>
    public static SymmetricMatrix operator -(SymmetricMatrix A)
    {
        // A new matrix is built from the negated vector; the two-argument constructor checks its
        // length.
        SymmetricMatrix temp = new SymmetricMatrix(-A.dataVector_, A.order_);
        return temp;
    }

    /// <summary>
    /// Prefix increment operator, adding 1.0 to each element of A.
    /// </summary>
    /// <param name="A">Matrix to increment.</param>
    /// <returns>The incremented matrix.</returns>
    public static SymmetricMatrix operator ++(SymmetricMatrix A)
    {
      // The result of the vector increment is stored back into A, so A itself is changed and the
      // same instance is returned.
      DoubleVector data = A.DataVector;
      A.DataVector = ++data;
      return A;
    }

    /// <summary>
    /// Prefix decrement operator, subtracting 1.0 from each element of A.
    /// </summary>
    /// <param name="A">Matrix to decrement.</param>
    /// <returns>The decremented matrix.</returns>
    public static SymmetricMatrix operator --(SymmetricMatrix A)
    {
      // As with ++, A is changed and returned rather than a new matrix being built.
      DoubleVector data = A.DataVector;
      A.DataVector = --data;
      return A;
    }

    /// <summary>
    /// Overloaded. Equality operator. Returns true if the two 
    /// <c>Matrix</c> objects have the same order (determined by 
    /// <c>Order</c>)
    /// and their corresponding stored elements are equal.
    /// </summary>
    /// <param name="A">Matrix to compare.</param>
    /// <param name="B">Matrix to compare.</param>
    /// <returns>true if <c>A</c> is equal to <c>B</c>.</returns>
    public static bool operator ==(SymmetricMatrix A, SymmetricMatrix B)
    {
      // If A is null, the result is true only when B is null too.
      if ((object)A == null)
        return (object)B == null;

      // Equals returns false when B is null, so a non-null A never equals null.
      return A.Equals(B);
    }

    /// <summary>
    /// Overloaded. Inequality operator. Returns true if the two 
    /// <c>Matrix</c> objects
    /// do not have the same order (determined by <c>Order</c>)
    /// or their corresponding stored elements are not 
    /// equal.
    /// </summary>
    /// <param name="A">Matrix to compare.</param>
    /// <param name="B">Matrix to compare.</param>
    /// <returns>
    /// true if <c>A</c> is not equal to <c>B</c>.
    /// </returns>
    public static bool operator !=(SymmetricMatrix A, SymmetricMatrix B)
    {
      // Defined through == so the null handling stays the same for both operators.
      return !(A == B);
    }

    /// <summary>
    /// Overloaded. Returns the componentwise sum of two <c>SymmetricMatrix</c>s.
    /// </summary>
    /// <param name="A">Matrix to add.</param>
    /// <param name="B">Other matrix to add.</param>
    /// <returns>A + B</returns>
    /// <exception cref="MismatchedSizeException">A.Order != B.Order</exception>
    public static SymmetricMatrix operator +(SymmetricMatrix A, 
      SymmetricMatrix B)
    {
      // The order is tested before the vectors are combined, since packed elements only correspond
      // between matrices of equal order.
      if (A.order_ != B.order_)
        throw new MismatchedSizeException(
            "Adding lower symmetric matrices", A.order_, B.order_);
      SymmetricMatrix temp = new SymmetricMatrix(A.dataVector_ + B.dataVector_,
          A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the sum of a <c>Matrix</c> and a scalar.
    /// </summary>
    /// <param name="A">Matrix to add.</param>
    /// <param name="s">scalar to add.</param>
    /// <returns>A + s</returns>
    public static SymmetricMatrix operator +(SymmetricMatrix A, double s)
    {
      // The scalar is added to each stored element once, so an off-diagonal pair still holds one
      // value and both mirrored positions see s added. The same holds for the other scalar
      // operators.
      SymmetricMatrix temp = new SymmetricMatrix(A.dataVector_ + s, A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the sum of a scalar and a 
    /// <c>SymmetricMatrix</c>.
    /// </summary>
    /// <param name="s">scalar to add.</param>
    /// <param name="A">Matrix to add.</param>
    /// <returns>s + A</returns>
    public static SymmetricMatrix operator +(double s, SymmetricMatrix A)
    {
      SymmetricMatrix temp = new SymmetricMatrix(A.dataVector_ + s, A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise difference of two 
    /// <c>SymmetricMatrix</c>s.
    /// </summary>
    /// <param name="A">Matrix to subtract.</param>
    /// <param name="B">Other matrix to subtract.</param>
    /// <returns>A - B</returns>
    /// <exception cref="MismatchedSizeException">A.Order != B.Order</exception>
    public static SymmetricMatrix operator -(SymmetricMatrix A, 
      SymmetricMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException(
            "Subtracting lower symmetric matrices", A.order_, B.order_);
      SymmetricMatrix temp = new SymmetricMatrix(A.dataVector_ - B.dataVector_,
          A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the difference of a <c>SymmetricMatrix</c>
    /// and a scalar.
    /// </summary>
    /// <param name="A">Matrix from where to subtract.</param>
    /// <param name="s">scalar to be subtracted.</param>
    /// <returns>A - s</returns>
    public static SymmetricMatrix operator -(SymmetricMatrix A, double s)
    {
      SymmetricMatrix temp = new SymmetricMatrix(A.dataVector_ - s, A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the difference of a scalar and a 
    /// <c>SymmetricMatrix</c>.
    /// </summary>
    /// <param name="s">scalar from where to subtract.</param>
    /// <param name="A">Matrix to subtract.</param>
    /// <returns>s - A</returns>
    public static SymmetricMatrix operator -(double s, SymmetricMatrix A)
    {
      // Each element becomes s minus that element; for s = 5 and an element of 2 the result is 3.
      SymmetricMatrix temp = new SymmetricMatrix(s - A.dataVector_, A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise product of two 
    /// <c>SymmetricMatrix</c>s.
    /// </summary>
    /// <param name="A">Matrix to multiply.</param>
    /// <param name="B">Other matrix to multiply.</param>
    /// <returns>A * B</returns>
    /// <exception cref="MismatchedSizeException">A.Order != B.Order</exception>
    public static SymmetricMatrix operator *(SymmetricMatrix A, 
      SymmetricMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException(
            "Multiplying lower symmetric matrices", A.order_, B.order_);
      SymmetricMatrix temp = new SymmetricMatrix(A.dataVector_ * B.dataVector_,
          A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise product of a 
    /// <c>SymmetricMatrix</c>
    /// and a scalar.
    /// </summary>
    /// <param name="A">Matrix to multiple.</param>
    /// <param name="s">scalar to multiple.</param>
    /// <returns>A * s</returns>
    public static SymmetricMatrix operator *(SymmetricMatrix A, double s)
    {
      SymmetricMatrix temp = new SymmetricMatrix(A.dataVector_ * s, A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise product of a 
    /// scalar and a <c>SymmetricMatrix</c>.
    /// </summary>
    /// <param name="s">scalar to multiple.</param>
    /// <param name="A">Matrix to multiple.</param>
    /// <returns>s * A</returns>
    public static SymmetricMatrix operator *(double s, SymmetricMatrix A)
    {
      // Defined through A * s so both scalar orders share one implementation.
      return A * s;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise quotient of two
    /// <c>SymmetricMatrix</c> objects.
    /// </summary>
    /// <param name="A">Matrix to divide.</param>
    /// <param name="B">Other matrix to divide.</param>
    /// <returns>A / B</returns>
    /// <exception cref="MismatchedSizeException">A.Order != B.Order</exception>
    public static SymmetricMatrix operator /(
		  SymmetricMatrix A, SymmetricMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException(
          "Dividing lower symmetric matrices", A.order_, B.order_);
      SymmetricMatrix temp = new SymmetricMatrix(A.dataVector_ / B.dataVector_,
          A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise quotient of 
    /// a <c>SymmetricMatrix</c>
    /// object and a scalar.
    /// </summary>
    /// <param name="A">Matrix to divide.</param>
    /// <param name="s">scalar to divide.</param>
    /// <returns>A / s</returns>
    public static SymmetricMatrix operator /(SymmetricMatrix A, double s)
    {
      // Division follows IEEE double rules, so dividing by 0.0 gives infinity or NaN rather than
      // an exception.
      SymmetricMatrix temp = new SymmetricMatrix(A.dataVector_ / s, A.order_);
      return temp;
    }

    /// <summary>
    /// Overloaded. Returns the componentwise quotient of a 
    /// scalar and a <c>SymmetricMatrix</c>.
    /// </summary>
    /// <param name="s">scalar to divide.</param>
    /// <param name="A">Matrix to divide.</param>
    /// <returns>s / A</returns>
    public static SymmetricMatrix operator /(double s, SymmetricMatrix A)
    {
      // Each element becomes s divided by that element; a zero element gives infinity or NaN.
      SymmetricMatrix temp = new SymmetricMatrix(s / A.dataVector_, A.order_);
      return temp;
    }

    /// <summary>
    /// Converts the given matrix to a <see cref="DoubleMatrix"/>.
    /// </summary>
    /// <param name="A">Matrix to convert</param>
    /// <returns><see cref="DoubleMatrix"/> equivalent of 
    /// <paramref name="A"/></returns>
    public static DoubleMatrix ToGeneralMatrix(SymmetricMatrix A)
    {
      // The result is a full n-by-n matrix, so it needs n*n storage rather than n(n+1)/2.
      DoubleMatrix res = new DoubleMatrix(A.Rows, A.Cols);
      double val;
      for (int i = 0; i < A.Rows; i++)
      {
        // j starts at i so each stored element is read once and written to both mirrored
        // positions; diagonal elements are simply written twice with the same value.
        for (int j = i; j < A.Cols; j++)
        {
          val = A[i, j];

          res[i, j] = val;
          res[j, i] = val;
        }
      }
      return res;
    }
    #endregion Operators
  }
}
