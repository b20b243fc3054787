/*
 * Computes and holds a singular value decomposition of a single-precision matrix. Factor chooses
 * LAPACK-style job codes from three flags: whether left vectors, right vectors, or a full rather
 * than thin set are wanted. It then calls one of two native routines on a copy of the input. The
 * routine returns the right singular vectors transposed, and Factor stores them untransposed, so
 * both vector matrices keep one singular vector per column. Truncate, Rank and the accessors all
 * read the state Factor leaves behind. Clone and serialization carry the same six fields.
 */
using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  [Serializable]
  internal class FloatSVDecomp : ICloneable, ISerializable
  {
    /// <summary>
    /// Keys under which GetObjectData writes each field and the serialization constructor reads it
    /// back; the two sides must use the same names.
    /// </summary>
    private const string LeftVectorsName = "LeftVectors";
    private const string RightVectorsName = "RightVectors";
    private const string SingularValuesName = "SingularValues";
    private const string ColsName = "Cols";
    private const string RowsName = "Rows";
    private const string InfoName = "Info";

    private int rows_;
    private int cols_;
    private FloatMatrix leftVectors_;
    private FloatMatrix rightVectors_;
    private FloatVector singularValues_;
    /// <summary>
    /// Status code returned by the native routine. Factor throws on negative values, so afterwards
    /// only zero or a positive value can remain here.
    /// </summary>
    private int info_;

    /// <summary>
    /// Leaves every field at its default, with null matrices. Clone uses it and then fills all
    /// fields itself.
    /// </summary>
    internal FloatSVDecomp() { }

    internal FloatSVDecomp( FloatMatrix A, bool computeLeftVectors, bool computeRightVectors,
        bool computeFull )
    {
      Factor( A, computeLeftVectors, computeRightVectors, computeFull );
    }

    internal FloatSVDecomp( FloatMatrix A )
    {
      Factor( A );
    }

    internal FloatSVDecomp( SerializationInfo si, StreamingContext ctx )
    {
      rows_         = si.GetInt32( RowsName );
      cols_         = si.GetInt32( ColsName );
      leftVectors_  = (FloatMatrix)si.GetValue( LeftVectorsName, typeof( FloatMatrix ) );
      rightVectors_ = (FloatMatrix)si.GetValue( RightVectorsName, typeof( FloatMatrix ) );
      singularValues_ = (FloatVector)si.GetValue( SingularValuesName, typeof( FloatVector ) );
      info_         = si.GetInt32( InfoName );
    }

    internal int Rows
    {
      get { return rows_; }
    }

    internal int Cols
    {
      get { return cols_; }
    }

    /// <summary>
    /// Reads the column count of leftVectors_, which is 0 when left vectors were not requested,
    /// because Factor then stores a 0 by 0 matrix.
    /// </summary>
    internal int NumberLeftVectors
    {
      get { return leftVectors_.Cols; }
    }

    internal int NumberRightVectors
    {
      get { return rightVectors_.Cols; }
    }

    internal FloatMatrix LeftVectors
    {
      get { return leftVectors_; }
    }

    internal FloatMatrix RightVectors
    {
      get { return rightVectors_; }
    }

    internal FloatVector SingularValues
    {
      get { return singularValues_; }
    }

    /// <summary>
    /// Counts leading positive singular values and stops at the first that is not positive. For
    /// example, [5, 2, 0, 0] gives 2. After Truncate has zeroed the tail, the result equals the
    /// index where truncation began.
    /// </summary>
    internal int Rank
    {
      get
      {
        int count = 0;
        while ( count < singularValues_.Length &&
             singularValues_[count] > 0 )
        {
          count++;
        }

        return count;
      }
    }

    internal bool Fail
    {
      // Any nonzero status counts as failure. Because Factor has already thrown on negative codes,
      // this reports only positive codes from the routine.
      get { return info_ != 0 ? true : false; }
    }

    /// <summary>
    /// Column i of the stored left vectors; the same holds for RightVector, since Factor stores the
    /// right vectors untransposed.
    /// </summary>
    internal FloatVector LeftVector( int i )
    {
      return leftVectors_.Col( i );
    }

    internal FloatVector RightVector( int i )
    {
      return rightVectors_.Col( i );
    }

    internal float SingularValue( int i )
    {
      return singularValues_[i];
    }

    internal void Truncate( float tolerance )
    {
      Truncate( tolerance, false );
    }

    /// <summary>
    /// Default factorization with both left and right vectors in thin form, so each has min(rows,
    /// cols) columns.
    /// </summary>
    internal void Factor( FloatMatrix A )
    {
      Factor( A, true, true, false );
    }

    /// <summary>
    /// Deep-copies both matrices and the singular values, so truncating the clone leaves this
    /// instance unchanged. Assumes Factor or deserialization has already set them.
    /// </summary>
    public object Clone()
    {
      FloatSVDecomp theClone  = new FloatSVDecomp();
      theClone.rows_          = rows_;
      theClone.cols_          = cols_;
      theClone.leftVectors_   = (FloatMatrix)leftVectors_.Clone();
      theClone.rightVectors_  = (FloatMatrix)rightVectors_.Clone();
      theClone.singularValues_ = (FloatVector)singularValues_.Clone();
      theClone.info_          = info_;
      return theClone;
    }

    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( RowsName, rows_ );
      si.AddValue( ColsName, cols_ );
      si.AddValue( LeftVectorsName, leftVectors_, typeof( FloatMatrix ) );
      si.AddValue( RightVectorsName, rightVectors_, typeof( FloatMatrix ) );
      si.AddValue( SingularValuesName, singularValues_, typeof( FloatVector ) );
      si.AddValue( InfoName, info_ );
    }

    private void Factor( FloatMatrix A,
        bool computeLeftVectors, bool computeRightVectors,
        bool computeFull )
    {
      rows_ = A.Rows;
      cols_ = A.Cols;

      // Length of the singular value vector and the column count of thin left vectors; for a 5 by
      // 3 matrix this is 3.
      int minNumber = (rows_ < cols_) ? rows_ : cols_;

      FloatMatrix leftVectors;
      FloatMatrix rightVectorsTranspose;
      // The routine is given this copy rather than A, and every call passes each matrix's row
      // count as its leading dimension.
      FloatMatrix originalMatrix = StatsFunctions.CopyOnlyReal( A );
      singularValues_ = new FloatVector( minNumber );

      char job;
      if ( computeLeftVectors && computeRightVectors &&
           ! computeFull )
      {
        // Thin case with both vector sets: for a 5 by 3 matrix, the left vectors are 5 by 3 and
        // the transposed right vectors are 3 by 3.
        job = 'S';
        leftVectors = new FloatMatrix( A.Rows, minNumber );
        rightVectorsTranspose = new FloatMatrix( minNumber, A.Cols );
        info_ = StatsKernel.StatsDotNetBlas.SVDFromGeneralDC(
            (sbyte) job, originalMatrix.Rows,
            originalMatrix.Cols, originalMatrix.DataBlock, originalMatrix.Rows,
            singularValues_.DataBlock, leftVectors.DataBlock, leftVectors.Rows,
            rightVectorsTranspose.DataBlock, rightVectorsTranspose.Rows );
      }
      else if ( computeLeftVectors && ! computeRightVectors &&
                ! computeFull )
      {
        if ( rows_ < cols_ )
        {
          job = 'S';
          leftVectors = new FloatMatrix( A.Rows, minNumber );
          rightVectorsTranspose = new FloatMatrix( minNumber, A.Cols );
          info_ = StatsKernel.StatsDotNetBlas.SVDFromGeneralDC(
          (sbyte) job, originalMatrix.Rows,
              originalMatrix.Cols, originalMatrix.DataBlock, originalMatrix.Rows,
              singularValues_.DataBlock, leftVectors.DataBlock, leftVectors.Rows,
              rightVectorsTranspose.DataBlock, rightVectorsTranspose.Rows ); 
          // The routine had to fill right vectors as well, so they are discarded here. The
          // transpose at the end then yields an empty right-vector matrix, as in the other
          // left-only branch.
          rightVectorsTranspose.ResizeAndClear( 0, 0 ); 
        }
        else 
        {
          char jobleft = 'S';
          char jobright = 'N';

          leftVectors = new FloatMatrix( A.Rows, minNumber );
          rightVectorsTranspose = new FloatMatrix( 0, 0 );
          // When rows are not fewer than cols, the non-DC routine runs with separate job codes,
          // and 'N' for the right side skips them entirely.
          info_ = StatsKernel.StatsDotNetBlas.SVDFromGeneral(
              (sbyte) jobleft, (sbyte) jobright, originalMatrix.Rows,
              originalMatrix.Cols, originalMatrix.DataBlock, originalMatrix.Rows,
              singularValues_.DataBlock, leftVectors.DataBlock, leftVectors.Rows,
              rightVectorsTranspose.DataBlock, rightVectorsTranspose.Rows );
        } 
      }
      else      
      if ( ! computeLeftVectors && computeRightVectors &&
           ! computeFull )
      {
        char jobleft = 'N';
        char jobright = 'S';

        leftVectors = new FloatMatrix( 0, 0 );
        rightVectorsTranspose = new FloatMatrix( minNumber, A.Cols );
        info_ = StatsKernel.StatsDotNetBlas.SVDFromGeneral(
            (sbyte) jobleft, (sbyte) jobright, originalMatrix.Rows,
            originalMatrix.Cols, originalMatrix.DataBlock, originalMatrix.Rows,
            singularValues_.DataBlock, leftVectors.DataBlock, leftVectors.Rows,
            rightVectorsTranspose.DataBlock, rightVectorsTranspose.Rows );
      }
      else
      if ( computeLeftVectors && computeRightVectors &&
           computeFull )
      {
        job = 'A';
        // Full case: the left vectors are square with A's row count and the right vectors are
        // square with A's column count. The singular value vector still has only minNumber
        // entries.
        leftVectors = new FloatMatrix( A.Rows, A.Rows );
        rightVectorsTranspose = new FloatMatrix( A.Cols, A.Cols );
        info_ = StatsKernel.StatsDotNetBlas.SVDFromGeneralDC(
            (sbyte) job, originalMatrix.Rows,
            originalMatrix.Cols, originalMatrix.DataBlock, originalMatrix.Rows,
            singularValues_.DataBlock, leftVectors.DataBlock, leftVectors.Rows,
            rightVectorsTranspose.DataBlock, rightVectorsTranspose.Rows );

      }
      else if ( computeLeftVectors && !computeRightVectors &&
          computeFull )
      {
        if ( rows_ < cols_ )
        {
          job = 'A';

          leftVectors = new FloatMatrix( A.Rows, A.Rows );
          rightVectorsTranspose = new FloatMatrix( A.Cols, A.Cols );
          info_ = StatsKernel.StatsDotNetBlas.SVDFromGeneralDC(
              (sbyte) job, originalMatrix.Rows,
              originalMatrix.Cols, originalMatrix.DataBlock, originalMatrix.Rows,
              singularValues_.DataBlock, leftVectors.DataBlock, leftVectors.Rows,
              rightVectorsTranspose.DataBlock, rightVectorsTranspose.Rows );
          rightVectorsTranspose.ResizeAndClear( 0, 0 );
        }
        else 
        {
          char jobleft = 'A';
          char jobright = 'N';

          leftVectors = new FloatMatrix( A.Rows, A.Rows );
          rightVectorsTranspose = new FloatMatrix( 0, 0 );
          info_ = StatsKernel.StatsDotNetBlas.SVDFromGeneral(
              (sbyte) jobleft, (sbyte) jobright, originalMatrix.Rows,
              originalMatrix.Cols, originalMatrix.DataBlock, originalMatrix.Rows,
              singularValues_.DataBlock, leftVectors.DataBlock, leftVectors.Rows,
              rightVectorsTranspose.DataBlock, rightVectorsTranspose.Rows );
        }
      }
      else if ( ! computeLeftVectors && computeRightVectors &&
                computeFull )
      {
        char jobleft = 'N';
        char jobright = 'A';

        leftVectors = new FloatMatrix( 0, 0 );
        rightVectorsTranspose = new FloatMatrix( A.Cols, A.Cols );
        info_ = StatsKernel.StatsDotNetBlas.SVDFromGeneral(
            (sbyte) jobleft, (sbyte) jobright,
            originalMatrix.Rows, originalMatrix.Cols, originalMatrix.DataBlock,
            originalMatrix.Rows, singularValues_.DataBlock, leftVectors.DataBlock,
            leftVectors.Rows, rightVectorsTranspose.DataBlock, rightVectorsTranspose.Rows );
      }
      else if ( !computeLeftVectors && !computeRightVectors )
      {
        // Values-only case, computing neither vector set. The empty 0 by 0 matrices keep the
        // shared call signature and the closing transpose working.
        job = 'N';
        leftVectors = new FloatMatrix( 0, 0 );
        rightVectorsTranspose = new FloatMatrix( 0, 0 );

        info_ = StatsKernel.StatsDotNetBlas.SVDFromGeneralDC(
            (sbyte) job, originalMatrix.Rows,
            originalMatrix.Cols, originalMatrix.DataBlock, originalMatrix.Rows,
            singularValues_.DataBlock, leftVectors.DataBlock, leftVectors.Rows,
            rightVectorsTranspose.DataBlock, rightVectorsTranspose.Rows );
      } 
      else  
      {
        throw new NMathException( "Unrecoverable error in FloatSVDecomp Factor method." );
      }

      // A negative status means the argument at position -info_ was rejected. For example, -4
      // names the fourth argument. No fields are assigned before this throw except rows_, cols_,
      // info_ and the singular values.
      if ( info_ < 0 )
      {
        string msg = string.Format( "Argument {0} in dgesdd/dgesvd had an illegal value.", -info_ );
        throw new NMathException( msg );
      }

      leftVectors_ = leftVectors;
      // Turns the routine's V-transpose back into V, so each right singular vector is a column,
      // matching the layout of the left vectors.
      rightVectors_ = rightVectorsTranspose.Transpose();
    }

    internal void Truncate( float tolerance, bool computeFull )
    {
      // A tolerance of zero or less leaves the decomposition unchanged.
      if ( tolerance <= 0 )
      {
        return;
      }
      int tolerID = -1;
      // Finds the first singular value below tolerance. Everything from that index on is treated
      // as negligible, which assumes the values are in descending order.
      for ( int i = 0; i < singularValues_.Length; i++ )
      {
        if ( singularValues_[i] < tolerance )
        {
          tolerID = i;
          break;
        }
      }
      if ( tolerID < 0 )
      {
        return;
      }
      // Example: values [4, 1, 0.01] with tolerance 0.1 give tolerID 2 and become [4, 1, 0]. The
      // vector length stays the same, so SingularValues still reports all entries.
      singularValues_.Set( new Range( tolerID, Position.End ), 0 );
      // In the thin case, both vector matrices keep only their first tolerID columns. In the full
      // case they keep every column, and only the singular values change.
      if ( !computeFull )
      {
        leftVectors_.Resize( leftVectors_.Rows, tolerID );
        rightVectors_.Resize( rightVectors_.Rows, tolerID );
      }
    }
  }
}
