using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Interface representing a column of objects.
   /// </summary>
   /// <seealso cref="DFBoolColumn"/>
   /// <seealso cref="DFDateTimeColumn"/>
   /// <seealso cref="DFColumn"/>
   /// <seealso cref="DFDoubleColumn"/>
   /// <seealso cref="DFIntColumn"/>
   /// <seealso cref="DFStringColumn"/>
   public interface IDFColumn : ICloneable, ICollection, ISerializable
   {
      /// <summary>
      /// Gets the column type.
      /// <para>
      /// This determines the type of data contained in the column,
      /// for example a <see cref="System.Double"/> is used in the
      /// <see cref="DFDoubleColumn"/> class.
      /// </para>
      /// <para>
      /// This can be used to determine the type of data contained in
      /// a column in the absence of dynamic type information. For
      /// dynamic type information, Microsoft .NET has mechanisms
      /// for testing the type of an object.
      /// In particular data frame types support the .NET "is" 
      /// operation.</para></summary>
      Type ColumnType { get; }

      /// <summary>
      /// Gets whether the column stores <see cref="System.Boolean"/>s.
      /// </summary>
      [Obsolete( "Use is-operator to test if a data frame column is " +
                 "an instance of DFBoolColumn." )]
      bool IsBool { get; }

      /// <summary>
      /// Gets whether the column stores <see cref="System.DateTime"/>s.
      /// </summary>
      [Obsolete( "Use is-operator to test if a data frame column is " +
                 "an instance of DFDateTimeColumn." )]
      bool IsDateTime { get; }

      /// <summary>
      /// Gets whether the column has objects for which a conversion to an 
      /// arithmetic type is supported</summary>
      bool IsNumeric { get; }

      /// <summary>
      /// Get or set the label for the column. 
      /// </summary>
      string Label { get; set; }

      /// <summary>
      /// Gets or sets the value that indicates missing data. 
      /// </summary>
      object MissingValue { get; set; }

      /// <summary>
      /// Gets the column name. 
      /// </summary>
      string Name { get; }

      /// <summary>
      /// Gets or sets the object at the given position.
      /// </summary>
      /// <param name="position">A zero-based position.</param>
      /// <returns>The object at the given position.</returns>
      object this[ int position ] { get; set; }

      /// <summary>
      /// Adds the object to this column. 
      /// </summary>
      /// <param name="obj">The object to add.</param>
      /// <exception cref="System.InvalidCastException">
      /// Thrown if the object is not of the correct type.
      /// </exception>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="obj"/> is <see langword="null"/>.
      /// </exception>
      void Add( object obj );

      /// <summary>
      /// Removes all missing values from the column (according to
      /// <see cref="IsMissing(int)"/>).
      /// </summary>
      IDFColumn Clean();

      /// <summary>
      /// Converts the object to the column type.
      /// </summary>
      object Convert( object obj );

      /// <summary>
      /// Returns a <see cref="Factor"/> based on the 
      /// unique elements of the column.
      /// </summary>
      /// <returns>The created <see cref="Factor"/>.</returns>
      Factor GetFactor();

      /// <summary>
      /// Returns a <see cref="Factor"/> with the given levels based on the 
      /// elements of the column.
      /// </summary>
      /// <returns>The created <see cref="Factor"/>.</returns>
      /// <exception cref="CenterSpace.NMath.Core.InvalidArgumentException">
      /// Thrown if one of the elements in the column is not one of the given
      /// levels.
      /// </exception>
      Factor GetFactor( object[] levels );

      /// <summary>
      /// Inserts the given object at the given position.
      /// </summary>
      /// <param name="position">The position.</param>
      /// <param name="obj">The object to insert.</param>
      /// <exception cref="System.InvalidCastException">
      /// Thrown if the object is not of the correct type.
      /// </exception>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="obj"/> is <see langword="null"/>.
      /// </exception>
      void Insert( int position, object obj );

      /// <summary>
      /// Returns <see langword="true"/> if missing value at index.
      /// </summary>
      bool IsMissing( Int32 i );

      /// <summary>
      /// Removes the element at the given position.
      /// </summary>
      object RemoveAt( int position );

      /// <summary>
      /// Returns a subcolumn based on the given <see cref="Slice"/>.
      /// </summary>
      IDFColumn SubColumn( Slice slice );

      /// <summary>
      /// Returns the subcolumn defined by the given <see cref="Subset"/>.
      /// </summary>
      /// <param name="subset">The subset.</param>
      IDFColumn SubColumn( Subset subset );

      /// <summary>
      /// Swaps the elements at the given positions.
      /// </summary>
      /// <param name="position1">The first position.</param>
      /// <param name="position2">The second position.</param>
      /// <exception cref="System.ArgumentOutOfRangeException">
      /// Thrown if <paramref name="position1"/> or 
      /// <paramref name="position2"/> is out of range.
      /// </exception>
      void Swap( int position1, int position2 );

      /// <summary>
      /// Converts the column to a 1D array.
      /// </summary>
      Array ToArray();

      /// <summary>
      /// Converts the column to an array of strings by calling ToString() on 
      /// each element.
      /// </summary>
      string[] ToStringArray();

      /// <summary>
      /// Converts the column to an array of doubles. 
      /// If the element type does not subclass <see cref="IConvertible"/> 
      /// then an <see cref="InvalidCastException"/> will be thrown. 
      /// </summary>
      double[] ToDoubleArray();

      /// <summary>
      /// Converts the column to a vector of doubles. 
      /// If the element type does not subclass <see cref="IConvertible"/> 
      /// then an <see cref="InvalidCastException"/> will be thrown.
      /// </summary>
      DoubleVector ToDoubleVector();

      /// <summary>
      /// Converts the column to an array of 32-bit integers. 
      /// If the element type does not subclass <see cref="IConvertible"/> 
      /// then an <see cref="InvalidCastException"/> will be thrown.
      /// </summary>
      int[] ToIntArray();

      /// <summary>
      /// Returns the object at the given position as a string.
      /// </summary>
      /// <param name="index">The index of the element.</param>
      /// <returns>The element as a string.</returns>
      string ToString( int index );
   }

   /// <summary>
   /// The order of the members sets their underlying integer values, starting at Top = 0, so
   /// reordering them would change any stored or compared numeric values.
   /// </summary>
   internal enum DirectionType
   {
      Top,
      Bottom,
      Left,
      Right,
      MiddleRow,
      MiddleColumn,
      Front,
      Back
   }
}
