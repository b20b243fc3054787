using System;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
    /// <summary>
    /// Provides methods for principal component analysis (PCA).
    /// </summary>
    /// <remarks>
    /// PCA is implemented using Singular Value Decomposition (SVD).
    /// Principal component scores can be calculated directly from an
    /// input data matrix. Or, principal component scores can be calculated
    /// from a <see cref="DataFrame">DataFrame</see> containing data in
    /// the form of a table. This is useful for database and OLE
    /// programming. If the data frame contains non-numeric columns, the
    /// <see cref="DataFrame">DataFrame</see> will automatically create
    /// dummy columns for the non-numeric columns. In addition, if you later
    /// wish to predict outcomes using an outcome vector, the outcome 
    /// <see cref="DataFrame">DataFrame</see> gets similarly treated. If
    /// all data are numeric, then no dummy columns are created.
    ///    
    /// Ref:  Gene H. Golub, Christian F. van Loan. <i>Matrix 
    /// Computations, 3rd edition</i>. 
    /// The Johns Hopkins University Press, 1996.   
    /// </remarks>
    [Serializable]
    [System.Obsolete( "Use DoublePCA for double-precision principal component analysis." )]
    public class PrincipalComponentAnalysis : DoublePCA, ICloneable, ISerializable
    {
        /// <summary>
        /// Used only by Clone, which assigns every field itself. It stays private so callers cannot
        /// build an instance with no data behind it.
        /// </summary>
        private PrincipalComponentAnalysis()
        {
        }

        #region constructors
        /// <overloads>
        /// Constructs a <see cref="PrincipalComponentAnalysis">PrincipalComponentAnalysis</see> object.
        /// </overloads>
        /// <summary>
        /// Constructs a <see cref="PrincipalComponentAnalysis">PrincipalComponentAnalysis</see> 
        /// object without mean centering or scaling.
        /// </summary>
        /// <remarks>
        /// The principal value decomposition (PCA) is computed using a 
        /// singular value decomposition of <c>data</c>. Use no mean centering 
        /// or scaling when conducting a PCA that is to be interpreted as a 
        /// linear transformation (i.e <see cref="M:PCScores(DoubleMatrix)"/>).
        /// </remarks>
        /// <param name="data">The data.</param>
        public PrincipalComponentAnalysis( DoubleMatrix data )
            : base(data)
        {
        }

        /// <summary>
        /// Constructs a <see cref="PrincipalComponentAnalysis">PrincipalComponentAnalysis</see> 
        /// object centering and scaling specified by parameters.
        /// </summary>
        /// <remarks>
        /// Use centering and/or scaling when conducting a PCA that will be 
        /// compared to or interpreted in light of other statistical
        /// methods. 
        /// <para>
        /// Mean centering modifies <c>data</c> to make each column 
        /// in <c>data</c> have sample mean equal to zero. Scaling modifies
        /// <c>data</c> to make each column have sample variance equal to 
        /// one.
        /// </para>
        /// </remarks>
        /// <param name="data">The data.</param>
        /// <param name="center">Whether to perform mean centering.</param>
        /// <param name="scale">Whether to perform scaling.</param>
        public PrincipalComponentAnalysis( 
            DoubleMatrix data, bool center, bool scale )
            : base(data, center, scale )
        {
        }

        /// <summary>
        /// Constructs a <see cref="PrincipalComponentAnalysis">PrincipalComponentAnalysis</see> 
        /// object from <see cref="DataFrame">DataFrame</see> input.
        /// </summary>
        /// <remarks>
        /// Use no mean centering or scaling when conducting a PCA that is to be 
        /// interpreted as a linear transformation (i.e <see cref="M:PCScores(DoubleMatrix)"/>).
        /// <para>
        /// This constructor is useful for performing PCA on
        /// data stored in a database. You can easily use the results to
        /// perform principal component scores on data in the database using a
        /// stored procedure. The output of PCA is always stored in 
        /// DoubleMatrices. The benefit of providing input data in a 
        /// <see cref="DataFrame">DataFrame</see> is that if the data
        /// contains non-numeric columns, that data will automatically
        /// be turned into dummy variables for you.
        /// </para>
        /// </remarks>
        /// <param name="data">The data.</param>
        public PrincipalComponentAnalysis(DataFrame data)
            : base(data)
        {
        }

        /// <summary>
        /// Constructs a <see cref="PrincipalComponentAnalysis">PrincipalComponentAnalysis</see> 
        /// object centering and scaling specified by parameters.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This constructor is useful for performing PCA on
        /// data stored in a database. You can easily use the results to
        /// perform principal component scores on data in the database using a
        /// stored procedure. The output of PCA is always stored in 
        /// DoubleMatrices. The benefit of providing input data in a 
        /// <see cref="DataFrame">DataFrame</see> is that if the data
        /// contains non-numeric columns, that data will automatically
        /// be turned into dummy variables for you.
        /// </para>
        /// <para>
        /// Use centering and/or scaling when conducting a PCA that will be 
        /// compared to or interpreted in light of other statistical
        /// methods. 
        /// </para>
        /// <para>
        /// Mean centering modifies <c>data</c> to make each column 
        /// in <c>data</c> have sample mean equal to zero. Scaling modifies
        /// <c>data</c> to make each column have sample variance equal to 
        /// one.
        /// </para>
        /// </remarks>
        /// <param name="data">The data.</param>
        /// <param name="center">Whether to perform mean centering.</param>
        /// <param name="scale">Whether to perform scaling.</param>
        public PrincipalComponentAnalysis(DataFrame data, bool center, bool scale)
            : base(data,  center, scale)
        {
        }

        #endregion constructors

        #region serialization
        /// <summary>
        /// Deserialization calls this constructor through ISerializable. This class declares no
        /// fields of its own, so all stored state is read by the DoublePCA constructor, and nothing
        /// needs adding here unless fields are added to this class.
        /// </summary>
        public PrincipalComponentAnalysis( SerializationInfo si, StreamingContext ctx) 
            : base(si, ctx)
        {}
        #endregion serialization

        #region ICloneable Members

        /// <summary>
        /// Returns object to satisfy ICloneable, so callers must cast the result back to
        /// PrincipalComponentAnalysis. Every field cloned below must be non-null, otherwise this
        /// throws NullReferenceException. Any field added to DoublePCA must also be copied here, or
        /// the copy will leave it unset.
        /// </summary>
        public object Clone()
        {
            PrincipalComponentAnalysis copy = new PrincipalComponentAnalysis();

            // Each reference field gets the result of its own Clone rather than the shared
            // instance. This way, changing a matrix or vector on the copy does not reach the
            // original. The casts are needed because Clone returns object.
            copy.x_ = (DoubleMatrix)x_.Clone();
            copy.v_ = (DoubleMatrix)v_.Clone();
            copy.d_ = (DoubleVector)d_.Clone();
            // The center and scale flags are bools, so plain assignment copies their values. They
            // must match the original so the copy treats new data the same way, for example when
            // computing PCScores.
            copy.center_ = center_;
            copy.scale_ = scale_;
            // The means and norms are cloned along with the decomposition so that the copy carries
            // its own centering and scaling state.
            copy.means_ = (DoubleVector)means_.Clone();
            copy.norms_ = (DoubleVector)norms_.Clone();

            return copy;
        }

        #endregion
    }
}
