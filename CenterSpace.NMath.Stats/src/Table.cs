using System;
using System.Collections;
using System.IO;
using System.Text;

namespace CenterSpace.NMath.Stats
{
  /// <summary>
  /// A growable grid of text cells, the text import and export form of a
  /// <see cref="DataFrame"/>. Rows may grow on any side; missing cells read as empty strings.
  /// </summary>
  internal class Table
  {
    // Each row is an ArrayList of strings.
    private ArrayList rows_;

    /// <summary>
    /// Constructs an empty table.
    /// </summary>
    internal Table()
    {
      rows_ = new ArrayList();
    }

    /// <summary>
    /// Constructs a table from delimited text, one row a line. Empty lines are skipped.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="delimiter">The delimiter between the cells of a row.</param>
    internal Table( string text, string delimiter )
      : this()
    {
      string[] lines = text.Split( new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None );
      string[] delimiters = new string[] { delimiter };
      for ( int i = 0; i < lines.Length; i++ )
      {
        if ( lines[i].Length == 0 )
          continue;
        rows_.Add( new ArrayList( lines[i].Split( delimiters, StringSplitOptions.None ) ) );
      }
    }

    /// <summary>
    /// Reads a table from a delimited text file.
    /// </summary>
    internal static Table Load( string filename, string delimiter )
    {
      using ( StreamReader reader = new StreamReader( filename ) )
      {
        return Load( reader, delimiter );
      }
    }

    /// <summary>
    /// Reads a table from delimited text.
    /// </summary>
    internal static Table Load( StreamReader reader, string delimiter )
    {
      return new Table( reader.ReadToEnd(), delimiter );
    }

    /// <summary>
    /// Gets the number of columns: the length of the longest row.
    /// </summary>
    internal int ColumnCount
    {
      get
      {
        int n = 0;
        foreach ( ArrayList row in rows_ )
          n = Math.Max( n, row.Count );
        return n;
      }
    }

    /// <summary>
    /// Gets the cells of a column, top to bottom.
    /// </summary>
    /// <param name="i">The column index.</param>
    internal ICollection Column( int i )
    {
      string[] cells = new string[rows_.Count];
      for ( int r = 0; r < rows_.Count; r++ )
        cells[r] = Cell( r, i );
      return cells;
    }

    /// <summary>
    /// Adds a row or a column of cells on the given side of the table.
    /// </summary>
    /// <param name="where">Top or Bottom add a row; Left or Right add a column.</param>
    /// <param name="cells">The cells, converted with ToString.</param>
    internal void Add( DirectionType where, ICollection cells )
    {
      ArrayList list = new ArrayList();
      foreach ( object cell in cells )
        list.Add( cell == null ? "" : cell.ToString() );

      switch ( where )
      {
        case DirectionType.Top:
          rows_.Insert( 0, list );
          break;
        case DirectionType.Bottom:
          rows_.Add( list );
          break;
        case DirectionType.Left:
        case DirectionType.Right:
          // A column goes before (Left) or after (Right) the existing columns; for Right, shorter
          // rows are padded first.
          int width = ColumnCount;
          while ( rows_.Count < list.Count )
            rows_.Add( new ArrayList() );
          for ( int r = 0; r < rows_.Count; r++ )
          {
            ArrayList row = (ArrayList)rows_[r];
            string cell = r < list.Count ? (string)list[r] : "";
            if ( where == DirectionType.Left )
              row.Insert( 0, cell );
            else
            {
              while ( row.Count < width )
                row.Add( "" );
              row.Add( cell );
            }
          }
          break;
        default:
          throw new ArgumentException( "Cells can be added only at the top, bottom, left or right." );
      }
    }

    /// <summary>
    /// Writes the table to a file as delimited text, one row a line.
    /// </summary>
    internal void Save( string filename, string delimiter )
    {
      using ( StreamWriter writer = new StreamWriter( filename ) )
      {
        for ( int r = 0; r < rows_.Count; r++ )
          writer.WriteLine( RowString( r, delimiter ) );
      }
    }

    /// <summary>
    /// Returns the table as delimited text, with no separator after the last row.
    /// </summary>
    internal string ToString( string rowSeparator, string delimiter )
    {
      StringBuilder sb = new StringBuilder();
      for ( int r = 0; r < rows_.Count; r++ )
      {
        if ( r > 0 )
          sb.Append( rowSeparator );
        sb.Append( RowString( r, delimiter ) );
      }
      return sb.ToString();
    }

    private string Cell( int r, int c )
    {
      ArrayList row = (ArrayList)rows_[r];
      return c < row.Count ? (string)row[c] : "";
    }

    private string RowString( int r, string delimiter )
    {
      return String.Join( delimiter, (string[])( (ArrayList)rows_[r] ).ToArray( typeof( string ) ) );
    }
  }
}
