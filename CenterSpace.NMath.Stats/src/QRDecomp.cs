using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.StatsKernel;

namespace CenterSpace.NMath.Stats {
 /// <summary>
 /// QR matrix factorization.
 /// </summary>
 // Encapsulates all the routines to manipulate the factorization structure
 // rather than leaking it through the Statistics class
 [Serializable]
 internal class QRDecomp : ICloneable, ISerializable {
   #region Internal Member Variables
   
   const string PivotingName = "Pivoting";
   const string QRDecompName = "QRDecomp";
   const string PivotIndicesName = "PivotIndices";
   const string TauName = "Tau";
      
   bool pivoting_ = false;
   DoubleMatrix QR_;
   DoubleMatrix Q_ = null;
   DoubleMatrix R_ = null;
   DoubleMatrix P_ = null;
   DoubleVector tau_;
   int[] jpvt_;  // An array of the pivot indices corresponding to the R elements

   #endregion Internal Member Variables


   #region QRDecomp Constructors

   // Construct a QR SDecomposition from a matrix
   internal QRDecomp(DoubleMatrix A, bool pivot, int[] indices) {
     pivoting_ = pivot;
     // Tau holds one Householder scalar per reflector, so its length is min(Rows, Cols); a 5x3
     // matrix gives 3.
     tau_ = new DoubleVector(A.Cols < A.Rows ? A.Cols : A.Rows);
     // Factor overwrites QR_ in place, so it works on a real-only copy and the caller's A is left
     // untouched.
     QR_ = StatsFunctions.CopyOnlyReal(A);
     if (pivoting_) {
       // With pivoting the caller's array itself becomes jpvt_ and is written by the
       // factorization, so the caller sees the pivot indices afterwards; it must have length
       // A.Cols.
       jpvt_ = indices;
     }
     else {
       jpvt_ = new int[A.Cols];
     }
     Factor(pivoting_);
   }

   // Construct an empty QR SDecomposition for serialization purposes
   internal QRDecomp() {
   }

   /// <summary>
   /// Non-pivoted; the zero array only gives jpvt_ its A.Cols length.
   /// </summary>
   internal QRDecomp(DoubleMatrix A) : this(A, false, new int[A.Cols]) {}

   #endregion QRDecomp Constructors

   #region QRDecomp Serialization Constructors
   
   /// <summary>
    /// Reconstitutes a QRDecomp object from serialized state.
    /// </summary>
    /// <param name="si">The <see cref="SerializationInfo"/> that stores the serialized
    /// state.</param>
    /// <param name="ctx">The source of the serialiation stream.</param>
  internal QRDecomp(SerializationInfo si, StreamingContext ctx) {
     // Only the factored data is restored; Q_, R_ and P_ stay null and are rebuilt lazily on first
     // access.
     QR_ = (DoubleMatrix)si.GetValue(QRDecompName, typeof(DoubleMatrix));
     pivoting_ = si.GetBoolean(PivotingName);
     jpvt_ = (int[])si.GetValue(PivotIndicesName, typeof(int[]));
     tau_ = (DoubleVector)si.GetValue(TauName, typeof(DoubleVector));
   }
   
   #endregion QRDecomp Serialization Constructors

   #region QRDecomp Properties

   // Get the number of rows in the original matrix A
   internal int Rows {
     get { return QR_.Rows; }
   }
   // Get the number of columns in the original matrix A
   internal int Cols {
     get { return QR_.Cols; }
   }

   // Compute the P from QR if needed and then return it
   internal DoubleMatrix P {
     get {
       if (P_ == null) {
         // P is Cols x Cols; column j gets its single one at row jpvt_[j]. With jpvt_ {2,0,1},
         // column 0 has its one at row 2.
         P_ = new DoubleMatrix(Cols, Cols);
         
         if (pivoting_) {
           for (int j = 0; j < jpvt_.Length; j++) {
             DoubleVector column = P_.Col(j);

             // We are guaranteed jpvt matches dimensions of A
             column[jpvt_[j]] = 1.0;
           }
         }
         else {
		   // jpvt is all zeros
           P_.Diagonal().Set(Slice.All, 1.0);
         }
       }
       return P_;
     }
   }

   // Compute the Q from A if needed and then return it
   internal DoubleMatrix Q {
     get {
       // Q is thin, Rows x min(Rows, Cols), matching the number of reflectors in tau_.
       int mn = (QR_.Rows < QR_.Cols ? QR_.Rows : QR_.Cols);
       if (Q_ == null) {
         // GetQFromQR overwrites its buffer, and QR_ must keep the reflectors and R for every
         // other operation, so it works on a clone.
         Q_ = (DoubleMatrix) QR_.Clone();
         StatsDotNetBlas.GetQFromQR(Q_.Rows, mn, 
           									  tau_.Length, 
           									  Q_.DataBlock, 
           									  Q_.Rows,
                              		          tau_.DataBlock);
       }
       // Returns the first mn columns of the cached Q_; a 5x3 factorization gives a 5x3 Q.
       return Q_[new Slice(0, Q_.Rows), new Slice(0, mn)];
     }
   }

   // Compute the R from A if needed and then return it
   internal DoubleMatrix R {
     get {
       if (R_ == null) {
         int rows;
         // Tall or square input: R is the top Cols x Cols block. Wide input: R is the whole Rows x
         // Cols upper trapezoid.
         if (QR_.Rows >= QR_.Cols) {
           rows = QR_.Cols;
           Slice s = new Slice(0, QR_.Cols);
           R_ = QR_[s, s];         
           
           // Since we're slicing QR_, we need a deep copy to R_
           R_.DeepenThisCopy();
         }
         else {
           rows = QR_.Rows;
           R_ = (DoubleMatrix) QR_.Clone();
         }

         // Zero out the lower triangle.
         Slice all = Slice.All;
         // Diagonal(-i) is the i-th subdiagonal. Below the diagonal QR_ holds the Householder
         // vectors, not R, so those entries are cleared.
         for (int i = 1; i < rows; i++) {          
           R_.Diagonal(-i).Set(all, 0.0);
         }
       }
       return R_;
     }
   }

   /// <summary>
   /// Returns whether partial pivoting was used when the QR 
   /// decomposition was computed.
   /// </summary>
   internal bool Pivoting {
     get { return pivoting_; }
   }

   #endregion QRDecomp Properties
  
   #region QRDecomp Methods

   // Multiplications with P
   // Px: Where x is a vector
   internal DoubleVector Px(DoubleVector x) {
     // Px scatters (result[jpvt[i]] = x[i]) and PTx gathers, its inverse. With jpvt {2,0,1} and x
     // {a,b,c}, Px gives {b,c,a} and PTx gives {c,a,b}.
     if (x.Length != QR_.Cols) {
       throw new MismatchedSizeException("Multiply by P in QR", QR_.Cols, 
                                   QR_.Cols, x.Length);
     }
     DoubleVector result = new DoubleVector(x.Length);
     if (pivoting_) {
       for (int i = 0; i < result.Length; i++) {
         result[jpvt_[i]] = x[i];
       }
     }
     else {
       result[Slice.All] = x;
     }
     return result;
   }

   // PTx: Where x is a vector
   internal DoubleVector PTx(DoubleVector x) {
     if (x.Length != QR_.Cols) {
       throw new MismatchedSizeException("Multiply by P transpose in QR", 
                                   QR_.Cols, QR_.Cols, x.Length);
     }
     DoubleVector result = new DoubleVector(x.Length);
     if (pivoting_) {
       for (int i = 0; i < result.Length; i++) {
         result[i] = x[jpvt_[i]];
       }
     }
     else {
       result[Slice.All] = x;
     }
     return result;
  }

  // Multiplications with Q
  // QM: Where M is a matrix
  internal DoubleMatrix QM(DoubleMatrix M) {
     // M must have min(Rows, Cols) rows. It is padded with zero rows up to Rows so that the full
     // reflector product can be applied. For a 5x3 factorization, a 3x2 M gives a 5x2 result.
     int mn = (QR_.Cols < QR_.Rows ? QR_.Cols : QR_.Rows);
     if (M.Rows != mn) {
       throw new MismatchedSizeException("Multiply by Q of QR", 
                                   QR_.Rows, mn, M.Rows, M.Cols);    
     }

     // Take advantage of the structure of Q to only do rows(QR) x Cols(M) 
     // gemm.
     DoubleMatrix result = new DoubleMatrix(QR_.Rows, M.Cols);
     Slice firstM = new Slice(0, M.Rows);
     result[firstM,  Slice.All] = M;  
     QM(result, 'N');

     return result; 
  }

  // QTM: Where M is a matrix
  internal DoubleMatrix QTM(DoubleMatrix M) {
     if (M.Rows != QR_.Rows) {
       throw new MismatchedSizeException("Multiply by Q transpose of QR", 
                                   QR_.Rows, QR_.Cols, M.Rows, M.Cols);    
     }

     // Produce a result of at most Min(rows(QR), cols(QR)) x Cols(M)
     int mn = (QR_.Rows < QR_.Cols ? QR_.Rows : QR_.Cols);

     // QM works in place, so M is cloned to leave the caller's matrix unchanged.
     DoubleMatrix temp = (DoubleMatrix) M.Clone();
     QM(temp, 'T');

     // Now slice of those extra rows of zeros. We are guaranteed that they're zeros
     // because hat(Q) only has mn columns.     
     Slice firstmn = new Slice(0, mn);
     // Only the first mn rows correspond to columns of the thin Q.
     return temp[firstmn, Slice.All];
  }

  // Qx: Where x is a vector
  internal DoubleVector Qx(DoubleVector x) {
     // just handle it as a matrix and subvert the type system
     DoubleMatrix m = new DoubleMatrix(x);
     // The vector is wrapped as a one-column matrix so the matrix path does the work.
     return QM(m).Col(0);
  }

  // QTx: Where x is a vector
  internal DoubleVector QTx(DoubleVector x) {
     DoubleMatrix m = new DoubleMatrix(x);
     return QTM(m).Col(0);
  }
     
  // Rx: Where x is a vector    
  internal DoubleVector Rx(DoubleVector x) {
     if (x.Length != Cols) {
       throw new MismatchedSizeException("R from QR times a vector.", 
                                   Rows, Cols, x.Length);
     }
       
     DoubleVector result;
     // Tall or square case: the upper triangle is read straight from QR_ with leading dimension
     // Rows, and the product overwrites the copy of x.
     if (QR_.Cols <= QR_.Rows) {
       result = (DoubleVector) x.Clone();
       // This avoids at the expense of a copy a per-row slice operation...
       StatsDotNetBlas.TriangularProduct((sbyte)'U', (sbyte)'N', QR_.Cols, QR_.DataBlock, QR_.Rows, result.DataBlock, result.Stride);
     }
     else {
       // Wide case: row i of R is nonzero only from column i onward, so each dot product runs over
       // columns i..Cols-1. The result has length Rows.
       result = new DoubleVector(Rows);
       int start = 0;
       Range first = new Range(0, 0);
       for (int i = 0; i < result.Length; i++) {
 	     first.Set(start, Position.End, 1);
         result[i] = NMathFunctions.Dot(QR_.Row(i)[first], x[first]);
    
         // This keeps us from exceeding the bounds of Row each iteration.
         start++; 
       }
     }
     return result;
   }

   // RTx: Where x is a vector    
   internal DoubleVector RTx(DoubleVector x) {
     if (x.Length != ((QR_.Rows < QR_.Cols) ? QR_.Rows : QR_.Cols)) {
       // We use the transpose of R below, so if R doesn't match the case for regular R
       // then we have an error...
       throw new MismatchedSizeException("R transpose from QR times a vector.", 
                                   Rows, Cols, x.Length);
     }
       
     DoubleVector result;
     if (QR_.Cols <= QR_.Rows) {
       result = (DoubleVector) x.Clone();
       // This avoids at the expense of a copy a per-row slice operation...
       StatsDotNetBlas.TriangularProduct((sbyte)'U', (sbyte)'T', QR_.Cols, QR_.DataBlock, QR_.Rows, result.DataBlock, result.Stride);
     }
     else {
       // Wide case: row i of R transpose is nonzero in columns 0..i. start is capped at R.Cols - 1
       // so the range never runs past the row.
       DoubleMatrix R = QR_.Transpose();
       result = new DoubleVector(R.Rows);     
       int start = 0;
       Range first = new Range(0, 0);
       for (int i = 0; i < result.Length; i++) {
         first.Set(0, start, 1);    
         result[i] = NMathFunctions.Dot(R.Row(i)[first], x[first]);
         // This keeps us from exceeding the bounds of Row each iteration
         if (start < R.Cols - 1) start++; 
       }
     }
     return result;
  }

  // RInvx: Where x is a vector 
  internal DoubleVector RInvx(DoubleVector x) { 
     // A wide factorization has no square R to invert, so it is reported as singular.
     if (QR_.Rows < QR_.Cols) {
       throw new SingularMatrixException("QR Decomposition is singular.");
     }
     return RInvx(x, 'N');
   }

   // RTInvx: Where x is a vector  
   internal DoubleVector RTInvx(DoubleVector x) { 
     if (QR_.Rows < QR_.Cols) {
       throw new SingularMatrixException("QR Decomposition is singular.");
     }
     return RInvx(x, 'T');
   }

   // RDiagonal: Special accessor to get the diagonal of R
   internal DoubleVector RDiagonal() {
     return (DoubleVector)QR_.Diagonal().Clone();
   }
  
   // RInv() - only valid for Non-pivoted QR
   internal DoubleMatrix RInv() {
     if (QR_.Rows < QR_.Cols) {
       throw new SingularMatrixException("QR Decomposition is singular.");     
     }
     char uplo = 'U';
     char diag = 'N';
     int dim = (QR_.Rows > QR_.Cols) ? QR_.Cols : QR_.Rows;

     DoubleMatrix result = new DoubleMatrix(dim, dim);
     result.Diagonal().Set(Slice.All, 1);
     Kernel.DotNetBlas.SolveTriSystem((sbyte)uplo, (sbyte)diag, result.Rows, result.Cols,
                         QR_.DataBlock, QR_.Rows, result.DataBlock, result.Rows);
     return result;
   }

   private DoubleVector RInvx(DoubleVector x, char transa) { 
     if (QR_.Rows < QR_.Cols) {
       throw new SingularMatrixException("QR Decomposition is singular.");
     }
     if (x.Length != QR_.Cols) {
       throw new MismatchedSizeException("Multiply by R inverse", 
                                   QR_.Rows, QR_.Cols, x.Length);
     }
     char uplo = 'U';
     // The triangular solve overwrites its right-hand side, so x is cloned first.
     DoubleVector result = (DoubleVector) x.Clone();
     Kernel.DotNetBlas.SolveTriSystem((sbyte)uplo, (sbyte)transa, result.Length, 1, 
              QR_.DataBlock, QR_.Rows, result.DataBlock, result.Length);
     return result;
   }

   private void QM(DoubleMatrix M, char trans) {
     char side = 'L';
     // Side 'L' applies Q, or Q transpose when trans is 'T', from the left, overwriting M. M.Rows
     // must therefore equal Rows.
     StatsDotNetBlas.MultiplyByQFromQR((sbyte)side, (sbyte)trans, M.Rows, M.Cols, 
       						tau_.Length,
       						QR_.DataBlock, QR_.Rows, tau_.DataBlock, 
       						M.DataBlock, M.Rows);
  }
 
   // Factorization
   // Since we are storing the permutation now with the factorization, we
   // must tell it none was set
   internal void Factor(DoubleMatrix A) {
     // Force pivoted from this interface
     pivoting_ = true;
     // This entry point always pivots, with freshly zeroed pivot indices.
     jpvt_ = new int[A.Cols]; // no indices set
     // The cached pieces belong to the previous matrix and must be rebuilt from the new
     // factorization.
     Q_ = null; R_ = null; P_ = null; // re-init with new results
     tau_ = new DoubleVector(A.Cols < A.Rows ? A.Cols : A.Rows);
     QR_ = StatsFunctions.CopyOnlyReal(A);
     Factor(pivoting_);
   }

   // Factor QR_ in place, with or without column pivoting
   internal void Factor(bool pivot) {
     int info;
     if (pivot) {
       info = StatsDotNetBlas.QRDecompWithPivoting(QR_.Rows, QR_.Cols, QR_.DataBlock, 
                                                   QR_.Rows, jpvt_, tau_.DataBlock);
     }
     else {
       info = StatsDotNetBlas.QRDecomp(QR_.Rows, QR_.Cols, QR_.DataBlock, 
                                       QR_.Rows, tau_.DataBlock);
     }
   }
  
   #endregion QRDecomp Methods
  
   #region ICloneable Members

   public object Clone() {
     // Q_, R_ and P_ are not copied; the copy rebuilds them lazily from QR_, tau_ and jpvt_.
     QRDecomp copy = new QRDecomp();
     copy.pivoting_ = pivoting_;
     if (QR_ != null) {     
       copy.QR_ = (DoubleMatrix)QR_.Clone();
     }
     
     if (jpvt_ != null) {
       copy.jpvt_ = (int[])jpvt_.Clone();
     }
     
     if (tau_ != null) {
       copy.tau_ = (DoubleVector)tau_.Clone();
     }

     return copy;
   }


   #endregion ICloneable Members
   
   #region ISerializable Members

   ///<summary>
   /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize this object.
   ///</summary>
   ///<param name="si">An instance of the <see cref="SerializationInfo"/> class to populate.</param>
   ///<param name="ctx">An instance of the <see cref="StreamingContext"/> class that describes the 
   ///destination of the serialized stream.</param>
   public virtual void GetObjectData( SerializationInfo si,
                                      StreamingContext ctx ) {
     si.AddValue(PivotingName, pivoting_);
     si.AddValue(QRDecompName, QR_, typeof(DoubleMatrix));
     si.AddValue(PivotIndicesName, jpvt_, typeof(int[]));
     si.AddValue(TauName, tau_, typeof(DoubleVector));
   }
 
  #endregion 
 }
}
