using System;
using System.Data;
using System.Linq;
using System.Collections;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// Performs hierarchical cluster analysis on a data set.
  /// </summary>
  [Serializable]
  public class ClusterAnalysis : ICloneable, ISerializable
  {

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ClusterAnalysis()
    {
      // The static defaults are read at construction time, so changing DefaultDistanceFunction or
      // DefaultLinkageFunction later does not affect instances already built.
      distanceFunction_ = defaultDistanceFunction_;
      linkageFunction_ = defaultLinkageFunction_;
    }

    /// <summary>Constructs a cluster analysis on the specified data.</summary>
    /// <param name="data">The data to cluster, an n-by-d matrix, where n is the
    /// number of observations and d is the number of variables.</param>
    public ClusterAnalysis( DoubleMatrix data )
      : this( data, defaultDistanceFunction_, defaultLinkageFunction_ )
    {
    }

    /// <summary>Constructs a cluster analysis on the specified data, using the
    /// specified distance function and default linkage functions.</summary>
    /// <param name="data">The data to cluster, an n-by-d matrix, where n is the
    /// number of observations and d is the number of variables.</param>
    /// <param name="distanceFunction">User-supplied delegate specifying the
    /// distance function to use.</param>
    public ClusterAnalysis( DoubleMatrix data, Distance.Function distanceFunction )
      : this( data, distanceFunction, defaultLinkageFunction_ )
    {
    }

    /// <summary>Constructs a cluster analysis on the specified data, using the
    /// default distance function and specified linkage function.</summary>
    /// <param name="data">The data to cluster, an n-by-d matrix, where n is the
    /// number of observations and d is the number of variables.</param>
    /// <param name="linkageFunction">User-supplied delegate specifying the linkage
    /// function to use.</param>
    public ClusterAnalysis( DoubleMatrix data, Linkage.Function linkageFunction )
      : this( data, defaultDistanceFunction_, linkageFunction )
    {
    }

    /// <summary>Constructs a cluster analysis on the specified data, using the
    /// specified distance and linkage functions.</summary>
    /// <param name="data">The data to cluster, an n-by-d matrix, where n is the
    /// number of observations and d is the number of variables.</param>
    /// <param name="distanceFunction">User-supplied delegate specifying the
    /// distance function to use.</param>
    /// <param name="linkageFunction">User-supplied delegate specifying the linkage
    /// function to use.</param>
    public ClusterAnalysis( DoubleMatrix data,
      Distance.Function distanceFunction,
      Linkage.Function linkageFunction )
    {
      distanceFunction_ = distanceFunction;
      linkageFunction_ = linkageFunction;

      // A null matrix leaves the instance empty (N is 0, Distances and Linkages are null) until
      // Update is called; CutTree and CopheneticDistances expect computed values.
      if( data != null )
      {
        ComputeValues( data );
      }
    }

    /// <summary>Initializes a new instance of the <see cref="ClusterAnalysis"/>
    /// class using the specified dataframe.</summary>
    /// <param name="data">The DataFrame to use to initialize the instance's
    /// values.</param>
    public ClusterAnalysis( DataFrame data )
      : this( data.ToDoubleMatrix(), defaultDistanceFunction_, defaultLinkageFunction_ )
    {
    }

    /// <summary>Initializes a new instance of the <see cref="ClusterAnalysis"/>
    /// class using the specified dataframe and distance function.</summary>
    /// <param name="data">The DataFrame to use to initialize the instance's
    /// values.</param>
    /// <param name="distanceFunction">The delegate specifying the distance function.</param>
    public ClusterAnalysis( DataFrame data, Distance.Function distanceFunction )
      : this( data.ToDoubleMatrix(), distanceFunction, defaultLinkageFunction_ )
    {
    }

    /// <summary>Initializes a new instance of the <see cref="ClusterAnalysis"/>
    /// class using the specified dataframe and linkage function.</summary>
    /// <param name="data">The DataFrame to use to initialize the instance's
    /// values.</param>
    /// <param name="linkageFunction">The delegate specifying the linkage function.</param>
    public ClusterAnalysis( DataFrame data, Linkage.Function linkageFunction )
      : this( data.ToDoubleMatrix(), defaultDistanceFunction_, linkageFunction )
    {
    }

    /// <summary>Initializes a new instance of the <see cref="ClusterAnalysis"/>
    /// class using the specified dataframe, distance and linkage functions.</summary>
    /// <param name="data">The DataFrame to use to initialize the instance's
    /// values.</param>
    /// <param name="distanceFunction">The delegate specifying the distance function.</param>
    /// <param name="linkageFunction">The delegate specifying the linkage function.</param>
    public ClusterAnalysis( DataFrame data,
      Distance.Function distanceFunction,
      Linkage.Function linkageFunction )
      : this( data.ToDoubleMatrix(), distanceFunction, linkageFunction )
    {
    }

    /// <summary>Initializes a new instance of the <see cref="ClusterAnalysis"/>
    /// class with serialized data. This is the deserialization constructor.</summary>
    /// <param name="si">Serialization information</param>
    /// <param name="ctx">Streaming context</param>
    public ClusterAnalysis( SerializationInfo si, StreamingContext ctx )
    {
      // Each key read here must match a key written in GetObjectData; cophenetic_ may come back
      // null when it was never computed before serialization.
      n_ = si.GetInt32( nName_ );
      distances_ = (DoubleVector)si.GetValue( distancesName_, typeof( DoubleVector ) );
      linkages_ = (DoubleMatrix)si.GetValue( linkagesName_, typeof( DoubleMatrix ) );
      cophenetic_ = (DoubleVector)si.GetValue( copheneticName_, typeof( DoubleVector ) );
      // The delegates are serialized as delegates, so the target methods must be resolvable when
      // the object is deserialized.
      distanceFunction_ = (Distance.Function)si.GetValue( distanceFunctionName_, typeof( Distance.Function ) );
      linkageFunction_ = (Linkage.Function)si.GetValue( linkageFunctionName_, typeof( Linkage.Function ) );
    }

    /// <summary>
    /// Gets or sets the default distance function.
    /// </summary>
    public static Distance.Function DefaultDistanceFunction
    {
      get { return defaultDistanceFunction_; }
      set { defaultDistanceFunction_ = value; }
    }

    /// <summary>
    /// Gets or sets the default linkage function.
    /// </summary>
    public static Linkage.Function DefaultLinkageFunction
    {
      get { return defaultLinkageFunction_; }
      set { defaultLinkageFunction_ = value; }
    }

    /// <summary>Number of observations in the data set.</summary>
    public int N
    {
      get { return n_; }
    }

    /// <summary>Returns a vector of the "raw" interpoint distances using the selected
    /// distance function.</summary>
    public DoubleVector Distances
    {
      get { return distances_; }
    }

    /// <summary>Returns a matrix containing the linkages created by the clustering
    /// algorithm.</summary>
    /// <remarks>
    /// <para>
    /// For an n-by-d data set, the matrix will be (n-1)-by-3. The matrix consists of
    /// rows of the form: { row1, row2, distance }.
    /// </para>
    /// <para>
    /// row1 and row2 indicate which observation(s) belong to a newly formed cluster.
    /// if 0 &lt;= row1 &lt;= n-1, then the cluster contains the [ row1+1 _th_ ]
    /// observation. Otherwise, the new cluster is a combination of all observations
    /// in the cluster formed at row n+row1 - n = row1.
    /// A similar statement applies to row2.
    /// </para>
    /// <para>
    /// distance, the third element in each row is the distance between the two
    /// clusters formed at that level.
    /// </para>
    /// </remarks>
    public DoubleMatrix Linkages
    {
      get { return linkages_; }
    }

    /// <summary>Returns the cophenetic distance values.</summary>
    /// The cophenetic distance is the height of the link at which two points are
    /// first joined together. If the two points are each leaves in the dendrogram,
    /// their cophenetic distance will be equal to the height of the horizontal
    /// line in the dendrogram that connects them.
    public DoubleVector CopheneticDistances
    {
      get
      {
        // Returns null rather than computing anything when no data has been clustered yet.
        if( linkages_ == null )
        {
          return null;
        }

        // Computed lazily once and cached; ComputeValues resets the cache to null, so it is
        // rebuilt after every Update.
        if( cophenetic_ == null )
        {
          cophenetic_ = new DoubleVector( distances_.Length );

          int i = 0;
          int r, rowi, rowj;
          // Pairs are visited in the same row-major upper-triangle order as GetDistances, so
          // cophenetic_[i] lines up with distances_[i].
          for( int row = 0; row < n_; row++ )
            for( int col = row + 1; col < n_; col++ )
            {
              rowi = row;
              rowj = col;

              // Each point's id is lifted to the id of the cluster that absorbs it (r + n); the
              // first merge row where both ids match is where the pair joins, and its height is
              // the cophenetic distance. For n = 3 with linkage rows {0,1,h0} and {2,3,h1}: pair
              // (0,1) meets at row 0 with height h0, and pair (0,2) meets at row 1 with height h1.
              for( r = 0; r < linkages_.Rows; r++ )
              {
                if( linkages_[r, 0] == rowi || linkages_[r, 1] == rowi ) rowi = r + n_;
                if( linkages_[r, 0] == rowj || linkages_[r, 1] == rowj ) rowj = r + n_;
                if( rowi == rowj )
                {
                  cophenetic_[i++] = linkages_[r, 2];
                  break;
                }
              } // end for: each of n rows of the linkage matrix
            } // end for: each column in the row
        }

        return cophenetic_;
      }
    }

    /// <summary>
    /// Gets or sets the distance function to use in the analysis.
    /// </summary>
    /// <value>A <see cref="CenterSpace.NMath.Stats.Distance.Function"/> delegate
    /// to a user-supplied distance function.</value>
    public Distance.Function DistanceFunction
    {
      get { return distanceFunction_; }
      set { distanceFunction_ = value; }
    }

    /// <summary>
    /// Gets or sets the linkage function to use in the analysis.
    /// </summary>
    /// <value>A <see cref="CenterSpace.NMath.Stats.Linkage.Function"/> delegate
    /// to a user-supplied linkage function.</value>
    public Linkage.Function LinkageFunction
    {
      get { return linkageFunction_; }
      set { linkageFunction_ = value; }
    }

    /// <summary>
    /// Creates a copy of the cluster analysis.
    /// </summary>
    /// <returns>An analysis with all the same properties as this analysis.</returns>
    public object Clone()
    {
      // The delegates are shared between copies, while the vectors and matrix are cloned so the
      // copies do not alias each other's results.
      ClusterAnalysis result = new ClusterAnalysis();
      result.n_ = n_;
      result.distanceFunction_ = distanceFunction_;
      result.linkageFunction_ = linkageFunction_;
      if( cophenetic_ != null )
      {
        result.cophenetic_ = (DoubleVector)cophenetic_.Clone();
      }
      if( distances_ != null )
      {
        result.distances_ = (DoubleVector)distances_.Clone();
      }
      if( linkages_ != null )
      {
        result.linkages_ = (DoubleMatrix)linkages_.Clone();
      }

      return result;
    }

    /// <summary>
    /// Updates the cluster analysis on a new dataset.
    /// </summary>
    /// <param name="data">A <see cref="CenterSpace.NMath.Core.DoubleMatrix"/>
    /// holding the new dataset.</param>
    public void Update( DoubleMatrix data )
    {
      ComputeValues( data );
    }

    /// <summary>
    /// Updates the cluster analysis on a new dataset with a new distance
    /// function.
    /// </summary>
    /// <param name="data">A <see cref="CenterSpace.NMath.Core.DoubleMatrix"/>
    /// holding the new dataset.</param>
    /// <param name="distance">A <see cref="Distance.Function"/> delegate
    /// specifying the distance function.</param>
    public void Update( DoubleMatrix data, Distance.Function distance )
    {
      DistanceFunction = distance;
      ComputeValues( data );
    }

    /// <summary>
    /// Updates the cluster analysis on a new dataset with a new linkage
    /// function.
    /// </summary>
    /// <param name="data">A <see cref="CenterSpace.NMath.Core.DoubleMatrix"/>
    /// holding the new dataset.</param>
    /// <param name="linkage">A <see cref="Linkage.Function"/> delegate
    /// specifying the linkage function.</param>
    public void Update( DoubleMatrix data, Linkage.Function linkage )
    {
      LinkageFunction = linkage;
      ComputeValues( data );
    }

    /// <summary>
    /// Updates the cluster analysis on a new dataset with a new distance
    /// and linkage function.
    /// </summary>
    /// <param name="data">A <see cref="CenterSpace.NMath.Core.DoubleMatrix"/>
    /// holding the new dataset.</param>
    /// <param name="distance">A <see cref="Distance.Function"/> delegate
    /// specifying the distance function.</param>
    /// <param name="linkage">A <see cref="Linkage.Function"/> delegate
    /// specifying the linkage function.</param>
    public void Update( DoubleMatrix data, Distance.Function distance,
      Linkage.Function linkage )
    {
      DistanceFunction = distance;
      LinkageFunction = linkage;
      ComputeValues( data );
    }

    /// <summary>
    /// Updates the cluster analysis on a new DataFrame.
    /// </summary>
    /// <param name="data">A <see cref="CenterSpace.NMath.Core.DataFrame"/>
    /// holding the new dataset.</param>
    public void Update( DataFrame data )
    {
      ComputeValues( data.ToDoubleMatrix() );
    }

    /// <summary>
    /// Updates the cluster analysis on a new dataframe with a new distance
    /// function.
    /// </summary>
    /// <param name="data">A <see cref="CenterSpace.NMath.Core.DataFrame"/>
    /// holding the new dataset.</param>
    /// <param name="distance">A <see cref="Distance.Function"/> delegate
    /// specifying the distance function.</param>
    public void Update( DataFrame data, Distance.Function distance )
    {
      DistanceFunction = distance;
      ComputeValues( data.ToDoubleMatrix() );
    }

    /// <summary>
    /// Updates the cluster analysis on a new dataframe with a new linkage
    /// function.
    /// </summary>
    /// <param name="data">A <see cref="CenterSpace.NMath.Core.DataFrame"/>
    /// holding the new dataset.</param>
    /// <param name="linkage">A <see cref="Linkage.Function"/> delegate
    /// specifying the linkage function.</param>
    public void Update( DataFrame data, Linkage.Function linkage )
    {
      LinkageFunction = linkage;
      ComputeValues( data.ToDoubleMatrix() );
    }

    /// <summary>
    /// Updates the cluster analysis on a new DataFrame with a new distance
    /// and linkage function.
    /// </summary>
    /// <param name="data">A <see cref="CenterSpace.NMath.Core.DataFrame"/>
    /// holding the new dataset.</param>
    /// <param name="distance">A <see cref="Distance.Function"/> delegate
    /// specifying the distance function.</param>
    /// <param name="linkage">A <see cref="Linkage.Function"/> delegate
    /// specifying the linkage function.</param>
    public void Update( DataFrame data, Distance.Function distance, Linkage.Function linkage )
    {
      DistanceFunction = distance;
      LinkageFunction = linkage;
      ComputeValues( data.ToDoubleMatrix() );
    }

    /// <summary>
    /// Cuts the dendogram tree to create k-clusters.
    /// </summary>
    /// <param name="k">number of desired clusters.</param>
    public ClusterSet CutTree( int k )
    {
      // k must be between 1 and N; for an empty analysis N is 0, so every k throws.
      if( k < 1 || k > n_ )
      {
        throw new InvalidArgumentException( "Invalid cutoff in cluster analysis." );
      }

      int[] cluster = new int[n_];

      // k == 1 and k == N are answered directly without reading linkages_: all points share id 0
      // in the first case, and each point gets its own index in the second.
      if( k == 1 )
      {
        for( int cnt = 0; cnt < cluster.Length; cnt++ )
        {
          cluster[cnt] = 0;
        }
      }
      else if( k == n_ )
      {
        for( int cnt = 0; cnt < cluster.Length; cnt++ )
        {
          cluster[cnt] = cnt;
        }
      }
      else
      {
        for( int pnt = 0; pnt < cluster.Length; pnt++ )
        {
          int row = pnt;
          // Applying only the first N-k merges leaves exactly k clusters, because each linkage row
          // joins two live clusters into one.
          int CONSOLIDATED = n_ - k;
          // The rows are scanned in merge order, so once a point has been lifted to cluster n+lnk,
          // later rows can match that cluster id.
          for( int lnk = 0; lnk < CONSOLIDATED; lnk++ )
          {
            if( linkages_[lnk, 0] == row || linkages_[lnk, 1] == row )
            {
              row = n_ + lnk;
            }
          }
          cluster[pnt] = row;
        }

        // Generate unique identifiers
        Hashtable clusters = new Hashtable();

        // Raw cluster ids range up to 2N-2; they are renumbered to 0..k-1 in order of first
        // appearance by point index, so point 0 always gets id 0.
        int cc = 0;
        for( int cnt = 0; cnt < n_; cnt++ )
        {
          if( !clusters.Contains( cluster[cnt] ) )
          {
            clusters.Add( cluster[cnt], cc );
            cluster[cnt] = cc;
            cc++;
          }
          else
          {
            cluster[cnt] = (int)clusters[cluster[cnt]];
          }
        }
      }

      return new ClusterSet( cluster );
    }

    /// <summary>
    /// Cuts the dendogram at the specified height.
    /// </summary>
    /// <param name="height">The height at which to cut the dendogram.</param>
    public ClusterSet CutTree( double height )
    {
      // Linkage heights are assumed to be nondecreasing by row; row N-2 holds the final merge. A
      // height above the final merge gives one cluster. This needs N >= 2.
      if( height > linkages_[n_ - 2, 2] )
      {
        return CutTree( 1 );
      }
      else
      {
        int k = 0;
        // k counts the merges strictly below the height, so merges at exactly the cut height are
        // not applied; for heights {1,2,3} and a cut of 2, k is 1 and the result has N-1 clusters.
        while( height > linkages_[k, 2] ) { k++; }
        return CutTree( n_ - k );
      }
    }

    //***********************************************************************
    // Engine
    //***********************************************************************
    #region Engine

    /// <summary>
    /// Computes the interpoint distances of a given data set.
    /// </summary>
    /// <param name="data">An n-by-d data set.</param>
    protected DoubleVector GetDistances( DoubleMatrix data )
    {
      // The vector holds one entry per unordered pair, which is N(N-1)/2; for 4 rows that is 6
      // entries, ordered (0,1),(0,2),(0,3),(1,2),(1,3),(2,3).
      int dSize = ( data.Rows - 1 ) * data.Rows / 2;
      double[] d = new double[dSize];

      int c = 0;
      for( int row = 0; row < data.Rows; row++ )
        for( int col = row + 1; col < data.Rows; col++ )
        {
          d[c++] = distanceFunction_( data.Row( row ), data.Row( col ) );
        }
      return new DoubleVector( d );
    }

    /// <summary>
    /// Performs hierarchical cluster analysis on a given data set.
    /// </summary>
    protected DoubleMatrix GetLinkages()
    {
      // Each merge combines two live clusters, so N observations need exactly N-1 rows.
      DoubleMatrix tree = new DoubleMatrix( n_ - 1, 3 );

      // Cluster ids 0..N-1 are observations and N..2N-2 are merged clusters, giving 2N-1 slots;
      // the triangle array holds every pair among them.
      int m = 2 * n_ - 1;
      int[] numObs = new int[m];
      double[] distToCluster = new double[m * ( m - 1 ) / 2];

      // Initialize the number of observations per cluster and the
      // distances between each observation (assuming observations
      // are in their own cluster).
      int linkageIndex = 0;
      for( int i = 0; i < n_; ++i )
      {
        numObs[i] = 1;
        for( int j = i + 1; j < n_; ++j )
        {
          // distances_ is ordered row by row, while DataIndex is ordered column by column, so the
          // index is remapped rather than copied in place.
          distToCluster[DataIndex( i, j )] = distances_[linkageIndex++];
        }
      }

      // Fill in the linkage hierarchy tree.
      for( int row = 0; row < tree.Rows; ++row )
      {
        int newCluster = n_ + row;

        // Find the closest pair of clusters.
        int leftClusterIndex = 0;
        int rightClusterIndex = 0;
        double minDist = double.MaxValue;
        // Only ids below newCluster exist so far; numObs == 0 marks clusters that are already
        // merged or not yet formed.
        for( int i = 0; i < newCluster; ++i )
        {
          if( numObs[i] != 0 )
          {
            for( int j = i + 1; j < newCluster; ++j )
            {
              if( numObs[j] != 0 )
              {
                double dist = distToCluster[DataIndex( i, j )];
                // The strict < keeps the first minimal pair found when there are ties, which makes
                // the output deterministic. If no live pair is found, the left and right indices
                // remain 0.
                if( dist < minDist )
                {
                  leftClusterIndex = i;
                  rightClusterIndex = j;
                  minDist = dist;
                }
              }
            }
          }
        } // done searching for min distance pair of clusters

        // Update the linkages tree.
        tree[row, 0] = leftClusterIndex;
        tree[row, 1] = rightClusterIndex;
        tree[row, 2] = minDist;

        // Update the proximity map for the new cluster
        for( int i = 0; i < newCluster; ++i )
        {
          // The new cluster's distance to each other live cluster is derived from the two merged
          // clusters' distances and sizes, as passed to linkageFunction_. This must run before
          // their counts are zeroed, because the sizes are read here.
          if( ( numObs[i] != 0 ) && ( i != leftClusterIndex ) && ( i != rightClusterIndex ) )
          {
            distToCluster[DataIndex( i, newCluster )] =
              linkageFunction_( distToCluster[DataIndex( i, leftClusterIndex )], // dist( c_i, c_r )
                distToCluster[DataIndex( i, rightClusterIndex )], //dist( c_i, c_s )
                distToCluster[DataIndex( leftClusterIndex, rightClusterIndex )], // dist( c_r, c_s )
                numObs[i], // n_i
                numObs[leftClusterIndex], // n_r
                numObs[rightClusterIndex]  // n_s
                );
          }
        }

        // Update the number of observations in the new cluster, and eliminate
        // the old clusters.
        numObs[newCluster] = numObs[leftClusterIndex] + numObs[rightClusterIndex];
        // Zeroing the counts retires the merged clusters, so later searches and updates skip them.
        numObs[leftClusterIndex] = 0;
        numObs[rightClusterIndex] = 0;
      }

      return tree;
    }


    #endregion
    //***********************************************************************
    // System.Runtime.Serialization.ISerializable' interface
    //***********************************************************************
    #region ISerializable' interface

    /// <summary>
    /// Populates a <see cref="System.Runtime.Serialization.SerializationInfo"/>
    /// with the data needed to serialize the target object. 
    /// </summary> 
    /// <param name="si">The <see cref="System.Runtime.Serialization.SerializationInfo"/>
    /// to populate with data.</param>
    /// <param name="ctx">The destination (see
    /// <see cref="System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
    /// <exception name="System.Runtime.Serialization.SerializationException"/>
    public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( nName_, n_ );
      si.AddValue( distanceFunctionName_, distanceFunction_ );
      si.AddValue( linkageFunctionName_, linkageFunction_ );
      si.AddValue( copheneticName_, cophenetic_ );
      si.AddValue( distancesName_, distances_ );
      si.AddValue( linkagesName_, linkages_ );
    }

    #endregion
    // ***********************************************************************
    // Private methods and members
    // ***********************************************************************
    #region Private/Protected members

    private int DataIndex( int r, int c )
    {
      if( r <= c )
      {
        // This indexes the strict upper triangle column by column: (r,c) maps to c(c-1)/2+r, so
        // (0,1)->0, (0,2)->1, (1,2)->2, (0,3)->3. Callers must pass r != c, because r == c would
        // collide with another pair.
        return ( c * ( c - 1 ) / 2 + r );
      }
      else
      {
        return DataIndex( c, r );
      }
    }

    private void ComputeValues( DoubleMatrix data )
    {
      // n_ must be set before GetLinkages, which sizes the tree from it; the distances must also
      // exist before it runs.
      n_ = data.Rows;
      distances_ = GetDistances( data );
      linkages_ = GetLinkages();
      // This clears the stale cache so that CopheneticDistances recomputes from the new linkages.
      cophenetic_ = null;
    }

    #endregion

    /// <summary>
    /// number of observations.
    /// </summary>
    protected int n_ = 0;

    /// <summary>
    /// distances between observations
    /// </summary>
    protected DoubleVector distances_ = null;

    /// <summary>
    /// linkage hierarchy
    /// </summary>
    protected DoubleMatrix linkages_ = null;

    /// <summary>
    /// keeps track of cophenetic distances (if we need them)
    /// </summary>
    protected DoubleVector cophenetic_ = null;

    /// <summary>
    /// The distance function we're using
    /// </summary>
    protected Distance.Function distanceFunction_ = null;

    /// <summary>
    /// The linkage function we're using
    /// </summary>
    protected Linkage.Function linkageFunction_ = null;

    #region Serializable Field Names

    private static string nName_ = "n";
    private static string distancesName_ = "distances";
    private static string linkagesName_ = "linkages";
    private static string copheneticName_ = "cophenetic";
    private static string distanceFunctionName_ = "distanceFunction";
    private static string linkageFunctionName_ = "linkageFunction";



    #endregion

    #region Defaults

    /// <summary>
    /// The default distance function
    /// </summary>
    private static Distance.Function DEFAULT_DISTANCE_FUNCTION = Distance.EuclideanFunction;

    /// <summary>
    /// The default linkage function.
    /// </summary>
    private static Linkage.Function DEFAULT_LINKAGE_FUNCTION = Linkage.SingleFunction;

    private static Distance.Function defaultDistanceFunction_ = DEFAULT_DISTANCE_FUNCTION;
    private static Linkage.Function defaultLinkageFunction_ = DEFAULT_LINKAGE_FUNCTION;

    #endregion
  }

}
