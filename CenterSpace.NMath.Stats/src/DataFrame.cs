using System;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {

/// <summary>
/// A heterogeneous data structure, emulating the data frames commonly
/// used in statistical analysis software.
/// </summary>
/// <remarks>
/// <para>
/// DataFrame allows for importing and exporting data frame data from external
/// sources, such as an Excel spreadsheet. For more information, see
/// <see cref="LaunchSaveFileDialog"/>,
/// <see cref="Load(string)"/>,
/// <see cref="Load(StreamReader, string)"/>,
/// <see cref="Load(Stream, string)"/>,
/// <see cref="Save(string)"/>, <see cref="OpenInEditor"/>, and
/// <see cref="H:CenterSpace.NMath.Stats.DataFrame.#ctor"/>.
/// </para><para>
/// In statistical programming, a data frame is an object that consists
/// of some number of columns of equal length, each of which can be
/// of any type (though all elements in each column have the same type).
/// Conceptually, you can think of a data frame as a spreadsheet,
/// where each column (a variable) can be some type, but all values
/// in the column are the same type. In fact, a spreadsheet is a common
/// format for displaying data frame data.
/// </para><para>
/// A data frame always has row keys which can be any unique objects.
/// The row keys serve as a dictionary to get a particular row in the
/// data frame object. In addition, a data frame always has column
/// labels (which may be empty strings).</para><para>
/// Use the <see cref="AddColumn(IDFColumn)"/>, <see cref="RemoveColumn(int)"/>,
/// methods to add and remove columns from
/// a data frame. The <see cref="AddRow(object,object[])"/>, <see cref="RemoveRow(int)"/>, methods are used
/// to add and remove rows from a data frame. Data frame rows and columns can be
/// accessed using indices (e.g. frame[3], frame["Name"], or
/// frame["RowKey"]).
/// </para>
/// <h2>Example</h2>
/// <para>
/// The following is an example of an Excel spreadsheet.
/// </para>
/// <para>
/// <div align="center">
/// <img src="DataFrameEx1.gif">
/// </div>
/// </para>
/// <para>
/// An equivalent data frame object can be constructed by running the following command.
/// </para>
/// <code language="cs">
/// DataFrame df = new DataFrame( new DFColumn[] {
///   new DFStringColumn( new string[] { "a", "b", "a", "b", "a" ,"b", "a", "b", "a", "b" },
///     "Factor", "Diet" ),
///   new DFGenericColumn( new string[] { "one", "two", "three", "four", "five",
///     "six", "seven", "eight", "nine", "ten" }, "string" ),
///   new DFIntColumn( new int[] { 20, 21, 43, 34, 67, 78, 23, 56, 87, 1 },
///     "Count", "IntCount" ),
///   new DFDoubleColumn( new double[] { 39.36, 99, 55.93, 0, 10.3, 42, 1234.1234, 934, 12, 98 },
///     "Weight", "Double Weight" ),
///   new DFLogicalColumn( new bool[] { true, false, true, true, false, false, true, true, true, true },
///     "Logical", "This is the Logical column." ),
///   new DFStringColumn( new string[] { "Testing", "1", "2", "3", "4",
///     "5", "Check", "String", "With", "Spaces" }, "String", "Test strings" )
/// } );
/// </code>
/// <para>
/// We can print out the contents of our data frame using the following command:
/// </para>
/// <code language="cs">
/// Console.WriteLine( df );
/// </code>
/// <para>
/// Running the above statement will generate the following output.
/// </para>
/// <code language="none">
///    Diet          string  Count   IntCount    Weight      Double Weight  Logical  String
/// 1  a             one     20      20          39.36       39.36          1        Testing
/// 2  b             two     21      21          99          99.00          0        1
/// 3  a             three   43      43          55.93       55.93          1        2
/// 4  b             four    34      34           0           0.00          1        3
/// 5  a             five    67      67          10.3        10.30          0        4
/// 6  b             six     78      78          42          42.00          0        5
/// 7  a             seven   23      23          1234.1234   1234.1234      1        Check
/// 8  b             eight   56      56          934        934.00          1        String
/// 9  a             nine    87      87          12          12.00          1        With
/// 10 b             ten      1       1          98          98.00          1        Spaces
/// </code>
/// <para>
/// A data frame is very similar to a <see cref="DataTable"/> object
/// as defined in the ADO.Net framework.  Any <see cref="DataTable"/>
/// can be converted to a data frame using the DataFrame <see cref="C:DataFrame(DataTable)"/> constructor.  Analogously,
/// any data frame object can be converted to a <see cref="DataTable"/>
/// object with the <see cref="ToDataTable"/> method.
/// </para><para>
/// Certain statistical algorithms, such ANOVA, Simple regression, Multiple
/// Linear Regression and Logistic Regression, operate on data frames.  See
/// <see cref="AnovaOneWay"/>, <see cref="SimpleRegression"/>,
/// <see cref="MultipleLinearRegression"/>, and <see cref="LogisticRegression"/>
/// for more information.
/// </para><seealso cref="IDFColumn"/> <seealso cref="DFColumn"/>
/// <seealso cref="AnovaOneWay"/>
/// <seealso cref="SimpleRegression"/>
/// <seealso cref="MultipleLinearRegression"/>
/// <seealso cref="LogisticRegression"/>
/// <block> <b>Introduced in version 2.2</b> </block>
/// </remarks>
[Serializable]
public class DataFrame : ICloneable, ISerializable
{
  /* Serialization */
  private const string nameName_ = "Name";
  private const string createDateName_ = "CreateDate";
  private const string rowKeyHeaderName_ = "RowKeyHeader";
  private const string rowKeysName_ = "RowKeys";
  private const string columnsName_ = "Columns";

  /// <summary>
  /// Initializes a new instance of a <see cref="DataFrame"/> class.
  /// </summary>
  public DataFrame()
  {
    // Local time at construction. Clone copies it, and serialization keeps it across a round trip.
    creationDate_ = DateTime.Now;
    columns_ = new DFColumnList();
    rowKeys_ = new ArrayList();
  }

  /// <summary>
  /// Initializes a new instance of a <see cref="DataFrame"/> class from an
  /// array of <see cref="DFColumn"/> objects.
  /// </summary>
  /// <param name="columns">The columns of the data frame.</param>
  /// <exception cref="InvalidArgumentException">All columns must be the same length.</exception>
  public DataFrame( DFColumn[] columns )
    : this()
  {
    for ( int i = 0; i < columns.Length; i++ )
      AddColumn( columns[i] );
  }

  /// <summary>
  /// Initializes a new instance of a <see cref="DataFrame"/> class from an
  /// array of <see cref="DFColumn"/> objects and a set of row keys.
  /// </summary>
  /// <param name="columns">The columns of the data frame.</param>
  /// <param name="rowKeys">The row keys for the data frame.</param>
  /// <exception cref="InvalidArgumentException">All columns must be the same length.</exception>
  /// <exception cref="InvalidArgumentException">The number of row keys must be equal to the length of the columns.</exception>
  public DataFrame( DFColumn[] columns, ICollection rowKeys )
    : this()
  {
    for ( int i = 0; i < columns.Length; i++ )
      AddColumn( columns[i] );
    // Columns are added first, so Rows here is the row count set by CheckColumn from the first
    // column. Any supplied keys then replace those default index keys.
    if ( Rows != rowKeys.Count )
      throw new InvalidArgumentException( "Unequal length of row keys when constructing DataFrame." );
    // Clear before AddRange: the default one-based keys created by CheckColumn must not stay in
    // front of the supplied keys.
    rowKeys_.Clear();
    rowKeys_.AddRange( rowKeys );
  }

  /// <summary>
  /// Initializes a new instance of the DataFrame class.  The entries in the doule matrix
  /// are treated as simple numeric scalars.  The number of names in the
  /// string array must equal the number of columns in the matrix.
  /// </summary>
  /// <param name="A">A double matrix to convert to a data frame.</param>
  /// <param name="colNames">A string array list of column labels.</param>
  /// <exception cref="MismatchedSizeException">The number of names in the string array must equal the number of matrix columns.</exception>
  public DataFrame( DoubleMatrix A, string[] colNames )
    : this()
  {
    if ( colNames.Length != A.Cols )
    {
      throw new MismatchedSizeException( "Cannot construct data frame: " +
        "number of column names does not equal number of columns." );
    }

    for ( int i = 0; i < A.Cols; i++ )
      AddColumn( new DFNumericColumn( colNames[i], A.Col( i ) ) );
  }

  /// <summary>Initializes a new instance of the DataFrame class from the
  /// given DataTable object.</summary>
  /// <param name="dt">The data table containing the data frame data.</param>
  /// <remarks>
  /// <para>
  /// The .Net <see cref="DataTable"/> object is similar to a <see cref="DataFrame"/>. This
  /// method creates an equivalent data frame from the given data table
  /// object.
  /// </para>
  /// <para>
  /// The row keys are the one-based row indices.
  /// </para><para>
  /// The data frame will contain columns of type <see cref="DFObjectColumn"/> if the type being
  /// contained in the column is an object type that is not understood by the data frame. You can get
  /// a "ColumnType" string containing the full class name of the elements in a column by calling
  /// <see cref="DFColumn.ColumnType"/>.
  /// </para>
  /// </remarks>
  public DataFrame( DataTable dt )
    : this()
  {
    name_ = dt.TableName;
    AddColumns( dt.Columns );
    AddRows( dt.Rows );
  }

  /// <summary>Initializes a new instance of the DataFrame class from the
  /// given DataTable object.</summary>
  /// <param name="dt">The data table containing the data frame data.</param>
  /// <param name="rowKeys">The row keys to use.</param>
  /// <exception cref="InvalidArgumentException">The number of row keys must be the same as the number of rows in the data table.</exception>
  public DataFrame( DataTable dt, object[] rowKeys )
    : this()
  {
    name_ = dt.TableName;
    AddColumns( dt.Columns );
    AddRows( rowKeys, dt.Rows );
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="DataFrame"/> class.
  /// The row keys are given by the values in the specified column.
  /// </summary>
  /// <param name="dt">A data frame.</param>
  /// <param name="columnName">The name of the key column.</param>
  public DataFrame( DataTable dt, string columnName )
    : this( dt, dt.Columns.IndexOf( columnName ) )
  { }

  /// <summary>
  /// Initializes a new instance of the <see cref="DataFrame"/> class.
  /// The row keys are given by the values in the key column.
  /// </summary>
  /// <param name="dt">A data frame.</param>
  /// <param name="keyColumn">The index of the key column.</param>
  public DataFrame( DataTable dt, int keyColumn )
    : this()
  {
    name_ = dt.TableName;
    DataColumnCollection columns = dt.Columns;
    // The key column is skipped here so that the frame columns line up with the values AddRow(int,
    // DataRow) keeps for each row.
    for ( int i = 0; i < columns.Count; i++ )
    {
      if ( i == keyColumn )
        continue;

      AddColumn( columns[i] );
    }

    AddRows( keyColumn, dt.Rows );
  }

  /// <summary>Initializes a new instance of the DataFrame class from the output of
  /// <see cref="DataFrame.Save(string)"/>.</summary>
  /// <remarks>
  /// <para>
  /// This method is provided to create a data frame from its string representation. It
  /// is, however, rare for this method to be used. More likely would be to read a data
  /// frame from an external source, such as an Excel spreadsheet. Because commas are a part of the representation,
  /// this constructor cannot be used to create a string table from a comma-delimited string.
  /// </para>
  /// <para>
  /// Tab-delimited strings are used as the entries of the data frame are parsed for type
  /// information. For example, K&amp;R style string literals and numerals are parsed as such.
  /// This string is assumed to have a header line. You can parse a data frame without a
  /// header, or with non-default separation strings, by using the DataFrame.Load() methods.
  /// </para>
  /// <para>
  /// This method can be used to read a data frame in from an external source, such as an Excel
  /// spreadsheet. Cut and paste the entries of the spreadsheet into a string, and call the
  /// <see cref="C:DataFrame(string)"/> constructor to parse the DataFrame from a string. See the class overview
  /// for an example of a DataFrame created from an Excel spreadsheet.
  /// </para>
  /// <para>
  /// The <see cref="ColumnHeaders"/> property of the data frame is set from the header line in the
  /// string. For example:
  /// </para>
  /// <code language="cs">
  /// string headerTable = "Column1  Column2";
  /// string entries = ...";
  /// string x = headerTable + Environment.NewLine + entries;
  /// DataFrame testDF = new DataFrame(x);
  /// Console.WriteLine(testDF.ColumnHeaders[0]);
  /// Console.WriteLine(testDF.ColumnHeaders[1]);
  /// </code>
  /// <para>
  /// See the DataTable class overview for more elaborate examples.
  /// </para>
  /// <para>
  /// This constructor, along with <see cref="ToString()"/> and <see cref="ToString(bool, bool, string)"/>
  /// allows for serialization of the data frame. The data frame object can be saved
  /// and restored from a file or some other stream.
  /// </para>
  /// </remarks>
  /// <param name="str">The string to parse</param>
  /// <seealso cref="ToString()"/>
  public DataFrame( string str )
    : this( str, true, true, "\t", true )
  { }

  /// <summary>Initializes a new instance of a <see cref="DataFrame"/> class from text.</summary>
  /// <param name="str">A string of text.</param>
  /// <param name="hasHeader">Indicates whether the first row contains column headers.</param>
  /// <param name="hasRowKeys">Indicates whether there are row keys.</param>
  /// <param name="delimiter">The delimiter separating element values in the text.</param>
  /// <param name="parse">Indicates whether or not the incoming table values should be parsed.</param>
  public DataFrame( string str, bool hasHeader, bool hasRowKeys, string delimiter, bool parse )
    : this( new Table( str, delimiter ), hasHeader, hasRowKeys, parse )
  { }

  /// <summary>
  /// Initializes a new instance of a <see cref="DataFrame"/> class from serialized data.
  /// </summary>
  /// <param name="si">The <see cref="SerializationInfo"/> object holding the data.</param>
  /// <param name="ctx">The source of this serialization.</param>
  protected DataFrame( SerializationInfo si, StreamingContext ctx )
  {
    // The field names must match those written in GetObjectData, or deserialization fails on a
    // missing entry.
    name_ = si.GetString( nameName_ );
    creationDate_ = si.GetDateTime( createDateName_ );
    rowKeyHeader_ = si.GetString( rowKeyHeaderName_ );
    rowKeys_ = (ArrayList)si.GetValue( rowKeysName_, typeof( ArrayList ) );
    columns_ = (DFColumnList)si.GetValue( columnsName_, typeof( DFColumnList ) );
  }

  /// <summary>
  /// Initializes a new instance of a <see cref="DataFrame"/> class from a table of text.
  /// </summary>
  /// <param name="table">The table of text.</param>
  /// <param name="hasHeader">Indicates whether the first row contains column headers.</param>
  /// <param name="hasRowKeys">Indicates whether the first column contains row keys.</param>
  /// <param name="parse">Indicates whether or not the incoming table values should be parsed.</param>
  internal DataFrame( Table table, bool hasHeader, bool hasRowKeys, bool parse )
    : this()
  {
    // When the text has row keys, table column 0 holds them and is skipped as data. Data columns
    // are numbered from the next column.
    int firstCol = hasRowKeys ? 1 : 0;
    for ( int i = firstCol; i < table.ColumnCount; i++ )
    {
      // Default names run V1, V2, ... over the data columns only. Example: with row keys, table
      // column 1 is named V1.
      DFColumn column = DFColumn.Parse( table.Column( i ), hasHeader, "V" + ( i - firstCol + 1 ), parse );
      AddColumn( column );
    }

    if ( hasRowKeys )
    {
      // The key column is copied so that removing the header cell leaves the table untouched.
      ArrayList keys = new ArrayList( table.Column( 0 ) );
      // With a header the first cell of the key column is the row-key header, not a key. It must
      // be removed before the keys are counted against Rows.
      if ( hasHeader )
      {
        rowKeyHeader_ = keys[0].ToString();
        keys.RemoveAt( 0 );
      }
      // The keys are set after all columns exist, so SetRowKeys checks the count against the row
      // count set by the first column.
      SetRowKeys( keys );
    }
    else
      IndexRowKeys();
  }

#region Properties

  /// <summary>
  /// Gets the number of columns in the data frame.
  /// </summary>
  public int Cols
  {
    get { return columns_.Count; }
  }

  /// <summary>
  /// Gets an array of the column names in the data frame.
  /// </summary>
  public string[] ColumnNames
  {
    get
    {
      string[] names = new string[columns_.Count];

      int i = 0;
      foreach ( DFColumn column in columns_ )
        names[i++] = column.Name;

      return names;
    }
  }

  /// <summary>
  /// Gets/ sets the column headers (column labels).
  /// </summary>
  /// <exception cref="MismatchedSizeException">The number of headers must equal the number of columns.</exception>
  public string[] ColumnHeaders
  {
    get
    {
      string[] headers = new string[Cols];
      for ( int i = 0; i < headers.Length; i++ )
        headers[i] = columns_[i].Label;
      return headers;
    }

    set
    {
      // The length is checked up front, so a wrong-length array changes no label.
      if ( value.Length != Cols )
      {
        throw new MismatchedSizeException( "Number of data frame " +
          "column labels does not match the number of columns." );
      }
      for ( int i = 0; i < Cols; i++ )
        this[i].Label = value[i];
    }
  }

  /// <summary>
  /// Gets the creation date of this data frame.
  /// </summary>
  /// <value>Gets the creation date of this data frame.</value>
  public DateTime CreateDate
  {
    get { return creationDate_; }
  }

  /// <summary>
  /// Gets or sets the name of the data frame.
  /// </summary>
  /// <remarks>
  /// By default, the name is equal to the type of the data
  /// frame (<see cref="Type"/>), unless the data frame was
  /// created by loading an external file, in which case
  /// the name is the file name.
  /// </remarks>
  public string Name
  {
    // A null name means unnamed. The getter then reports the class name instead, while ToDataTable
    // and OpenInEditor use their own fallbacks.
    get { return name_ == null ? Type : name_; }
    set { name_ = value; }
  }

  /// <summary>
  /// Gets the number of rows in the data frame.
  /// </summary>
  public int Rows
  {
    // Row count comes from the keys, not from any column. Every operation that adds or removes
    // rows must update rowKeys_ in step.
    get { return rowKeys_.Count; }
  }

  /// <summary>
  /// Gets/sets the row key header (the header at the top of
  /// the row keys column. Analogous to the column labels.)
  /// </summary>
  public string RowKeyHeader
  {
    get { return rowKeyHeader_; }
    set { rowKeyHeader_ = value; }
  }

  /// <summary>
  /// Gets the row keys in an array.
  /// </summary>
  public object[] RowKeys
  {
    get
    {
      object[] keys = new object[Rows];
      // A copy is returned so that callers cannot alter the stored keys.
      rowKeys_.CopyTo( keys, 0 );
      return keys;
    }
  }

  /// <summary>
  /// Gets an array of strings representing the row keys.
  /// </summary>
  public string[] StringRowKeys
  {
    get { return StringArray.ToArray( rowKeys_ ); }
  }

  /// <summary>
  /// Gets the full data type of this data frame (the full class name, including its namespace).
  /// </summary>
  public string Type
  {
    get { return "CenterSpace.NMath.Stats.DataFrame"; }
  }

  /// <summary>
  /// Gets the <see cref="IDFColumn"/> object at the given column index.
  /// </summary>
  /// <param name="colIndex">The column's index.</param>
  public IDFColumn this[int colIndex]
  {
    get { return columns_[colIndex]; }
  }

  /// <summary>
  /// Gets the <see cref="IDFColumn"/> object for the column with the
  /// given column name.
  /// </summary>
  /// <param name="colName">The column name.</param>
  /// <exception cref="InvalidArgumentException">The data frame does not contain a column with the given name.</exception>
  public IDFColumn this[string colName]
  {
    get
    {
      int index = IndexOfColumn( colName );
      if ( index < 0 )
        throw new InvalidArgumentException( "Data frame does not contain a column with name: " + colName );

      return columns_[index];
    }
  }

  /// <summary>
  /// Gets/sets the element at the given row key and column name.
  /// </summary>
  /// <param name="rowKey">The row key.</param>
  /// <param name="colName">The column name.</param>
  /// <exception cref="InvalidArgumentException">The data frame does not contain a row with the given key.</exception>
  /// <exception cref="InvalidArgumentException">The data frame does not contain a column with the given name.</exception>
  /// <seealso cref="this"/>
  /// <seealso cref="DFColumn.this"/>
  public object this[object rowKey, string colName]
  {
    get
    {
      // The row is resolved through the first matching key.
      int rowIndex = IndexOfKey( rowKey );
      if ( rowIndex < 0 )
        throw new InvalidArgumentException( "Data frame does not contain a row with key: " + rowKey );

      int colIndex = IndexOfColumn( colName );
      if ( colIndex < 0 )
        throw new InvalidArgumentException( "Data frame does not contain a column with name: " + colName );

      return this[rowIndex, colIndex];
    }

    set
    {
      int rowIndex = IndexOfKey( rowKey );
      if ( rowIndex < 0 )
        throw new InvalidArgumentException( "Data frame does not contain a row with key: " + rowKey );

      int colIndex = IndexOfColumn( colName );
      if ( colIndex < 0 )
        throw new InvalidArgumentException( "Data frame does not contain a column with name: " + colName );

      this[rowIndex, colIndex] = value;
    }
  }

  /// <summary>
  /// Gets/sets the element at the given row and column index.
  /// </summary>
  /// <param name="rowIndex">The row index.</param>
  /// <param name="colIndex">The column index.</param>
  /// <seealso cref="this"/>
  /// <seealso cref="DFColumn.this"/>
  public object this[int rowIndex, int colIndex]
  {
    // The column is indexed first, then the row within it, so the column index is checked by the
    // list and the row index by the column.
    get { return columns_[colIndex][rowIndex]; }
    set { columns_[colIndex][rowIndex] = value; }
  }

  /// <summary>
  /// Gets a subcolumn from the indexed with with the given <see cref="Slice"/>.
  /// </summary>
  /// <param name="colIndex">The column index.</param>
  /// <param name="rowSlice">The <see cref="Slice"/>.</param>
  /// <seealso cref="this"/>
  /// <seealso cref="DFColumn.this(Subset)"/>
  /// <seealso cref="DFColumn.this(Slice)"/>
  public IDFColumn this[int colIndex, Slice rowSlice]
  {
    get { return ( this[colIndex] ).SubColumn( rowSlice ); }
  }

  /// <summary>
  /// Gets a subcolumn from the indexed column with the given subset of rows.
  /// </summary>
  /// <param name="colIndex">The column index.</param>
  /// <param name="rowSubset">The row subset.</param>
  /// <seealso cref="this"/>
  /// <seealso cref="DFColumn.this(Subset)"/>
  /// <seealso cref="DFColumn.this(Slice)"/>
  public IDFColumn this[int colIndex, Subset rowSubset]
  {
    get { return ( this[colIndex] ).SubColumn( rowSubset ); }
  }

  /// <summary>
  /// Gets a sub data frame from the given <see cref="Slice"/> objects.
  /// </summary>
  /// <param name="rowSlice">The row <see cref="Slice"/>.</param>
  /// <param name="colSlice">The column <see cref="Slice"/>.</param>
  /// <seealso cref="this"/>
  /// <seealso cref="DFColumn.this(Subset)"/>
  /// <seealso cref="DFColumn.this(Slice)"/>
  public DataFrame this[Slice rowSlice, Slice colSlice]
  {
    get
    {
      // A slice becomes an explicit index list of Length entries starting at Begin with the given
      // Stride, which the Subset overloads consume. Example: Begin 1, Length 3, Stride 2 gives
      // indices 1, 3, 5.
      Subset rows = new Subset( IntArray.Index( rowSlice.Begin( Rows ),
                                                rowSlice.Length( Rows ), rowSlice.Stride ) );
      Subset cols = new Subset( IntArray.Index( colSlice.Begin( Cols ),
                                                colSlice.Length( Cols ), colSlice.Stride ) );
      return this[rows, cols];
    }
  }

  /// <summary>
  /// Gets a sub data frame from the given <see cref="Subset"/> objects.
  /// </summary>
  /// <param name="rowSubset">The row subset.</param>
  /// <param name="colSubset">The column subset.</param>
  /// <seealso cref="this"/>
  /// <seealso cref="DFColumn.this(Subset)"/>
  /// <seealso cref="DFColumn.this(Slice)"/>
  public DataFrame this[Subset rowSubset, Subset colSubset]
  {
    get
    {
      DataFrame df = new DataFrame();

      // The keys are assigned before any column is added. CheckColumn then sees no columns and
      // leaves the keys alone only if the first column has the same length.
      df.rowKeys_ = new ArrayList();
      df.rowKeys_.AddRange( Functions.SubList( rowKeys_, rowSubset ) );

      foreach ( int ic in colSubset.Indices )
        df.AddColumn( ( this[ic] ).SubColumn( rowSubset ) );

      return df;
    }
  }

  /// <summary>
  /// Gets a sub data frame from a <see cref="Slice"/> object and a <see cref="Subset"/>.
  /// </summary>
  /// <param name="rowSlice">The row slice.</param>
  /// <param name="colSubset">The column subset.</param>
  /// <seealso cref="this"/>
  /// <seealso cref="DFColumn.this(Subset)"/>
  /// <seealso cref="DFColumn.this(Slice)"/>
  public DataFrame this[Slice rowSlice, Subset colSubset]
  {
    get
    {
      Subset rows = new Subset( IntArray.Index( rowSlice.Begin( Rows ),
                                                rowSlice.Length( Rows ), rowSlice.Stride ) );
      return this[rows, colSubset];
    }
  }

  /// <summary>
  /// Gets a sub data frame from a <see cref="Subset"/> object and a <see cref="Slice"/>.
  /// </summary>
  /// <param name="rowSubset">The row subset.</param>
  /// <param name="colSlice">The column slice.</param>
  /// <seealso cref="this"/>
  /// <seealso cref="DFColumn.this(Subset)"/>
  /// <seealso cref="DFColumn.this(Slice)"/>
  public DataFrame this[Subset rowSubset, Slice colSlice]
  {
    get
    {
      Subset cols = new Subset( IntArray.Index( colSlice.Begin( Cols ),
                                                colSlice.Length( Cols ), colSlice.Stride ) );
      return this[rowSubset, cols];
    }
  }
#endregion

#region Methods
  /// <summary>
  /// Adds a column to the data frame from a DataColumn object.  If the given data frame already contains columns,
  /// then the new column must correspond exactly in number of rows and data types.
  /// </summary>
  /// <param name="column">The data column to add.</param>
  /// <remarks>
  /// <para>
  /// The .Net <see cref="DataColumn"/> object is similar to a <see cref="DataFrame"/>. This
  /// method creates an equivalent data frame columns from the given data column
  /// object.  This method may only be called if the existing data frame contains no
  /// columns, i.e. the AddColumn() method can not be used to modify the data
  /// content of a data frame, only the structure.
  /// </para>
  /// </remarks>
  /// <exception cref="InvalidArgumentException">The data frame has already been populated with data rows.</exception>
  public DataFrame AddColumn( DataColumn column )
  {
    // A DataColumn brings structure only and no values. Adding it to a frame with rows would leave
    // that column shorter than the others.
    if ( Rows > 0 )
    {
      throw new InvalidArgumentException(
        "Must provide data if adding column into DataFrame that already contains rows." );
    }

    return AddColumn( DFColumn.Parse( column ) );
  }

  /// <summary>
  /// Adds a column to the data frame from the values of a single column <see cref="DataRowCollection"/> object.  If the given data frame already contains columns,
  /// then the new column must correspond exactly in number of rows and data types.
  /// </summary>
  /// <param name="column">The data column to add.</param>
  /// <param name="rows">The data row collection to add</param>
  /// <exception cref="InvalidArgumentException">The data frame has already been populated with data rows.</exception>
  /// <exception cref="MismatchedSizeException">The <see cref="DataRowCollection"/> must contain only one column.</exception>
  /// <exception cref="MismatchedSizeException">The number of rows in the <see cref="DataRowCollection"/> must match the number of rows in the data frame.</exception>
  public DataFrame AddColumn( DataColumn column, DataRowCollection rows )
  {
    // With no rows this falls back to the structure-only overload, which still throws if the frame
    // already has rows.
    if ( rows.Count == 0 )
    {
      return AddColumn( column );
    }
    // Only the first row's width is checked, and the rows are assumed to be uniform.
    if ( rows[0].ItemArray.Length != 1 )
    {
      throw new MismatchedSizeException( "DataRowCollection must have one column." );
    }
    if ( rows.Count != Rows )
    {
      throw new MismatchedSizeException(
        "DataRowCollection must have same number of rows as the DataFrame." );
    }

    IDFColumn col = DFColumn.Parse( column );

    for ( int i = 0; i < rows.Count; i++ )
      col.Add( rows[i].ItemArray[0] );

    AddColumn( col );
    return this;
  }

  /// <summary>
  /// Adds a column to the end of the data frame.  If the data frame already
  /// contains columns, then the new column must correspond exactly in number
  /// of rows.
  /// </summary>
  /// <param name="col">The data frame column to insert.</param>
  /// <exception cref="MismatchedSizeException">The added column must have same number of rows as data frame.</exception>
  public DataFrame AddColumn( IDFColumn col )
  {
    CheckColumn( col );
    columns_.Add( col );
    return this;
  }

  /// <summary>
  /// Adds new columns to the end of the data frame consisting of the elements of the <see cref="DataColumnCollection"/>.
  /// </summary>
  /// <param name="columns">The data column collection to add.</param>
  /// <exception cref="InvalidArgumentException">The data frame has already been populated with data rows.</exception>
  public DataFrame AddColumns( DataColumnCollection columns )
  {
    if ( Rows > 0 )
    {
      throw new InvalidArgumentException(
        "Must provide data if adding column into DataFrame that already contains rows." );
    }

    for ( int i = 0; i < columns.Count; i++ )
      AddColumn( DFColumn.Parse( columns[i] ) );
    return this;
  }

  /// <summary>
  /// Adds new columns to the end of the data frame consisting of the elements of the <see cref="DataColumnCollection"/>
  /// and filling in all the rows using the <see cref="DataRowCollection"/>.
  /// </summary>
  /// <param name="columns">The data column collection to add.</param>
  /// <param name="rows">The data row collection to add</param>
  /// <exception cref="MismatchedSizeException">DataRowCollection must have same number of columns as the DataColumnCollection</exception>
  /// <exception cref="MismatchedSizeException">DataRowCollection must have same number of rows as the DataFrame.</exception>
  public DataFrame AddColumns( DataColumnCollection columns, DataRowCollection rows )
  {
    if ( rows.Count == 0 )
    {
      return AddColumns( columns );
    }

    // The columns are matched to the row fields by position: field i of each row goes into column
    // i.
    if ( columns.Count != rows[0].ItemArray.Length )
    {
      throw new MismatchedSizeException(
        "DataRowCollection must have same number of columns as the DataColumnCollection." );
    }
    if ( rows.Count != Rows )
    {
      throw new MismatchedSizeException(
        "DataRowCollection must have same number of rows as the DataFrame." );
    }
    for ( int i = 0; i < columns.Count; i++ )
    {
      IDFColumn col = DFColumn.Parse( columns[i] );
      for ( int j = 0; j < rows.Count; j++ )
        col.Add( rows[j].ItemArray[i] );
      AddColumn( col );
    }
    return this;
  }

  /// <summary>
  /// Adds the columns of the given data frame to this data frame.
  /// </summary>
  /// <param name="df">The data frame to add.</param>
  /// <param name="copyData">Indicates whether the data should be copied or just referenced.</param>
  public DataFrame AddColumns( DataFrame df, bool copyData )
  {
    if ( copyData )
    {
      // When copyData is true each column is cloned, so later edits to df do not reach this frame.
      foreach( DFColumn column in df.columns_ )
        AddColumn( column.Clone() as DFColumn );
    }
    else
    {
      foreach ( DFColumn column in df.columns_ )
        AddColumn( column );
    }


    return this;
  }

  /// <summary>
  /// Adds a row to the data frame from a DataRow object. If this data frame
  /// contains no rows, then the new row will determine the data frame columns.
  /// </summary>
  /// <param name="row">The data row to add.</param>
  /// <exception cref="InvalidArgumentException">The data frame has no columns.</exception>
  /// <exception cref="MismatchedSizeException">Number of elements in the <see cref="DataRow"/> object must equal the number of data frame columns.</exception>
  /// <remarks>
  /// <para>
  /// A .Net <see cref="DataRow"/> object is similar to a <see cref="DataFrame"/>. This
  /// method creates an equivalent data frame object row from the given data row
  /// object.  If the existing data frame contains no
  /// rows, then the new data row is used to determine the number of data frame
  /// columns and their types.  Otherwise, the columns of the new data row must match
  /// exactly with the columns in the existing data frame.
  /// </para>
  /// </remarks>
  public DataFrame AddRow( DataRow row )
  {
    // Same default key as AddRow(ICollection): the next one-based row number.
    return AddRow( ( object )( Rows + 1 ), row.ItemArray );
  }

  /// <summary>
  /// Adds a row to the data frame from a DataRow object and supplies the row key.
  /// If this data frame contains no rows, then the new row will determine the data frame columns.
  /// </summary>
  /// <param name="rowKey">The row key.</param>
  /// <param name="row">The data row to add.</param>
  /// <exception cref="InvalidArgumentException">The data frame has no columns.</exception>
  /// <exception cref="MismatchedSizeException">Number of elements in the <see cref="DataRow"/> object must equal the number of data frame columns.</exception>
  /// <remarks>
  /// <para>
  /// A .Net <see cref="DataRow"/> object is similar to a <see cref="DataFrame"/>. This
  /// method creates an equivalent data frame object row from the given data row
  /// object.  If the existing data frame contains no
  /// rows, then the new data row is used to determine the number of data frame
  /// columns and their types.  Otherwise, the columns of the new data row must match
  /// exactly with the columns in the existing data frame.
  /// </para>
  /// </remarks>
  public DataFrame AddRow( object rowKey, DataRow row )
  {
    return AddRow( rowKey, row.ItemArray );
  }

  /// <summary>
  /// Create a new row in the data frame from a DataRow object, using the specified column as
  /// the key for the row. If this data frame contains no
  /// rows, then the new row will determine the data frame columns.
  /// </summary>
  /// <param name="keyColumn">The index of the column to use as the key.</param>
  /// <param name="row">The data row to add.</param>
  /// <remarks>
  /// <para>
  /// A .Net <see cref="DataRow"/> object is similar to a <see cref="DataFrame"/>. This
  /// method creates an equivalent data frame object row from the given data row
  /// object.  If the existing data frame contains no
  /// rows, then the new data row is used to determine the number of data frame
  /// columns and their types.  Otherwise, the columns of the new data row must match
  /// exactly with the columns in the existing data frame.
  /// </para>
  /// </remarks>
  public DataFrame AddRow( int keyColumn, DataRow row )
  {
    // The key column is excluded from the values, so the row must have exactly one more field than
    // the frame has columns.
    object[] objects = new object[row.ItemArray.Length - 1];
    int j = 0;
    for ( int i = 0; i < row.ItemArray.Length; i++ )
    {
      if ( i == keyColumn )
        continue;
      
      objects[j] = row[i];
      j++;
    }

    // The value in the key column becomes the row key instead of data.
    return AddRow( row[keyColumn], objects );
  }

  /// <summary>
  /// Adds rows to the data frame from a DataRowCollection object. If this data frame contains no rows, then the new row
  /// will determine the data frame columns.
  /// </summary>
  /// <param name="rows">The data rows to add.</param>
  /// <exception cref="InvalidArgumentException">The data frame has no columns.</exception>
  /// <exception cref="MismatchedSizeException">Number of elements in the <see cref="DataRow"/> object must equal the number of data frame columns.</exception>
  /// <remarks>
  /// <para>
  /// A .Net <see cref="DataRowCollection"/> object is similar to a <see cref="DataFrame"/>. This
  /// method creates an equivalent data frame object rows objects from the given data
  /// row collection.  If the existing data frame contains no
  /// rows, then the new data row collection is used to determine the number of data frame
  /// columns and their types.  Otherwise, the columns of the new data rows will be
  /// added to the data frame after the existing rows.
  /// </para>
  /// </remarks>
  public DataFrame AddRows( DataRowCollection rows )
  {
    for ( int i = 0; i < rows.Count; i++ )
      AddRow( rows[i] );
    return this;
  }

  /// <summary>
  /// Adds rows to the data frame from a DataRowCollection and row keys. If this
  /// data frame contains no rows, then the new row
  /// will determine the data frame columns.
  /// </summary>
  /// <param name="rowKeys">The row keys to use.</param>
  /// <param name="rows">The data rows to add.</param>
  /// <exception cref="InvalidArgumentException">The number of keys does not equal the number of rows.</exception>
  /// <exception cref="InvalidArgumentException">The data frame has no columns.</exception>
  /// <exception cref="MismatchedSizeException">Number of elements in the <see cref="DataRow"/> objects must equal the number of data frame columns.</exception>
  /// <remarks>
  /// <para>
  /// A .Net <see cref="DataRowCollection"/> object is similar to a <see cref="DataFrame"/>. This
  /// method creates an equivalent data frame object rows objects from the given data
  /// row collection.  If the existing data frame contains no
  /// rows, then the new data row collection is used to determine the number of data frame
  /// columns and their types.  Otherwise, the columns of the new data rows will be
  /// added to the data frame after the existing rows.
  /// </para>
  /// </remarks>
  public DataFrame AddRows( object[] rowKeys, DataRowCollection rows )
  {
    if ( rowKeys.Length != rows.Count )
      throw new InvalidArgumentException( "Must have the same number of row keys as rows" );
    for ( int i = 0; i < rows.Count; i++ )
      AddRow( rowKeys[i], rows[i] );
    return this;
  }

  /// <summary>
  /// Adds rows to the data frame from a DataRowCollection using a specified column as the key.
  /// If this
  /// data frame contains no rows, then the new row
  /// will determine the data frame columns.
  /// </summary>
  /// <param name="keyColumn">The column to use as the key.</param>
  /// <param name="rows">The data rows to add.</param>
  /// <exception cref="InvalidArgumentException">The data frame has no columns.</exception>
  /// <exception cref="MismatchedSizeException">Number of elements in the <see cref="DataRow"/> objects must equal the number of data frame columns.</exception>
  /// <remarks>
  /// <para>
  /// A .Net <see cref="DataRowCollection"/> object is similar to a <see cref="DataFrame"/>. This
  /// method creates an equivalent data frame object rows objects from the given data
  /// row collection.  If the existing data frame contains no
  /// rows, then the new data row collection is used to determine the number of data frame
  /// columns and their types.  Otherwise, the columns of the new data rows will be
  /// added to the data frame after the existing rows.
  /// </para>
  /// </remarks>
  public DataFrame AddRows( int keyColumn, DataRowCollection rows )
  {
    for ( int i = 0; i < rows.Count; i++ )
      AddRow( keyColumn, rows[i] );
    return this;
  }

  /// <summary>
  /// Adds a row to the data frame given an array of objects corresponding to
  /// the columns of the frame.  The objects must exactly match the columns
  /// of the data frame, or be able to be converted by the types of the columns.
  /// </summary>
  /// <param name="rowKey">The key of the row.</param>
  /// <param name="c">The objects to add.</param>
  /// <remarks>
  /// <para>
  /// This method exactly matches that to
  /// add an array of objects to the current data frame.  The
  /// number of objects added must be equal to the number of data
  /// frame columns.  Missing values can be
  /// created by adding a DBNull.Value object.  This method is
  /// for convenient and may show reduced performance for large
  /// data objects.
  /// </para>
  /// </remarks>
  public DataFrame AddRow( object rowKey, params object[] c )
  {
    return AddRow( rowKey, new ArrayList( c ) );
  }

  /// <summary>
  /// Adds a row to the data frame given a collection of objects corresponding to
  /// the columns of the frame.  The objects must exactly match the columns
  /// of the data frame, or be able to be converted by the types of the columns.
  /// </summary>
  /// <param name="rowKey">The row key.</param>
  /// <param name="c">The data frame column to insert.</param>
  /// <remarks>
  /// <para>
  /// This method adds the given collection to
  /// the current data frame.  The
  /// number of elements in the collection added must be equal to the number of data
  /// frame columns.  Missing values can be
  /// created by adding a DBNull.Value.  This method is
  /// for convenient and may show reduced performance for large
  /// data objects.
  /// </para></remarks>
  /// <exception cref="MismatchedSizeException">The number of objects in <paramref name="c"/> must equal the number of data frame columns.</exception>
  public DataFrame AddRow( object rowKey, ICollection c )
  {
    // The count must match before anything is added, so a wrong-length row changes nothing.
    if ( c.Count != Cols )
      throw new MismatchedSizeException( "Invalid number of objects when " +
        "adding row to data frame." ) ;
    IEnumerator enumerator = c.GetEnumerator() ;
    for ( int i = 0 ; i < Cols ; i++ )
    {
      enumerator.MoveNext() ;
      // DBNull marks a missing value and is replaced by the column's own MissingValue, so each
      // column type stores missing data in its own form.
      if ( enumerator.Current == DBNull.Value )
      {
        columns_[i].Add( columns_[i].MissingValue ) ;
      }
      else
      {
        columns_[i].Add( enumerator.Current ) ;
      }
    }
    // The key is appended only after every column has its new element, keeping keys and columns
    // the same length.
    rowKeys_.Add( rowKey );
    return this ;
  }

  /// <summary>
  /// Adds a row to the data frame given a vector of doubles.
  /// </summary>
  /// <param name="rowKey">The row key.</param>
  /// <param name="v">The data frame column to insert.</param>
  /// <exception cref="MismatchedSizeException">The number of objects in <paramref name="v"/> must equal the number of data frame columns.</exception>
  public DataFrame AddRow( object rowKey, DoubleVector v )
  {
    if ( v.Length != Cols )
      throw new MismatchedSizeException( "Invalid number of objects when " +
        "adding row to data frame." ) ;
    IEnumerator enumerator = v.GetEnumerator();
    for ( int i = 0; i < Cols; i++ )
    {
      // The type check runs inside the loop, so columns before the first non-numeric one have
      // already received a value when the exception is thrown.
      if ( !( columns_[i] is DFNumericColumn ) )
      {
        throw new InvalidArgumentException(
          "Column types must be numeric to add vector to data frame." );
      }
      enumerator.MoveNext();
      columns_[i].Add( enumerator.Current );
    }
    rowKeys_.Add( rowKey );
    return this;
  }

  /// <summary>
  /// Adds a row to the data frame given a collection of objects corresponding to
  /// the columns of the frame.  The objects must exactly match the columns
  /// of the data frame, or be able to be converted by the types of the columns.
  /// </summary>
  /// <param name="c">The data frame column to insert using the current number of rows in the data frame plus one as the key.</param>
  /// <remarks>
  /// <para>
  /// This method exactly matches that used to
  /// add an collection of objects to the current data frame.  The
  /// number of elements in the collection added must be equal to the number of data
  /// frame columns.  Missing values can be
  /// created by using a DBNull.Value.  This method is
  /// for convenient and may show reduced performance for large
  /// data objects.
  /// </para></remarks>
  public DataFrame AddRow( ICollection c )
  {
    // The default key is the one-based position of the new row. It may collide with an existing
    // key after rows have been removed or reordered.
    return AddRow( (object)( Rows + 1 ), c ) ;
  }

  /// <summary>
  /// Adds a row to the data frame given the dictionary of column name/value pairs.
  /// </summary>
  /// <param name="rowKey">The row key.</param>
  /// <param name="dic">A dictionary where the keys are the column name and the values are the values.</param>
  /// <exception cref="MismatchedSizeException">The number of objects in <paramref name="dic"/> must equal the number of data frame columns.</exception>
  public DataFrame AddRow( object rowKey, IDictionary dic )
  {
    if ( dic.Count != Cols )
      throw new MismatchedSizeException( "Invalid number of objects when " +
        "adding row to data frame." );
    // Looping over dic.Count is the same as looping over Cols because of the count check above.
    for ( int i = 0; i < dic.Count; i++ )
    {
      // Values are looked up by column name, so the dictionary's order does not matter. A null
      // value is treated as a missing name.
      object obj = dic[columns_[i].Name];
      if ( obj == null )
      {
        throw new NMathException( "Dictionary keys do not match column names when adding row to data frame." );
      }
      columns_[i].Add( obj );
    }
    rowKeys_.Add( rowKey );
    return this;
  }

  /// <summary>
  /// Cleans a data frame by removing all rows that contain missing data from the data frame.
  /// </summary>
  public DataFrame CleanRows()
  {
    // In the non-mutating clean methods the mask marks rows to keep. A row is dropped on its first
    // missing value in any column.
    bool[] indices = new bool[Rows];
    for ( int i = 0; i < Rows; i++ )
    {
      indices[i] = true;
      for ( int j = 0; j < Cols; j++ )
      {
        if ( this[j].IsMissing( i ) )
        {
          indices[i] = false;
          break;
        }
      }
    }
    // The result is a new frame built from a subset. This frame is left unchanged.
    return this[new Subset( indices ), Slice.All];
  }

  /// <summary>
  /// Cleans a data frame in place by removing all rows that contain missing data from the data frame.
  /// </summary>
  public DataFrame CleanAndRemoveRows()
  {
    // In the in-place variants the mask is inverted: true marks a row to remove, which RemoveRows
    // consumes in ascending order.
    bool[] indices = new bool[Rows];
    for ( int i = 0; i < Rows; i++ )
    {
      indices[i] = false;
      for ( int j = 0; j < Cols; j++ )
      {
        if ( this[j].IsMissing( i ) )
        {
          indices[i] = true;
          break;
        }
      }
    }
    return RemoveRows( new Subset( indices ) );
  }

  /// <summary>
  /// Cleans a data frame by removing all rows that contain missing data from the data frame,
  /// using only the specified column indices when looking for missing values.
  /// </summary>
  public DataFrame CleanRows( params int[] colIndices )
  {
    // All indices are validated before any row is tested, so a bad index throws before any work is
    // done.
    for ( int i = 0; i < colIndices.Length; i++ )
      if ( colIndices[i] < 0 || colIndices[i] >= columns_.Count )
      {
        throw new IndexOutOfRangeException( "Column index in CleanRows() method must be non-negative and " +
          "less than the number of columns." );
      }

    bool[] indices = new bool[Rows];
    for ( int i = 0; i < Rows; i++ )
    {
      indices[i] = true;
      for ( int j = 0; j < colIndices.Length; j++ )
      {
        if ( this[colIndices[j]].IsMissing( i ) )
        {
          indices[i] = false;
          break;
        }
      }
    }
    return this[new Subset( indices ), Slice.All];
  }

  /// <summary>
  /// Cleans in place a data frame by removing all rows that contain missing data from the data frame,
  /// using only the specified column indices when looking for missing values.
  /// </summary>
  public DataFrame CleanAndRemoveRows( params int[] colIndices )
  {
    for ( int i = 0; i < colIndices.Length; i++ )
      if ( colIndices[i] < 0 || colIndices[i] >= columns_.Count )
      {
        throw new IndexOutOfRangeException( "Column index in CleanRows() method must be non-negative and " +
          "less than the number of columns." );
      }

    bool[] indices = new bool[Rows];
    for ( int i = 0; i < Rows; i++ )
    {
      indices[i] = false;
      for ( int j = 0; j < colIndices.Length; j++ )
      {
        if ( this[colIndices[j]].IsMissing( i ) )
        {
          indices[i] = true;
          break;
        }
      }
    }
    return RemoveRows( new Subset( indices ) );
  }

  /// <summary>
  /// Cleans a data frame by removing all columns that contain missing data from the data frame.
  /// </summary>
  public DataFrame CleanCols()
  {
    // With zero rows the inner loop never runs, so every column is kept.
    bool[] indices = new bool[Cols];
    for ( int i = 0; i < Cols; i++ )
    {
      indices[i] = true;
      for ( int j = 0; j < Rows; j++ )
      {
        if ( this[i].IsMissing( j ) )
        {
          indices[i] = false;
          break;
        }
      }
    }
    return this[Slice.All, new Subset( indices )];
  }

  /// <summary>
  /// Cleans in place a data frame by removing all columns that contain missing data from the data frame.
  /// </summary>
  public DataFrame CleanAndRemoveCols()
  {
    // True here marks a column to remove, the reverse of CleanCols.
    bool[] indices = new bool[Cols];
    for ( int i = 0; i < Cols; i++ )
    {
      indices[i] = false;
      for ( int j = 0; j < Rows; j++ )
      {
        if ( this[i].IsMissing( j ) )
        {
          indices[i] = true;
          break;
        }
      }
    }
    // The mask gives RemoveColumns ascending indices, as its offset arithmetic requires.
    return RemoveColumns( new Subset( indices ) );
  }

  /// <summary>
  /// Cleans a data frame by removing all columns that contain missing data from the data frame,
  /// using only the specified row indices when looking for missing values.
  /// </summary>
  public DataFrame CleanCols( params int[] rowIndices )
  {
    // Each index is checked against the key count, which is the frame's row count.
    for ( int i = 0; i < rowIndices.Length; i++ )
      if ( rowIndices[i] < 0 || rowIndices[i] >= rowKeys_.Count )
      {
        throw new IndexOutOfRangeException( "Row index in CleanCols() method must be non-negative and " +
          "less than the number of rows." );
      }

    bool[] indices = new bool[Cols];
    for ( int i = 0; i < Cols; i++ )
    {
      indices[i] = true;
      for ( int j = 0; j < rowIndices.Length; j++ )
      {
        if ( this[i].IsMissing( rowIndices[j] ) )
        {
          indices[i] = false;
          break;
        }
      }
    }
    return this[Slice.All, new Subset( indices )];
  }

  /// <summary>
  /// Cleans in place a data frame by removing all columns that contain missing data from the data frame,
  /// using only the specified row indices when looking for missing values.
  /// </summary>
  public DataFrame CleanAndRemoveCols( params int[] rowIndices )
  {
    for ( int i = 0; i < rowIndices.Length; i++ )
      if ( rowIndices[i] < 0 || rowIndices[i] >= rowKeys_.Count )
      {
        throw new IndexOutOfRangeException( "Row index in CleanCols() method must be non-negative and " +
          "less than the number of rows." );
      }

    bool[] indices = new bool[Cols];
    for ( int i = 0; i < Cols; i++ )
    {
      indices[i] = false;
      for ( int j = 0; j < rowIndices.Length; j++ )
      {
        if ( this[i].IsMissing( rowIndices[j] ) )
        {
          indices[i] = true;
          break;
        }
      }
    }
    return RemoveColumns( new Subset( indices ) );
  }

  /// <summary>
  /// Clears the data frame of all values and columns.
  /// </summary>
  public DataFrame Clear()
  {
    // Both lists are replaced together, so Rows and Cols drop to zero at once.
    columns_ = new DFColumnList();
    rowKeys_ = new ArrayList();
    return this;
  }

  /// <summary>
  /// Creates a deep copy of the data frame.
  /// </summary>
  public virtual object Clone()
  {
    // The clone starts from new lists. Columns are cloned one by one and the key list is cloned,
    // so adding or removing in either frame does not affect the other. name_ is not copied, so the
    // clone's Name falls back to Type.
    DataFrame df = new DataFrame();
    for ( int i = 0; i < Cols; i++ )
      // A shallow copy of the DFColumn is a deep copy of the structure.
      df.columns_.Add( columns_[i].Clone() as DFColumn );

    // A shallow copy of the rowkeys is a deep copy of the row structure.
    df.rowKeys_ = rowKeys_.Clone() as ArrayList;
    // The creation date is kept from the source rather than reset to the time of cloning.
    df.creationDate_ = creationDate_;
    df.rowKeyHeader_ = rowKeyHeader_;

    return df;
  }

  /// <summary>
  /// Determines whether the given column name is contained in the
  /// data frame.
  /// </summary>
  /// <param name="colName">The column name.</param>
  /// <returns>True if the column is contained in the data frame.</returns>
  public bool ContainsColumn( string colName )
  {
    foreach ( DFColumn column in columns_ )
      if ( column.Name == colName )
        return true;
    
    return false;
  }

  /// <summary>
  /// Determines whether the given row key is contained in the
  /// data frame.
  /// </summary>
  /// <param name="rowKey">The row key.</param>
  /// <returns>True if the row key is contained in the data frame.</returns>
  /// <remarks>
  /// <para>
  /// The row keys are stored, and can be retrieved, using the
  /// <see cref="RowKeys"/> property. These row keys serve the same role for the
  /// data frame that table keys serve in a database: they uniquely identify a row
  /// in the table.
  /// </para>
  /// </remarks>
  public bool ContainsRow( object rowKey )
  {
    return rowKeys_.Contains( rowKey );
  }

  /// <summary>
  /// Creates an IDictionary that contains a mapping from the row keys to the column values.
  /// The row keys are cast using ToString().
  /// </summary>
  /// <param name="columnName">The name of the src column.</param>
  /// <returns>An IDictionary.</returns>
  public IDictionary GetColumnDictionary( string columnName )
  {
    return GetColumnDictionary( IndexOfColumn( columnName ) );
  }

  /// <summary>
  /// Creates an IDictionary that contains a mapping from the row keys to the column values.
  /// The row keys are cast using ToString().
  /// </summary>
  /// <param name="colIndex">The column index.</param>
  /// <returns>An IDictionary.</returns>
  public IDictionary GetColumnDictionary( int colIndex )
  {
    // Keys are stringified, so keys that differ only in type but print the same become the same
    // dictionary key.
    Dictionary dic = new Dictionary();
    for ( int i = 0; i < Rows; i++ )
      dic.Add( rowKeys_[i].ToString(), columns_[colIndex][i] );
    return dic;
  }

  /// <summary>
  /// Creates an IDictionary that contains a mapping from column values in the key column to column values in the specified value column. 
  /// </summary>
  /// <param name="keyColIndex">The column index for the key column.</param>
  /// <param name="valColIndex">The column index for the value column.</param>
  /// <returns>An IDictionary.</returns>
  public IDictionary GetColumnDictionary( int keyColIndex, int valColIndex )
  {
    Dictionary dic = new Dictionary();
    // The key column's values are used as dictionary keys as they are, without conversion.
    for ( int i = 0; i < Rows; i++ )
      dic.Add( columns_[keyColIndex][i], columns_[valColIndex][i] );
    return dic;
  }

  /// <summary>
  /// Returns the data frame's columns.
  /// </summary>
  /// <param name="colSlice">The slice of column indices to return.</param>
  public DataFrame GetColumns( Slice colSlice )
  {
    Subset colSubset = new Subset( IntArray.Index( colSlice.Begin( Cols ),
      colSlice.Length( Cols ), colSlice.Stride ) );

    return GetColumns( colSubset );
  }

  /// <summary>
  /// Returns the data frame's columns.
  /// </summary>
  /// <param name="colSubset">The column indices to return.</param>
  public DataFrame GetColumns( Subset colSubset )
  {
    DataFrame df = new DataFrame();

    // The row keys are cloned and each column is cloned, so the result does not share lists with
    // this frame.
    df.rowKeyHeader_ = rowKeyHeader_;
    df.rowKeys_ = rowKeys_.Clone() as ArrayList;

    foreach ( int ic in colSubset.Indices )
      df.AddColumn( columns_[ic].Clone() as DFColumn );

    return df;
  }

  /// <summary>
  /// Gets an independent copy of a data frame column as a factor.
  /// </summary>
  /// <param name="colIndex">The index of the column to use.</param>
  public Factor GetFactor( int colIndex )
  {
    return columns_[colIndex].GetFactor();
  }

  /// <summary>
  /// Gets an independent copy of a data frame column as a factor.
  /// </summary>
  /// <param name="colName">The name of the column to use.</param>
  public Factor GetFactor( string colName )
  {
    return GetFactor( IndexOfColumn( colName ) );
  }

  /// <summary>
  /// Gets an independent copy of a data frame column as a factor using the supplied levels.
  /// Data values that are not in the given levels will be ignored.
  /// </summary>
  /// <param name="colIndex">The index of the column to use.</param>
  /// <param name="levels">The levels to use.</param>
  public Factor GetFactor( int colIndex, object[] levels )
  {
    return columns_[colIndex].GetFactor( levels );
  }

  /// <summary>
  /// Gets an independent copy of a data frame column as a factor using the supplied levels.
  /// Data values that are not in the given levels will be ignored.
  /// </summary>
  /// <param name="colName">The name of the column to use.</param>
  /// <param name="levels">The levels to use.</param>
  public Factor GetFactor( string colName, object[] levels )
  {
    return GetFactor( IndexOfColumn( colName ), levels );
  }

  /// <summary>
  /// Populates a <see cref="SerializationInfo"/> object with the data
  /// frame object data needed to serialize the object.
  /// </summary>
  /// <param name="si">The <see cref="SerializationInfo"/> object to populate with data.</param>
  /// <param name="ctx">The destination for this serialization.</param>
  [SecurityPermission( SecurityAction.Demand, Flags=SecurityPermissionFlag.SerializationFormatter )]
  public virtual void GetObjectData( SerializationInfo si, StreamingContext ctx )
  {
    // These names are shared with the serialization constructor. Renaming one side breaks reading
    // previously serialized frames.
    si.AddValue( nameName_, name_ ) ;
    si.AddValue( createDateName_, creationDate_ ) ;
    si.AddValue( rowKeyHeaderName_, rowKeyHeader_ );
    si.AddValue( rowKeysName_, rowKeys_ );
    si.AddValue( columnsName_, columns_ );
  }

  /// <summary>
  /// Returns an array of objects representing the requested row.
  /// </summary>
  /// <param name="rowIndex">The row index to return.</param>
  public object[] GetRow( int rowIndex )
  {
    object[] row = new object[Cols];

    for ( int i = 0; i < row.Length; i++ )
      row[i] = this[rowIndex, i];

    return row;
  }

  /// <summary>
  /// Returns an array of objects representing the requested row key.
  /// </summary>
  /// <param name="rowKey">The row key to return.</param>
  public object[] GetRow( object rowKey )
  {
    return GetRow( IndexOfKey( rowKey ) );
  }

  /// <summary>
  /// Creates an IDictionary view of a row. The column names are the keys, and the
  /// row corresponding to the given row index is the data of the dictionary.
  /// </summary>
  /// <param name="rowIndex"></param>
  /// <returns></returns>
  public IDictionary GetRowDictionary( int rowIndex )
  {
    Dictionary dic = new Dictionary();
    foreach ( DFColumn column in columns_ )
      dic.Add( column.Name, column[rowIndex] );
    return dic;
  }

  /// <summary>
  /// Creates an IDictionary view of a row. The column names are the keys, and the
  /// row corresponding to the given row key is the data of the dictionary.
  /// </summary>
  /// <param name="rowKey"></param>
  /// <returns></returns>
  public IDictionary GetRowDictionary( object rowKey )
  {
    return GetRowDictionary( IndexOfKey( rowKey ) );
  }

  /// <summary>
  /// Returns a subset of the current data frame.
  /// </summary>
  /// <param name="rowSlice">The subset of rows.</param>
  public DataFrame GetRows( Slice rowSlice )
  {
    Subset rowSubset = new Subset( IntArray.Index( rowSlice.Begin( Rows ),
      rowSlice.Length( Rows ), rowSlice.Stride ) );
    return GetRows( rowSubset );
  }

  /// <summary>
  /// Returns a subset of the current data frame.
  /// </summary>
  /// <param name="rowSubset">The subset of rows.</param>
  public DataFrame GetRows( Subset rowSubset )
  {
    DataFrame df = new DataFrame();

    df.rowKeyHeader_ = rowKeyHeader_;
    // The keys are taken in subset order, matching the order SubColumn uses for each column.
    df.rowKeys_ = new ArrayList();
    df.rowKeys_.AddRange( Functions.SubList( rowKeys_, rowSubset ) );

    foreach ( DFColumn column in columns_ )
      df.AddColumn( column.SubColumn( rowSubset ) );

    return df;
  }

  /// <summary>
  /// Returns a subset range of the requested row.
  /// </summary>
  /// <param name="rowIndex">The row index to return.</param>
  /// <param name="colSlice">The slice of column indicies to return.</param>
  public object[] GetSubRow( int rowIndex, Slice colSlice )
  {
      Subset columns = new Subset( IntArray.Index( colSlice.Begin( Cols ),
                                                   colSlice.Length( Cols ), colSlice.Stride ) );
      return GetSubRow( rowIndex, columns );
  }

  /// <summary>
  /// Returns a subset range of the requested row.
  /// </summary>
  /// <param name="rowIndex">The row index to return.</param>
  /// <param name="colSubset">The subset of column indicies to return.</param>
  /// <exception cref="System.IndexOutOfRangeException">The row or column index are outside the ranges of the data frame.</exception>
  public object[] GetSubRow( int rowIndex, Subset colSubset )
  {
    int[] indices = colSubset.Indices;
    object[] row = new object[indices.Length];

    for ( int i = 0; i < indices.Length; i++ )
      row[i] = this[rowIndex, indices[i]];

    return row;
  }

  /// <summary>
  /// Gets the first index of the given value in the given column.  Returns
  /// -1 if the value is not found in the column.
  /// </summary>
  /// <param name="colIndex">The column index to look for.</param>
  /// <param name="val">The value to look for.</param>
  public int IndexOf( int colIndex, object val )
  {
    IDFColumn col = columns_[colIndex];

    // The first match wins, which gives the lowest row index.
    for ( int i = 0; i < col.Count; i++ )
      if ( col[i].Equals( val ) )
        return i;
    return -1;
  }

  /// <summary>
  /// Gets the first index of the column with the given name in the given column.  Returns
  /// -1 if the value is not found in the column names.
  /// </summary>
  /// <param name="colName">The name to look for.</param>
  public int IndexOfColumn( string colName )
  {
    for ( int i = 0; i < columns_.Count; i++ )
      if ( columns_[i].Name == colName )
        return i;

    return -1;
  }

  /// <summary>
  /// Returns the index of the given row key, or -1 if the data frame does
  /// not contain the given row key.
  /// </summary>
  /// <param name="rowKey">The row key.</param>
  public int IndexOfKey( object rowKey )
  {
    // Duplicate keys are allowed. This returns the first one only, and the key-based indexers rely
    // on it.
    return rowKeys_.IndexOf( rowKey );
  }

  /// <summary>
  /// Sets the row keys to be the one-based indices of the rows. That is, first row gets the key 1, etc.
  /// </summary>
  public DataFrame IndexRowKeys()
  {
    // This overwrites keys in place and does not change how many there are.
    for ( int i = 0; i < rowKeys_.Count; i++ )
      rowKeys_[i] = i + 1;
    return this;
  }

  /// <summary>
  /// Gets the indices of the given value in the given column.  Returns
  /// an empty IntArray if the value is not found in the column.
  /// </summary>
  /// <param name="colIndex">The column index to look for.</param>
  /// <param name="val">The value to look for.</param>
  public int[] IndicesOf( int colIndex, object val )
  {
    IntList inds = new IntList();

    IDFColumn col = columns_[colIndex];
    for ( int i = 0; i < col.Count; i++ )
      if ( col[i].Equals( val ) )
        inds.Add( i );

    return inds.ToArray();
  }

  /// <summary>
  /// Gets the indicies of the column with the given name in the given column.  Returns
  /// an empty IntArray if the value is not found in the column names.
  /// </summary>
  /// <param name="colName">The name to look for.</param>
  public int[] IndicesOfColumn( string colName )
  {
    IntList inds = new IntList();

    for ( int i = 0; i < columns_.Count; i++ )
      if ( columns_[i].Name == colName )
        inds.Add( i );

    return inds.ToArray();
  }

  /// <summary>
  /// Returns the indices of the given row key, or an empty IntArray if the data
  /// frame does not contain the given row key.
  /// </summary>
  /// <param name="rowKey">The row key.</param>
  public int[] IndicesOfKey( object rowKey )
  {
    IntList inds = new IntList();
    // Unlike IndexOfKey, this finds every row carrying the key.
    for ( int i = 0; i < rowKeys_.Count; i++ )
      if ( rowKeys_[i].Equals( rowKey ) )
        inds.Add( i );

    return inds.ToArray();
  }

  /// <summary>
  /// Inserts a data frame column at the given index.  The column must
  /// have the same number of rows as the data frame.
  /// </summary>
  /// <param name="colIndex">The column index to insert.</param>
  /// <param name="col">The data frame column to insert.</param>
  public DataFrame InsertColumn( int colIndex, IDFColumn col )
  {
    CheckColumn( col );
    // CheckColumn runs before the insert, so a column of the wrong length never enters the list.
    columns_.Insert( colIndex, col );
    return this;
  }

  /// <summary>
  /// Inserts a data frame row at the specified index.  The entries
  /// in the supplied collection must correspond exactly to the
  /// columns of the data frame.
  /// </summary>
  /// <param name="rowIndex">The zero-based index of the inserted columns.</param>
  /// <param name="rowKey">The row key.</param>
  /// <param name="c">The row objects to insert.</param>
  /// <exception cref="MismatchedSizeException">The number of objects to insert must equal the number of data frame columns.</exception>
  public DataFrame InsertRow( int rowIndex, object rowKey, ICollection c )
  {
    if ( c.Count != Cols )
      throw new MismatchedSizeException( "Invalid number of objects when adding rows." );

    IEnumerator enumerator = c.GetEnumerator();
    for ( int i = 0; i < Cols; i++ )
    {
      enumerator.MoveNext();
      // Every column gets its value at the same position before the key is inserted there, keeping
      // rows aligned.
      columns_[i].Insert( rowIndex, enumerator.Current );
    }

    rowKeys_.Insert( rowIndex, rowKey );

    return this;
  }

  /// <summary>
  /// Inserts a data frame row at the specified index.  The entries
  /// in the supplied vector must correspond exactly to the
  /// columns of the data frame.
  /// </summary>
  /// <param name="rowIndex">The zero-based index of the inserted columns.</param>
  /// <param name="rowKey">The row key</param>
  /// <param name="v">The row doubles to insert.</param>
  /// /// <exception cref="MismatchedSizeException">The number of objects to insert must equal the number of data frame columns.</exception>
  public DataFrame InsertRow( int rowIndex, object rowKey, DoubleVector v )
  {
    if ( v.Length != Cols )
      throw new MismatchedSizeException( "Invalid number of objects when adding row." );

    IEnumerator enumerator = v.GetEnumerator();
    for ( int i = 0; i < Cols; i++ )
    {
      if ( !( columns_[i] is DFNumericColumn ) )
      {
        throw new InvalidArgumentException(
          "Column types must be numeric to add vector to data frame." );
      }
      enumerator.MoveNext();
      columns_[i].Insert( rowIndex, enumerator.Current );
    }

    rowKeys_.Insert( rowIndex, rowKey );

    return this;
  }

  /// <summary>
  /// Inserts a data frame row at the specified index.  The entries
  /// in the supplied dictionary must correspond exactly to the
  /// columns of the data frame, by key.
  /// </summary>
  /// <param name="rowIndex">The zero-based index of the inserted columns.</param>
  /// <param name="rowKey">The row key to insert.</param>
  /// <param name="dic">The column dictionary to insert.</param>
  /// /// <exception cref="MismatchedSizeException">The number of objects to insert must equal the number of data frame columns.</exception>
  public DataFrame InsertRow( int rowIndex, object rowKey, IDictionary dic )
  {
    if ( dic.Count != Cols )
      throw new MismatchedSizeException( "Invalid number of objects" +
        " when adding row to data frame." );

    // Values are looked up by column name in the dictionary, so the order of its entries does not
    // matter.
    for ( int i = 0; i < dic.Count; i++ )
      columns_[i].Insert( rowIndex, dic[columns_[i].Name] );

    rowKeys_.Insert( rowIndex, rowKey );
    return this;
  }

  /// <summary>
  /// Opens a save file dialog, prompting the user to save the data frame
  /// into a file.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Data frames can be created by importing from
  /// an external file source. One of the most useful formats to
  /// import/export to is the Excel spreadsheet format. A typical usage may
  /// look like:
  /// </para>
  /// <code language="cs">
  /// DataFrame df = new DataFrame(myMatrix, myColNames);
  /// df.LaunchSaveFileDialog();
  /// </code>
  /// <para>
  /// When run this code would bring up a "FileSaveDialog".
  /// You can select the Excel file type (or any file type) for
  /// saving the DataFrame content. The written file will contain
  /// a header string, and tab-delimited data.
  /// Now if you open the file set in Excel it will be looking
  /// something like this in Excel.
  /// </para>
  /// <para>
  /// <div align="center">
  /// <img src="DataFrameEx1.gif">
  /// </div>
  /// </para>
  /// <para>
  /// The above line would bring up a "File Save" dialog and
  /// write the data (corresponding closely to the matrix
  /// representation) of df to the location chosen by the user.
  /// </para>
  /// <para>
  /// You can also export the data frame object's contents using the
  /// <see cref="Save(string)"/> method. This method writes the data frame
  /// content as a simple character-delimited
  /// text file.
  /// </para>
  /// </remarks>
  /// <seealso cref="Save(string)"/>
  /// <seealso cref="OpenInEditor"/>
  public void LaunchSaveFileDialog()
  {
    SaveFileDialog saveFileDialog = new SaveFileDialog();

    saveFileDialog.Title = "Save as text file";
    saveFileDialog.Filter = "Text files(*.txt)|*.txt|All files(*.*)|*.*";

    // The frame is saved only on OK, and the dialog is disposed either way.
    if ( saveFileDialog.ShowDialog() == DialogResult.OK )
      Save( saveFileDialog.FileName );

    saveFileDialog.Dispose();
  }

  /// <summary>
  /// Opens the data frame in an editor, for inspecting the data frame values.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Data frames can be created by importing from
  /// an external file source. This method is most
  /// helpful when exporting a file to the native format
  /// of some other application (usually Excel). This method
  /// attempts to open the contents in whatever application
  /// is associated with the ".txt" extension, which is usually
  /// Notepad if not otherwise set by the user.
  /// </para>
  /// <para>
  /// Data frame objects can be saved to an external text file using
  /// the <see cref="Save(string)"/> method.
  /// </para>
  /// </remarks>
  public void OpenInEditor()
  {
    string directoryName = @"c:\temp";
    DirectoryInfo dir_info = new DirectoryInfo( directoryName );
    if ( !dir_info.Exists )
      dir_info.Create();

    // Without a name the file is called "DataFrame.txt", which a later unnamed frame overwrites.
    string filename = dir_info.FullName + @"\" + ( name_ == null ? "DataFrame" : name_ ) + ".txt";
    Save( filename );

    // The file is first opened through its association. If that throws, explorer is asked to open
    // it instead.
    try
    {
      Process proc = new Process();
      proc.StartInfo = new ProcessStartInfo( filename );
      proc.Start();
    }
    catch ( Exception )
    {
      Process proc = new Process();
      proc.StartInfo = new ProcessStartInfo( "explorer", filename );
      proc.Start();
    }
  }

  /// <summary>
  /// Permutes the columns of the data frame given a permutation array.
  /// The <paramref name="colIndices"/> must contain a unique list of each
  /// column index.
  /// </summary>
  /// <param name="colIndices">The permutation of the columns indices.</param>
  /// <returns>The data frame (reference).</returns>
  public DataFrame PermuteColumns( params int[] colIndices )
  {
    if ( colIndices.Length != Cols )
    {
      throw new InvalidArgumentException( "Number of column indices in " +
        "permutation array must equal the number of data frame columns." );
    }

    // Uniqueness plus the length check above makes the array a permutation only if every index is
    // also in range. An out-of-range index would fail later at the indexed assignment.
    if ( IntArray.Unique( colIndices ).Length != colIndices.Length )
    {
      throw new InvalidArgumentException( "Permutation array of column indices " +
        "must contain unique indices." );
    }

    // The new list starts as a copy so it already has Cols slots. Each slot is then overwritten by
    // the column whose destination it is: column i goes to position colIndices[i].
    DFColumnList columns = new DFColumnList();
    columns.AddRange( columns_ );

    // Example: colIndices [2, 0, 1] places column 0 at 2, column 1 at 0 and column 2 at 1.
    for ( int i = 0; i < Cols; i++ )
      columns[colIndices[i]] = columns_[i];
    columns_ = columns;

    return this;
  }

  /// <summary>
  /// Permutes the rows of the data frame given a permutation array.
  /// The <paramref name="rowIndices"/> must contain a unique list of each
  /// row index.
  /// </summary>
  /// <param name="rowIndices">The permutation of the row indices.</param>
  /// <returns>The data frame (reference).</returns>
  public DataFrame PermuteRows( params int[] rowIndices )
  {
    if ( rowIndices.Length != Rows )
    {
      throw new InvalidArgumentException( "Number of row indices in " +
        "permutation array must equal the number of data frame rows." );
    }
    if ( IntArray.Unique( rowIndices ).Length != rowIndices.Length )
    {
      throw new InvalidArgumentException( "Permutation array of row indices " +
        "must contain unique indices." );
    }

    foreach ( DFColumn column in columns_ )
      column.Permute( rowIndices );

    // The keys are permuted with destination semantics: element i moves to position rowIndices[i].
    // Example: keys [a, b, c] with rowIndices [2, 0, 1] become [b, c, a]. Writing into a clone
    // keeps the source intact while positions are overwritten.
    ArrayList tmpRowKeys = rowKeys_.Clone() as ArrayList;
    for ( int i = 0; i < rowIndices.Length; i++ )
      tmpRowKeys[rowIndices[i]] = rowKeys_[i];
    rowKeys_ = tmpRowKeys;

    return this;
  }

  /// <summary>
  /// Removes all columns from the data frame.
  /// </summary>
  public DataFrame RemoveAllColumns()
  {
    // The row keys are kept, so Rows is unchanged after this. The next AddColumn resets the keys
    // to 1..n if its length differs.
    columns_ = new DFColumnList();
    return this;
  }

  /// <summary>
  /// Removes the column at the given index.
  /// </summary>
  /// <param name="colIndex">The zero-based index of the data frame column to remove.</param>
  public DataFrame RemoveColumn( int colIndex )
  {
    columns_.RemoveAt( colIndex );
    return this;
  }

  /// <summary>
  /// Removes the column with the given name.
  /// </summary>
  /// <param name="columnName">The name of the data frame column to remove.</param>
  public DataFrame RemoveColumn( string columnName )
  {
    int[] indices = IndicesOfColumn( columnName );

    // This walks from the highest index down so that removing one column does not shift the
    // indices still to be removed.
    for ( int i = indices.Length - 1; i >= 0; i-- )
      RemoveColumn( indices[i] );

    return this;
  }

  /// <summary>
  /// Removes the specified columns from the data frame.
  /// </summary>
  /// <param name="colSlice">The slice of the columns to remove.</param>
  public DataFrame RemoveColumns( Slice colSlice )
  {
    Subset colSubset = new Subset( IntArray.Index( colSlice.Begin( Cols ),
      colSlice.Length( Cols ), colSlice.Stride ) );
    RemoveColumns( colSubset );
    return this;
  }

  /// <summary>
  /// Removes the specified columns from the data frame.
  /// </summary>
  /// <param name="colSubset">The subset of the columns to remove.</param>
  public DataFrame RemoveColumns( Subset colSubset )
  {
    // Subtracting count assumes the subset indices are ascending: each earlier removal shifts
    // later columns left by one. Example: removing {1, 3, 4} removes index 1, then 3-1 = 2, then
    // 4-2 = 2.
    for ( int count = 0; count < colSubset.Length; count++ )
      RemoveColumn( colSubset[count] - count );

    return this;
  }
  
  /// <summary>
  /// Removes all rows from the data frame.
  /// </summary>
  public DataFrame RemoveAllRows()
  {
    // Rows is re-read on each pass and always removes index 0, so the loop ends when the key list
    // is empty.
    while ( Rows > 0 )
      RemoveRow( 0 );

    return this;
  }

  /// <summary>
  /// Removes the row at the given index.
  /// </summary>
  /// <param name="rowIndex">The zero-based index of the data frame row to remove.</param>
  public DataFrame RemoveRow( int rowIndex )
  {
    // The key is removed first, and Rows is derived from rowKeys_.Count. Keys and columns must
    // stay the same length.
    rowKeys_.RemoveAt( rowIndex );

    for ( int i = 0; i < Cols; i++ )
      columns_[i].RemoveAt( rowIndex );

    return this;
  }

  /// <summary>
  /// Removes the row with the given row key.
  /// </summary>
  /// <param name="rowKey">The row key associated with the data frame row to remove.</param>
  public DataFrame RemoveRow( object rowKey )
  {
    for ( int i = 0; i < Rows; i++ )
      if ( rowKeys_[i].Equals( rowKey ) )
      {
        // After a removal the next row has slid into index i, so i is stepped back to test that
        // row too. This removes every row carrying the key, not just the first.
        RemoveRow( i );
        i--;
      }
    return this;
  }

  /// <summary>
  /// Removes the specified row from the data frame.
  /// </summary>
  /// <param name="rowSlice">The slice of the rows to remove.</param>
  public DataFrame RemoveRows( Slice rowSlice )
  {
    Subset rowSubset = new Subset( IntArray.Index( rowSlice.Begin( Rows ),
      rowSlice.Length( Rows ), rowSlice.Stride ) );
    RemoveRows( rowSubset );
    return this;
  }

  /// <summary>
  /// Removes the specified row from the data frame.
  /// </summary>
  /// <param name="rowSubset">The subset of the rows to remove.</param>
  public DataFrame RemoveRows( Subset rowSubset )
  {
    // Same rule as RemoveColumns: the indices must be ascending, because each removal shifts later
    // rows up by one. Example: {0, 2} removes row 0 and then row 2-1 = 1.
    for ( int count = 0; count < rowSubset.Length; count++ )
      RemoveRow( rowSubset[count] - count );

    return this;
  }

  /// <summary>
  /// Exports data frame values to a character-delimited text file.
  /// </summary>
  /// <param name="filename">The name of the file to write.</param>
  /// <remarks>
  /// <para>
  /// The data frame is exported to a simple character-delimited text file.
  /// For example, to export to tab-delimited file, using the kernel you would type:
  /// </para>
  /// <code language="none">
  /// > f
  /// 3-element DataFrame of type CenterSpace.NMath.Stats.DataFrame
  /// @ ID      Factor  Low  High  
  /// 1 Hello   A         4     3  
  /// 2 Goodbye B         7     3  
  /// 3 Done    B         1     3  
  /// > f.Save( "testFile.txt" );
  /// </code>
  /// <para>
  /// Which will produce the following tab-delimited "testFile.txt" file in the current directory:
  /// </para>
  /// <code language="none">
  /// @	ID	Factor	Low	High	
  /// 1	Hello	A	4	3	
  /// 2	Goodbye	B	7	3	
  /// 3	Done	B	1	3	
  /// </code>
  /// <para>
  /// A spreadsheet program such as Excel can then import this file.
  /// </para>
  /// </remarks>
  public void Save( string filename )
  {
    Save( filename, true, true, "\t" );
  }

  /// <summary>
  /// Exports data frame values to a character-delimited text file, with the ability
  /// to specify whether the column headers and row keys should be exported.
  /// </summary>
  /// <param name="filename">The name of the file to write.</param>
  /// <param name="exportHeader">Whether or not to export the column headers.</param>
  /// <param name="exportRowKeys">Whether or not to export the row keys.</param>
  /// <param name="delimiter">The delimiter to use between entries in the file.</param>
  public void Save( string filename, bool exportHeader, bool exportRowKeys, string delimiter )
  {
    // The text is produced through ToTable, so the same header and key alignment applies here as
    // in ToString.
    ToTable( exportHeader, exportRowKeys ).Save( filename, delimiter );
  }

  /// <summary>
  /// Sets the specified row key.
  /// </summary>
  /// <param name="rowIndex">The row index.</param>
  /// <param name="key">The new row key.</param>
  public DataFrame SetRowKey( int rowIndex, object key )
  {
    rowKeys_[rowIndex] = key;
    return this;
  }

  /// <summary>
  /// Sets the row keys in the data frame.
  /// </summary>
  /// <remarks>
  /// The number of specified row keys must be equal to the number of
  /// rows of the data frame.
  /// </remarks>
  /// <exception cref="MismatchedSizeException">The number of row keys must equal the number of data frame rows.</exception>
  public DataFrame SetRowKeys( ICollection c )
  {
    // On an empty key list any number of keys is accepted without a length check. Otherwise the
    // count must match Rows.
    if ( rowKeys_ == null || rowKeys_.Count == 0 )
    {
      // A new list is built from the collection, so later changes to the caller's collection do
      // not affect the keys.
      rowKeys_ = new ArrayList( c );
      return this;
    }
    else
    {
      if ( rowKeys_.Count != c.Count )
        throw new MismatchedSizeException( "Unequal length when " +
          "setting row keys in data frame." );

      rowKeys_ = new ArrayList( c );
      return this;
    }
  }

  /// <summary>
  /// Rearanges the rows of a data frame using the natural sorting order of the given 
  /// data frame columns. The direction of the sort is always ascending.
  /// </summary>
  /// <param name="colIndices">The integer priority.</param>
  public DataFrame SortRows( params int[] colIndices )
  {
    // All columns are sorted ascending, so sortTypes has one entry for each column index.
    SortingType[] sortTypes = new SortingType[colIndices.Length];
    for ( int i = 0; i < sortTypes.Length; i++ )
      sortTypes[i] = SortingType.Ascending;

    return SortRows( colIndices, sortTypes );
  }

  /// <summary>
  /// Rearanges the rows of a data frame using the natural sorting order of the given 
  /// data frame column indices and a <see cref="SortingType"/> array.
  /// </summary>
  public DataFrame SortRows( int[] colIndices, SortingType[] sortingTypes )
  {
    DFComparer dfc = new DFComparer( this, colIndices, sortingTypes );
    int[] indexArray = IntArray.Index( Rows );
    // The comparer is handed boxed row indices, not rows, so sorting indexArray yields the row
    // order without moving any data. Afterwards indexArray[k] is the original index of the row
    // that belongs at position k.
    Array.Sort( indexArray, dfc );

    // Rank ordering
    int[] rank = new int[indexArray.Length];
    // PermuteRows takes a destination for each row, but the sort gives a source for each position,
    // so the order is inverted into ranks. Example: indexArray = [2, 0, 1] gives rank[2] = 0,
    // rank[0] = 1, rank[1] = 2, so rank = [1, 2, 0] and row 0 moves to position 1.
    for ( int i = 0; i < indexArray.Length; i++ )
      rank[indexArray[i]] = i;

    // Rank is a full permutation of 0..Rows-1, so it passes the length and uniqueness checks in
    // PermuteRows.
    PermuteRows( rank );

    return this;
  }

  /// <summary>
  /// Rearanges the rows of a data frame using the natural sorting order of the
  /// row keys. The sorting order is always ascending.
  /// </summary>
  public DataFrame SortRowsByKeys()
  {
    return SortRowsByKeys( SortingType.Ascending );
  }

  /// <summary>
  /// Rearanges the rows of a data frame using the natural sorting order of the
  /// row keys.
  /// </summary>
  /// <param name="sortingType">The <see cref="SortingType"/>. The default, <see cref="CenterSpace.NMath.SortingType.Ascending"/>, performs an ascending sort.</param>
  public DataFrame SortRowsByKeys( SortingType sortingType )
  {
    try
    {
      // The second argument selects descending order. Keys of mixed types cannot be ranked against
      // each other, and that failure is reported below with a clearer message.
      int[] perm = IntArray.Rank( rowKeys_, sortingType == SortingType.Ascending ? false : true );
      PermuteRows( perm );
    }
    catch ( InvalidOperationException )
    {
      throw new NMathException( "Row keys in data frame must be of the same type " + 
                                "to be sorted. Use PermuteRows() to manually reorder." );
    }

    return this;
  }

  /// <summary>
  /// Swaps two columns of the data frame.
  /// </summary>
  public DataFrame SwapColumns( int colIndex1, int colIndex2 )
  {
    if ( colIndex1 < 0 || colIndex1 >= columns_.Count ||
      colIndex2 < 0 || colIndex2 >= columns_.Count )
    {
      throw new IndexOutOfRangeException( "Index in SwapColumns() method must be non-negative and " +
        "less than the number of columns." );
    }

    // An equal pair is a no-op after the range check, so bad indices still throw.
    if ( colIndex1 == colIndex2 )
      return this;

    // This swaps the references only, and the column objects themselves are untouched.
    IDFColumn tmp = columns_[colIndex1];
    columns_[colIndex1] = columns_[colIndex2];
    columns_[colIndex2] = tmp;

    return this;
  }

  /// <summary>
  /// Swaps two rows of the data frame.
  /// </summary>
  public DataFrame SwapRows( int rowIndex1, int rowIndex2 )
  {
    if ( rowIndex1 < 0 || rowIndex1 >= rowKeys_.Count ||
      rowIndex2 < 0 || rowIndex2 >= rowKeys_.Count )
    {
      throw new IndexOutOfRangeException( "Index in SwapRows() method must be non-negative and " +
        "less than the number of rows." );
    }

    if ( rowIndex1 == rowIndex2 )
      return this;

    // The key is swapped along with every column so the row keeps its key.
    object tmp = rowKeys_[rowIndex1];
    rowKeys_[rowIndex1] = rowKeys_[rowIndex2];
    rowKeys_[rowIndex2] = tmp;

    for ( int i = 0; i < columns_.Count; i++ )
      columns_[i].Swap( rowIndex1, rowIndex2 );

    return this;
  }

#region Tabulate Methods

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColName">Column of the data frame to use as the factor.
  /// The column name can be any data frame integer column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an integer.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorColName, string dataColName,
    StatsFunctions.IntIDFColumnFunction function )
  {
    int factorColIndex = IndexOfColumn( factorColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColIndex">Index of the data frame column to use as the factor.
  /// The column must be an integer column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an integer column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorColIndex, int dataColIndex, 
    StatsFunctions.IntIDFColumnFunction function )
  {
    Factor factor = GetFactor( factorColIndex );
    // One grouping is built for each factor level, in level order, which the loop below indexes by
    // i.
    Subset[] groupings = Subset.GetGroupings( factor );

    DataFrame results = new DataFrame();

    results.AddColumn( new DFIntColumn( tabulateResultsName_ ) );
    for ( int i = 0; i < factor.NumberOfLevels; i++ )
      results.AddRow( factor.Levels[i], new object[] { function( this[dataColIndex, groupings[i]] ) } );
    results.AddRow( tabulateSummaryName_, new object[] { function( this[dataColIndex] ) } );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColName">Column of the data frame to use as the first factor.
  /// The column name can be any data frame integer column.</param>
  /// <param name="factorBColName">Column of the data frame to use as the second factor.
  /// The column name can be any data frame integer column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an integer.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorAColName, string factorBColName, string dataColName,
    StatsFunctions.IntIDFColumnFunction function )
  {
    int factorAColIndex = IndexOfColumn( factorAColName );
    int factorBColIndex = IndexOfColumn( factorBColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorAColIndex == -1 || factorBColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorAColIndex, factorBColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColIndex">Index of the data frame column to use as the first factor.
  /// The column must be an integer column.</param>
  /// <param name="factorBColIndex">Index of the data frame column to use as the second factor.
  /// The column must be an integer column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an integer column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorAColIndex, int factorBColIndex, int dataColIndex,
    StatsFunctions.IntIDFColumnFunction function )
  {
    Factor factorA = GetFactor( factorAColIndex );
    Factor factorB = GetFactor( factorBColIndex );
    Subset[] groupingsA = Subset.GetGroupings( factorA );
    Subset[] groupingsB = Subset.GetGroupings( factorB );
    // groupingsAB[i, j] holds the rows at level i of A and level j of B.
    Subset[,] groupingsAB = Subset.GetGroupings( factorA, factorB );

    DataFrame results = new DataFrame();

    // Result layout: rows are A levels, columns are B levels plus a final summary column. Example:
    // 2 A levels and 3 B levels give 3 + 1 columns and 2 + 1 rows.
    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
    {
      DFIntColumn resultCol = new DFIntColumn( factorB.Levels[j].ToString() );
      for ( int i = 0; i < factorA.NumberOfLevels; i++ )
        resultCol.Add( function( this[dataColIndex,
          groupingsAB[i, j]] ) );
      results.AddColumn( resultCol );
    }
    // The keys are set after the level columns exist, so their count must equal the A level count,
    // which is each column's length.
    results.SetRowKeys( factorA.Levels );

    DFIntColumn summaryCol = new DFIntColumn( tabulateSummaryName_ );
    for ( int i = 0; i < factorA.NumberOfLevels; i++ )
      summaryCol.Add( function( this[dataColIndex, groupingsA[i]] ) );
    results.AddColumn( summaryCol );

    // The summary row is sized to the finished frame, so the last slot lines up with the summary
    // column and holds the statistic over all rows.
    int[] summaryRow = new int[results.Cols];
    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
      summaryRow[j] = function( this[dataColIndex, groupingsB[j]] );

    summaryRow[summaryRow.Length - 1] = function( this[dataColIndex] );
    results.AddRow( tabulateSummaryName_, summaryRow );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColName">Column of the data frame to use as the factor.
  /// The column name can be any data frame double column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be a double.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorColName, string dataColName,
    StatsFunctions.DoubleIDFColumnFunction function )
  {
    int factorColIndex = IndexOfColumn( factorColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColIndex">Index of the data frame column to use as the factor.
  /// The column must be a double column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an double column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorColIndex, int dataColIndex, 
    StatsFunctions.DoubleIDFColumnFunction function )
  {
    Factor factor = GetFactor( factorColIndex );
    Subset[] groupings = Subset.GetGroupings( factor );

    DataFrame results = new DataFrame();

    results.AddColumn( new DFNumericColumn( "Results" ) );
    for ( int i = 0; i < factor.NumberOfLevels; i++ )
      results.AddRow( factor.Levels[i], new object[] { function( this[dataColIndex, groupings[i]] ) } );
    results.AddRow( tabulateSummaryName_, new object[] { function( this[dataColIndex] ) } );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColName">Column of the data frame to use as the first factor.
  /// The column name can be any data frame double column.</param>
  /// <param name="factorBColName">Column of the data frame to use as the second factor.
  /// The column name can be any data frame double column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be a double.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorAColName, string factorBColName, string dataColName,
    StatsFunctions.DoubleIDFColumnFunction function )
  {
    int factorAColIndex = IndexOfColumn( factorAColName );
    int factorBColIndex = IndexOfColumn( factorBColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorAColIndex == -1 || factorBColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorAColIndex, factorBColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColIndex">Index of the data frame column to use as the first factor.
  /// The column must be a double column.</param>
  /// <param name="factorBColIndex">Index of the data frame column to use as the second factor.
  /// The column must be a double column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an double column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorAColIndex, int factorBColIndex, int dataColIndex, 
    StatsFunctions.DoubleIDFColumnFunction function )
  {
    Factor factorA = GetFactor( factorAColIndex );
    Factor factorB = GetFactor( factorBColIndex );
    Subset[] groupingsA = Subset.GetGroupings( factorA );
    Subset[] groupingsB = Subset.GetGroupings( factorB );
    Subset[,] groupingsAB = Subset.GetGroupings( factorA, factorB );

    DataFrame results = new DataFrame();

    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
    {
      DFNumericColumn resultCol = new DFNumericColumn( factorB.Levels[j].ToString() );
      for ( int i = 0; i < factorA.NumberOfLevels; i++ )
        resultCol.Add( function( this[dataColIndex, 
          groupingsAB[i, j]] ) );
      results.AddColumn( resultCol );
    }
    results.SetRowKeys( factorA.Levels );

    DFNumericColumn summaryCol = new DFNumericColumn( tabulateSummaryName_ );
    for ( int i = 0; i < factorA.NumberOfLevels; i++ )
      summaryCol.Add( function( this[dataColIndex, groupingsA[i]] ) );
    results.AddColumn( summaryCol );

    // As in the other two-factor overloads, slots 0..B-1 hold the per-B-level values and the last
    // slot holds the overall statistic.
    double[] summaryRow = new double[results.Cols];
      for ( int j = 0; j < factorB.NumberOfLevels; j++ )
        summaryRow[j] =  function( this[dataColIndex, groupingsB[j]] );

    summaryRow[summaryRow.Length - 1] = function( this[dataColIndex] );
    results.AddRow( tabulateSummaryName_, summaryRow );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColName">Column of the data frame to use as the factor.
  /// The column name can be any data frame logical column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an logical.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorColName, string dataColName,
    StatsFunctions.LogicalIDFColumnFunction function )
  {
    int factorColIndex = IndexOfColumn( factorColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColIndex">Index of the data frame column to use as the factor.
  /// The column must be a logical column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an logical column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorColIndex, int dataColIndex,
    StatsFunctions.LogicalIDFColumnFunction function )
  {
    Factor factor = GetFactor( factorColIndex );
    Subset[] groupings = Subset.GetGroupings( factor );

    DataFrame results = new DataFrame();

    results.AddColumn( new DFBoolColumn( "Results" ) );
    for ( int i = 0; i < factor.NumberOfLevels; i++ )
      results.AddRow( factor.Levels[i], new object[] { function( this[dataColIndex, groupings[i]] ) } );
    results.AddRow( tabulateSummaryName_, new object[] { function( this[dataColIndex] ) } );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColName">Column of the data frame to use as the first factor.
  /// The column name can be any data frame logical column.</param>
  /// <param name="factorBColName">Column of the data frame to use as the second factor.
  /// The column name can be any data frame logical column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an logical.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorAColName, string factorBColName, string dataColName,
    StatsFunctions.LogicalIDFColumnFunction function )
  {
    int factorAColIndex = IndexOfColumn( factorAColName );
    int factorBColIndex = IndexOfColumn( factorBColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorAColIndex == -1 || factorBColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorAColIndex, factorBColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColIndex">Index of the data frame column to use as the first factor.
  /// The column must be a logical column.</param>
  /// <param name="factorBColIndex">Index of the data frame column to use as the second factor.
  /// The column must be a logical column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an logical column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorAColIndex, int factorBColIndex, int dataColIndex,
    StatsFunctions.LogicalIDFColumnFunction function )
  {
    Factor factorA = GetFactor( factorAColIndex );
    Factor factorB = GetFactor( factorBColIndex );
    Subset[] groupingsA = Subset.GetGroupings( factorA );
    Subset[] groupingsB = Subset.GetGroupings( factorB );
    Subset[,] groupingsAB = Subset.GetGroupings( factorA, factorB );

    DataFrame results = new DataFrame();

    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
    {
      DFBoolColumn resultCol = new DFBoolColumn( factorB.Levels[j].ToString() );
      for ( int i = 0; i < factorA.NumberOfLevels; i++ )
        resultCol.Add( function( this[dataColIndex,
          groupingsAB[i, j]] ) );
      results.AddColumn( resultCol );
    }
    results.SetRowKeys( factorA.Levels );

    DFBoolColumn summaryCol = new DFBoolColumn( tabulateSummaryName_ );
    for ( int i = 0; i < factorA.NumberOfLevels; i++ )
      summaryCol.Add( function( this[dataColIndex, groupingsA[i]] ) );
    results.AddColumn( summaryCol );

    bool[] summaryRow = new bool[results.Cols];
    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
      summaryRow[j] = function( this[dataColIndex, groupingsB[j]] );

    summaryRow[summaryRow.Length - 1] = function( this[dataColIndex] );
    results.AddRow( tabulateSummaryName_, summaryRow );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColName">Column of the data frame to use as the factor.
  /// The column name can be any data frame string column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an string.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorColName, string dataColName,
    StatsFunctions.StringIDFColumnFunction function )
  {
    int factorColIndex = IndexOfColumn( factorColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColIndex">Index of the data frame column to use as the factor.
  /// The column must be a string column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an string column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorColIndex, int dataColIndex,
    StatsFunctions.StringIDFColumnFunction function )
  {
    Factor factor = GetFactor( factorColIndex );
    Subset[] groupings = Subset.GetGroupings( factor );

    DataFrame results = new DataFrame();

    results.AddColumn( new DFStringColumn( "Results" ) );
    for ( int i = 0; i < factor.NumberOfLevels; i++ )
      results.AddRow( factor.Levels[i], new object[] { function( this[dataColIndex, groupings[i]] ) } );
    results.AddRow( tabulateSummaryName_, new object[] { function( this[dataColIndex] ) } );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColName">Column of the data frame to use as the first factor.
  /// The column name can be any data frame string column.</param>
  /// <param name="factorBColName">Column of the data frame to use as the second factor.
  /// The column name can be any data frame string column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an string.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorAColName, string factorBColName, string dataColName,
    StatsFunctions.StringIDFColumnFunction function )
  {
    int factorAColIndex = IndexOfColumn( factorAColName );
    int factorBColIndex = IndexOfColumn( factorBColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorAColIndex == -1 || factorBColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorAColIndex, factorBColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColIndex">Index of the data frame column to use as the first factor.
  /// The column must be a string column.</param>
  /// <param name="factorBColIndex">Index of the data frame column to use as the second factor.
  /// The column must be a string column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an string column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorAColIndex, int factorBColIndex, int dataColIndex,
    StatsFunctions.StringIDFColumnFunction function )
  {
    Factor factorA = GetFactor( factorAColIndex );
    Factor factorB = GetFactor( factorBColIndex );
    Subset[] groupingsA = Subset.GetGroupings( factorA );
    Subset[] groupingsB = Subset.GetGroupings( factorB );
    Subset[,] groupingsAB = Subset.GetGroupings( factorA, factorB );

    DataFrame results = new DataFrame();

    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
    {
      DFStringColumn resultCol = new DFStringColumn( factorB.Levels[j].ToString() );
      for ( int i = 0; i < factorA.NumberOfLevels; i++ )
        resultCol.Add( function( this[dataColIndex, groupingsAB[i, j]] ) );
      results.AddColumn( resultCol );
    }
    results.SetRowKeys( factorA.Levels );

    DFStringColumn summaryCol = new DFStringColumn( tabulateSummaryName_ );
    for ( int i = 0; i < factorA.NumberOfLevels; i++ )
      summaryCol.Add( function( this[dataColIndex, groupingsA[i]] ) );
    results.AddColumn( summaryCol );

    string[] summaryRow = new string[results.Cols];
    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
      summaryRow[j] = function( this[dataColIndex, groupingsB[j]] );

    summaryRow[summaryRow.Length - 1] = function( this[dataColIndex] );
    results.AddRow( tabulateSummaryName_, summaryRow );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColName">Column of the data frame to use as the factor.
  /// The column name can be any data frame DateTime column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an DateTime.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorColName, string dataColName,
    StatsFunctions.DateTimeIDFColumnFunction function )
  {
    int factorColIndex = IndexOfColumn( factorColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColIndex">Index of the data frame column to use as the factor.
  /// The column must be a DateTime column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an DateTime column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorColIndex, int dataColIndex,
    StatsFunctions.DateTimeIDFColumnFunction function )
  {
    Factor factor = GetFactor( factorColIndex );
    Subset[] groupings = Subset.GetGroupings( factor );

    DataFrame results = new DataFrame();

    results.AddColumn( new DFDateTimeColumn( "Results" ) );
    for ( int i = 0; i < factor.NumberOfLevels; i++ )
      results.AddRow( factor.Levels[i], new object[] { function( this[dataColIndex, groupings[i]] ) } );
    results.AddRow( tabulateSummaryName_, new object[] { function( this[dataColIndex] ) } );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColName">Column of the data frame to use as the first factor.
  /// The column name can be any data frame DateTime column.</param>
  /// <param name="factorBColName">Column of the data frame to use as the second factor.
  /// The column name can be any data frame DateTime column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an DateTime.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorAColName, string factorBColName, string dataColName,
    StatsFunctions.DateTimeIDFColumnFunction function )
  {
    int factorAColIndex = IndexOfColumn( factorAColName );
    int factorBColIndex = IndexOfColumn( factorBColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorAColIndex == -1 || factorBColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorAColIndex, factorBColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColIndex">Index of the data frame column to use as the first factor.
  /// The column must be a DateTime column.</param>
  /// <param name="factorBColIndex">Index of the data frame column to use as the second factor.
  /// The column must be a DateTime column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an DateTime column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorAColIndex, int factorBColIndex, int dataColIndex,
    StatsFunctions.DateTimeIDFColumnFunction function )
  {
    Factor factorA = GetFactor( factorAColIndex );
    Factor factorB = GetFactor( factorBColIndex );
    Subset[] groupingsA = Subset.GetGroupings( factorA );
    Subset[] groupingsB = Subset.GetGroupings( factorB );
    Subset[,] groupingsAB = Subset.GetGroupings( factorA, factorB );

    DataFrame results = new DataFrame();

    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
    {
      DFDateTimeColumn resultCol = new DFDateTimeColumn( factorB.Levels[j].ToString() );
      for ( int i = 0; i < factorA.NumberOfLevels; i++ )
        resultCol.Add( function( this[dataColIndex, groupingsAB[i, j]] ) );
      results.AddColumn( resultCol );
    }
    results.SetRowKeys( factorA.Levels );

    DFDateTimeColumn summaryCol = new DFDateTimeColumn( tabulateSummaryName_ );
    for ( int i = 0; i < factorA.NumberOfLevels; i++ )
      summaryCol.Add( function( this[dataColIndex, groupingsA[i]] ) );
    results.AddColumn( summaryCol );

    System.DateTime[] summaryRow = new System.DateTime[results.Cols];
    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
      summaryRow[j] = function( this[dataColIndex, groupingsB[j]] );

    summaryRow[summaryRow.Length - 1] = function( this[dataColIndex] );
    results.AddRow( tabulateSummaryName_, summaryRow );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColName">Column of the data frame to use as the factor.
  /// The column name can be any data frame generic column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an generic.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorColName, string dataColName,
    StatsFunctions.GenericIDFColumnFunction function )
  {
    int factorColIndex = IndexOfColumn( factorColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorColIndex">Index of the data frame column to use as the factor.
  /// The column must be a generic column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an generic column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorColIndex, int dataColIndex,
    StatsFunctions.GenericIDFColumnFunction function )
  {
    Factor factor = GetFactor( factorColIndex );
    Subset[] groupings = Subset.GetGroupings( factor );

    DataFrame results = new DataFrame();

    results.AddColumn( new DFGenericColumn( "Results" ) );
    for ( int i = 0; i < factor.NumberOfLevels; i++ )
      results.AddRow( factor.Levels[i], new object[] { function( this[dataColIndex, groupings[i]] ) } );
    results.AddRow( tabulateSummaryName_, new object[] { function( this[dataColIndex] ) } );

    return results;
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColName">Column of the data frame to use as the first factor.
  /// The column name can be any data frame generic column.</param>
  /// <param name="factorBColName">Column of the data frame to use as the second factor.
  /// The column name can be any data frame generic column.</param>
  /// <param name="dataColName">Data frame column containing data to be tabulated.
  /// The column must be an generic.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( string factorAColName, string factorBColName, string dataColName,
    StatsFunctions.GenericIDFColumnFunction function )
  {
    int factorAColIndex = IndexOfColumn( factorAColName );
    int factorBColIndex = IndexOfColumn( factorBColName );
    int dataColIndex = IndexOfColumn( dataColName );

    if ( factorAColIndex == -1 || factorBColIndex == -1 || dataColIndex == -1 )
    {
      throw new InvalidArgumentException( "Invalid column name in " +
        "data frame tabulation." );
    }

    return Tabulate( factorAColIndex, factorBColIndex, dataColIndex, function );
  }

  /// <summary>
  /// Tabulates, or summarizes, values by applying the given function.
  /// </summary>
  /// <param name="factorAColIndex">Index of the data frame column to use as the first factor.
  /// The column must be a generic column.</param>
  /// <param name="factorBColIndex">Index of the data frame column to use as the second factor.
  /// The column must be a generic column.</param>
  /// <param name="dataColIndex">Index of the data frame column containing
  /// data to be tabulated.  The column must be an generic column.</param>
  /// <param name="function">Function to apply when tabulating.  Can one of the functions in tje
  /// <see cref="StatsFunctions"/> class.</param>
  /// <returns>A <see cref="DataFrame"/> containing the results.</returns>
  public DataFrame Tabulate( int factorAColIndex, int factorBColIndex, int dataColIndex,
    StatsFunctions.GenericIDFColumnFunction function )
  {
    Factor factorA = GetFactor( factorAColIndex );
    Factor factorB = GetFactor( factorBColIndex );
    Subset[] groupingsA = Subset.GetGroupings( factorA );
    Subset[] groupingsB = Subset.GetGroupings( factorB );
    Subset[,] groupingsAB = Subset.GetGroupings( factorA, factorB );

    DataFrame results = new DataFrame();

    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
    {
      DFGenericColumn resultCol = new DFGenericColumn( factorB.Levels[j].ToString() );
      for ( int i = 0; i < factorA.NumberOfLevels; i++ )
        resultCol.Add( function( this[dataColIndex, groupingsAB[i, j]] ) );
      results.AddColumn( resultCol );
    }
    results.SetRowKeys( factorA.Levels );

    DFGenericColumn summaryCol = new DFGenericColumn( tabulateSummaryName_ );
    for ( int i = 0; i < factorA.NumberOfLevels; i++ )
      summaryCol.Add( function( this[dataColIndex, groupingsA[i]] ) );
    results.AddColumn( summaryCol );

    object[] summaryRow = new object[results.Cols];
    for ( int j = 0; j < factorB.NumberOfLevels; j++ )
      summaryRow[j] = function( this[dataColIndex, groupingsB[j]] );

    summaryRow[summaryRow.Length - 1] = function( this[dataColIndex] );
    results.AddRow( tabulateSummaryName_, summaryRow );

    return results;
  }

#endregion

  /// <summary>
  /// Creates a .Net <see cref="DataTable"/> object based on this data frame.
  /// </summary>
  /// <returns>An equivalent .Net DataTable object.</returns>
  /// <remarks>
  /// <para>
  /// A data frame can be converted into a .Net <see cref="DataTable"/> object. This
  /// method creates a new data table of equivalent structure and values from the
  /// current data frame.  This method is useful when this data frame has to be
  /// worked with in some fashion that can only be handled by a native .Net
  /// DataTable object.
  /// </para>
  /// </remarks>
  public DataTable ToDataTable()
  {
    // The table name falls back to the runtime type name when no name was set. This mirrors the
    // fallback of the Name property.
    DataTable table = new DataTable( ( name_ == null ? GetType().ToString() : name_ ) );

    // Column 0 of the table holds the row keys, typed as object because keys may be of any type.
    // Unique is off because keys are not checked for uniqueness anywhere.
    DataColumn dc = table.Columns.Add( RowKeyHeader, typeof( object ) );
    dc.Caption = rowKeyHeader_;
    dc.Unique = false;

    for ( int i = 0; i < Cols; i++ )
    {
      dc = AddDFColumnToDataTable( table, columns_[i] );
      dc.Caption = columns_[i].Label;
      dc.Unique = false;
    }

    for ( int i = 0; i < Rows; i++ )
    {
      DataRow dr = table.NewRow();
      // Table columns are shifted by one relative to frame columns because of the row-key column
      // at 0.
      dr[0] = rowKeys_[i];
      for ( int j = 0; j < Cols; j++ )
        dr[j + 1] = this[i, j];

      table.Rows.Add( dr );
    }

    return table;
  }

  /// <summary>
  /// Creates a <see cref="DoubleMatrix"/> from the real data of this DataFrame object.
  /// </summary>
  /// <returns>A double matrix containing the real data elements of the data frame object.</returns>
  /// <remarks>
  /// <para>
  /// Any columns in the data frame that can not be converted to double
  /// are not included in the returned double matrix.  The IsMissing() method is used to
  /// determine whether any value should be NaN, regardless of column type.
  /// </para>
  /// </remarks>
  public DoubleMatrix ToDoubleMatrix()
  {
    DoubleMatrix A = new DoubleMatrix( Rows, Cols );

    // ji counts only the columns that were converted, so the matrix is filled left to right with
    // no gaps. Skipped columns leave the trailing matrix columns unused.
    int ji = 0;
    for ( int j = 0; j < Cols; j++ )
    {
      // Numeric and int columns are cast directly without a missing-value check. Only the fallback
      // branch maps missing entries to NaN.
      if ( this[j] is DFNumericColumn )
      {
        for ( int i = 0; i < Rows; i++ )
          A[i, ji] = (double)this[i, j];
        ji++;
      } 
      else if ( this[j] is DFIntColumn )
      {
        for ( int i = 0; i < Rows; i++ )
          A[i, ji] = (int)this[i, j];
        ji++;
      }
      else
      {
        // If conversion throws partway through a column, ji is not advanced. The values already
        // written are overwritten by the next accepted column.
        try
        {
          for ( int i = 0; i < Rows; i++ )
            if ( this[j].IsMissing( i ) )
              A[i, ji] = Double.NaN;
            else
              A[i, ji] = StatsFunctions.ConvertToDouble( this[i, j] );
          ji++;
        }
        catch ( Exception )
        { }
      }
    }

    // Range bounds are inclusive, so 0..ji-1 keeps exactly the ji converted columns. Example: 5
    // frame columns of which 3 converted give a Rows x 3 matrix.
    return A[Slice.All, new Range( 0, ji - 1 )];
  }

  /// <summary>Returns the string representation of this DataFrame object.</summary>
  /// <returns>The DataFrame's string representation.</returns>
  /// <remarks>
  /// <para>
  /// The contents of this DataFrame object are converted to a string of the form:
  /// </para>
  /// <code language="none">
  /// col1Header  col2Header ... asetHeader
  /// f(col1row1) f(col2row1) ... f(aij)
  /// f(col1row2) f(col2row2) ... f(amn)
  /// </code>
  /// <para>
  /// Where f() is a toString() call on the appropriate element (recursive if the element is a DataFrame object.)
  /// No leading newline is used.
  /// </para>
  /// </remarks>
  public override string ToString()
  {
    string newline = Environment.NewLine;
    // ToString uses tab and the platform newline. The DataFrame(string) constructor reads with a
    // tab delimiter and expects a header and keys, so the two round-trip.
    return ToTable( true, true ).ToString( newline, "\t" );
  }

  /// <summary>Returns the string representation of this DataFrame object, with given delimiter and newline convention.</summary>
  /// <param name="exportHeader">Indicates whether the column headers should be exported.</param>
  /// <param name="exportRowKeys">Indicates whether the row keys should be exported.</param>
  /// <param name="delimiter">The delimiter between entries in a row.</param>
  /// <returns>The DataFrame's string representation.</returns>
  /// <remarks>
  /// <para>
  /// The contents of this DataFrame object are converted to a string of the form:
  /// </para>
  /// <code language="none">
  /// col1Header  col2Header ... asetHeader
  /// f(col1row1) f(col2row1) ... f(aij)
  /// f(col1row2) f(col2row2) ... f(amn)
  /// </code>
  /// <para>
  /// Where f() is a toString() call on the appropriate element (which is
  /// recursive if the element is a DataFrame object.)  The <paramref name="delimiter"/> parameter
  /// is placed between each pair of entries. The string returned is
  /// suitable for tab-delimited text import into Excel.  No leading newline is used.
  /// </para>
  /// </remarks>
  public string ToString( bool exportHeader, bool exportRowKeys, string delimiter )
  {
    string newline = Environment.NewLine;
    return ToTable( exportHeader, exportRowKeys ).ToString( newline, delimiter );
  }
#endregion

#region Private Methods

  /// <summary>Checks a DF column to make sure that it is consistent with the rest of the DataFrame.</summary>
  /// <param name="col">The DF column to check.</param>
  /// <exception cref="MismatchedSizeException">If its size mismatches the other columns.</exception>
  void CheckColumn( IDFColumn col )
  {
    // The row count of the frame is rowKeys_.Count, not a column length, so this check is what
    // keeps every column the same length as the key list.
    int cols = columns_.Count;

    // if there are no columns, then we at least ensure that the number of
    // the rows are the same (otherwise we would have an unusual state.)
    if ( cols == 0 )
    {
        // With no columns, a column of a different length replaces the keys with the one-based
        // indices 1..col.Count. Any custom keys are lost. Example: 3 keys and a 5-row column give
        // keys 1, 2, 3, 4, 5.
        if ( col.Count != rowKeys_.Count )
        {
        // clear the rows, and recreate the number needed by the new column.
        rowKeys_.Clear();
        // IntArray.Index(1, n) supplies n consecutive integers starting at 1, matching the
        // one-based keys of IndexRowKeys.
        rowKeys_.AddRange( IntArray.Index( 1, col.Count) );
        }
    }
    // there are columns, check the number of rows.
    else if( Rows != col.Count )
      throw new MismatchedSizeException( "Unequal length of columns when constructing DataFrame." );
  }

  Table ToTable( bool exportHeader, bool exportRowKeys )
  {
    Table table = new Table();
    foreach ( DFColumn column in columns_ )
      table.Add( DirectionType.Right, column.ToStringArray() );

    // The header row is added on top before the row keys are added on the left. That is why the
    // row-key list needs its own header cell inserted at 0.
    if ( exportHeader )
      table.Add( DirectionType.Top, ColumnHeaders );

    if ( exportRowKeys )
    {
      // The keys are copied so that inserting the header cell does not alter rowKeys_.
      ArrayList labels = new ArrayList( rowKeys_ );

      // Without this leading cell the keys would be one row out of line with the data whenever a
      // header row is present.
      if ( exportHeader )
        labels.Insert( 0, rowKeyHeader_ );

      table.Add( DirectionType.Left, labels );
    }
    return table;      
  }

#endregion

#region Static Methods

  /// <summary>
  /// Reads character-delimited text from the file, and constructs a data frame by
  /// parsing the text.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This method is provided to read external files as data frames.
  /// The file must contain a header line with the column names.
  /// The delimiter may be any character or string. Data frames can be created by importing from
  /// an external file source. One of the most useful formats to
  /// import/export to is the Excel spreadsheet format. A typical usage may
  /// look like:
  /// </para>
  /// <code language="cs">
  /// DataFrame df = new DataFrame(myMatrix, myColNames);
  /// df.LaunchSaveFileDialog();
  /// </code>
  /// <para>
  /// When run this code would bring up a "FileSaveDialog".
  /// You can select the Excel file type (or any file type) for
  /// saving the DataFrame content. The written file will contain
  /// a header string, and tab-delimited data.
  /// Now if you open the file set in Excel it will be looking
  /// something like this in Excel.
  /// </para>
  /// <para>
  /// <div align="center">
  /// <img src="DataFrameEx1.gif">
  /// </div>
  /// </para>
  /// <para>
  /// <see cref="LaunchSaveFileDialog"/> will bring up a "File Save"
  /// dialog and write the file out as shown.
  /// </para>
  /// <para>
  /// The read file can then be imported into a <see cref="DataFrame"/> object as follows.
  /// </para>
  /// <code language="cs">
  /// DataFrame df1 = DataFrame.Load(@"...\Test\NMath\test data stats dataframe.txt");
  /// Console.WriteLine(df1);
  /// </code>
  /// <para>
  /// Running this code will produce the following.
  /// </para>
  /// <code language="cs">
  /// ID Diet  TestIntOn  TestIntAt  TestIntDown  TestIntUp  TestIntOut
  /// K  a     3          4          5            6          -1
  /// J  b     4          41         45           600        -1
  /// P  c     7          9          10           20         -1
  /// Q  b     9          10         11           12         -1
  /// M  c     10         14         2            10         NaN
  /// </code>
  /// <para>
  /// You can also import a data frame object from a comma-delimited file, as
  /// needed.
  /// </para>
  /// </remarks>
  /// <seealso cref="DataFrame(string)"/>
  public static DataFrame Load( string filename )
  {
    return Load( filename, true, true, "\t", true );
  }

  /// <summary>
  /// Reads character-delimited text from the file, and constructs a data frame by
  /// parsing the text.
  /// </summary>
  /// <param name="filename">The filename to read.</param>
  /// <param name="hasHeader">Indicates whether the incoming text has column headers.</param>
  /// <param name="hasRowKeys">Indicates whether the incoming text has row keys.</param>
  /// <param name="delimiter">The element delimiter in the file.</param>
  /// <param name="parse">Indicates whether or not the incoming table values should be parsed.</param>
  public static DataFrame Load( string filename, bool hasHeader, bool hasRowKeys, string delimiter, bool parse )
  {
    try
    {
      // The name is derived from the file name only after parsing succeeds, so a parse failure is
      // reported without a half-built frame escaping.
      DataFrame df = new DataFrame( Table.Load( filename, delimiter ), hasHeader, hasRowKeys, parse );

      FileInfo f = new FileInfo( filename );

      string fileName = f.Name;
      // Only the last extension is stripped. Example: "data.v2.txt" gives the name "data.v2", and
      // a name with no dot is kept whole.
      int index = fileName.LastIndexOf( "." );

      if ( index >= 0 )
      {
        df.name_ = f.Name.Substring( 0, index );
      }
      else
        df.name_ = fileName;
      return df;
    }
    catch( IOException e )
    {
      throw new NMathException( "Can't import data frame: I/O error: " + e.Message, e );
    }
    catch( Exception e )
    {
      throw new NMathException( "Can't import data frame: Invalid format: " + e.Message, e );
    }
  }

  /// <summary>
  /// Reads character-delimited text from the stream reader, and constructs a data frame by
  /// parsing the text.
  /// </summary>
  /// <param name="reader">The stream reader containing the incoming text.</param>
  /// <param name="name">The name for the data frame.</param>
  public static DataFrame Load( StreamReader reader, string name )
  {
    return Load( reader, name, true, true, "\t", true );
  }

  /// <summary>
  /// Reads character-delimited text from the stream reader, and constructs a data frame by
  /// parsing the text.
  /// </summary>
  /// <param name="reader">The stream reader containing the incoming text.</param>
  /// <param name="name">The name for the data frame.</param>
  /// <param name="hasHeader">Indicates whether the incoming text has column headers.</param>
  /// <param name="hasRowKeys">Indicates whether the incoming text has row keys.</param>
  /// <param name="delimiter">The element delimiter in the string.</param>
  /// <param name="parse">Indicates whether or not the incoming table values should be parsed.</param>
  public static DataFrame Load( StreamReader reader, string name, bool hasHeader, bool hasRowKeys, string delimiter, bool parse )
  {
    try
    {
      DataFrame df = new DataFrame( Table.Load( reader, delimiter ), hasHeader, hasRowKeys, parse );
      // With a reader there is no file name, so the caller supplies the name.
      df.name_ = name;
      return df;
    }
    catch( IOException e )
    {
      throw new NMathException( "Can't import data frame: I/O error: " + e.Message, e );
    }
    catch( Exception e )
    {
      throw new NMathException( "Can't import data frame: Invalid format: " + e.Message, e );
    }
  }

  /// <summary>
  /// Reads character-delimited text from the stream, and constructs a data frame by
  /// parsing the text.
  /// </summary>
  /// <param name="stream">The stream containing the incoming text.</param>
  /// <param name="name">The name for the data frame.</param>
  public static DataFrame Load( Stream stream, string name )
  {
    return Load( stream, name, true, true, "\t", true );
  }

  /// <summary>
  /// Reads character-delimited text from the stream, and constructs a data frame by
  /// parsing the text.
  /// </summary>
  /// <param name="stream">The stream containing the incoming text.</param>
  /// <param name="name">The name for the data frame.</param>
  /// <param name="hasHeader">Indicates whether the incoming text has column headers.</param>
  /// <param name="hasRowKeys">Indicates whether the incoming text has row keys.</param>
  /// <param name="delimiter">The element delimiter in the string.</param>
  /// <param name="parse">Indicates whether or not the incoming table values should be parsed.</param>
  public static DataFrame Load( Stream stream, string name, bool hasHeader, bool hasRowKeys, string delimiter, bool parse )
  {
    // The reader is created over the caller's stream and passed on.
    return Load( new StreamReader( stream ), name, hasHeader, hasRowKeys, delimiter, parse );
  }
#endregion

#region Helper Classes
  class DFComparer : IComparer
  {
    private int[] sortingIndices_;
    private SortingType[] sortingTypes_;
    private DataFrame df_;

    public DFComparer( DataFrame df, int[] sortingIndices, SortingType[] sortingTypes )
    {
      df_ = df;
      sortingIndices_ = sortingIndices;
      sortingTypes_ = sortingTypes;
    }

    public int Compare( object o1, object o2 )
    {
      for ( int i = 0; i < sortingIndices_.Length; i++ )
      {
        int colNum = sortingIndices_[i];
        // The arguments are boxed row indices from the index array being sorted. Each key column's
        // value must implement IComparable, and the columns are tried in priority order.
        IComparable c1 = (IComparable)df_[(int)o1, colNum];
        IComparable c2 = (IComparable)df_[(int)o2, colNum];
        int result = c1.CompareTo( c2 );

        // The first column that differs decides the order. A descending sort negates the result,
        // and rows equal on all columns compare as 0.
        if ( result != 0 )
          return ( sortingTypes_[i] == SortingType.Ascending ? result : -1 * result );
      }
      return 0;
    }
  }

  /// <summary>
  /// If the column name already exists in the table, this tries the suffixes _1, _2, ... until Add
  /// succeeds. Example: a second "Weight" becomes "Weight_1" and a third "Weight_2".
  /// </summary>
  private static DataColumn AddDFColumnToDataTable( DataTable table, IDFColumn dfCol )
  {
    bool done = false;
    DataColumn dc = null;

    try
    {
      // The row-key column is added to the table first under RowKeyHeader, so a data column with
      // that same name is also renamed with a suffix.
      dc = table.Columns.Add( dfCol.Name, dfCol.ColumnType );
    }
    catch ( DuplicateNameException )
    {
      done = true;
    }

    // This is the fast path: the name was free, so the column keeps its own name.
    if ( !done )
    {
      return dc;
    }

    int count = 0;
    while ( done )
    {
      string label = string.Format( "{0}_{1}", dfCol.Name, ++count );
      done = false;
      try
      {
        dc = table.Columns.Add( label, dfCol.ColumnType );
      }
      catch ( DuplicateNameException )
      {
        done = true;
      }
    }

    return dc;

  }
#endregion

#region Private fields

  protected string name_ = null;
  protected DateTime creationDate_;
  /// <summary>
  /// This default is both the row-key header and the name of the key column in ToDataTable.
  /// </summary>
  protected string rowKeyHeader_ = "#";

  private string tabulateResultsName_ = "Results";
  private string tabulateSummaryName_ = "Overall";

  /// <summary>
  /// Must stay the same length as every column, since Rows is taken from it.
  /// </summary>
  public ArrayList rowKeys_;
  internal DFColumnList columns_;

#endregion

}

}
