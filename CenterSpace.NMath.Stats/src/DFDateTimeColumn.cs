using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
   /// <summary>
   /// Represents a column of DateTime objects.
   /// </summary>
   /// 
   /// <remarks>
   /// <para>
   /// DFDateTimeColumn objects behave like <see cref="IList{DateTime}"/> objects with 
   /// additional features associated with statistics.
   /// </para>
   /// <para>
   /// A DFDateTimeColumn has a notion of a MissingValue, similar to the <i>missing
   /// value forms</i> of Fortran and S.  This is used in place of 
   /// <see langword="null"/> values to indicate that a value was not
   /// available for this observation.
   /// </para>
   /// <para>
   /// The ToString() method of this class uses the format property associated with
   /// the column.  The default format string can be set in the static class
   /// <see cref="StatsSettings"/>.  The format for individual columns can be
   /// set with the <see cref="DateFormat"/> property.
   /// </para>
   /// </remarks>
   /// 
   /// <seealso cref="DataFrame"/>
   /// <seealso cref="DFBoolColumn"/>
   /// <seealso cref="DFColumn"/>
   /// <seealso cref="DFDoubleColumn"/>
   /// <seealso cref="DFIntColumn"/>
   /// <seealso cref="DFStringColumn"/>
   /// <seealso cref="StatsSettings"/>


   [Serializable]
   public class DFDateTimeColumn : DFColumn, ISerializable
   {
      #region Constructors

      /// <summary>
      /// Protected constructor for use by Clone().
      /// </summary>
      protected DFDateTimeColumn()
         : base()
      {
      }

      /// <summary>
      /// Constructs a empty data frame column of 
      /// <see cref="DateTime"/>s with the given name.
      /// </summary>
      /// <param name="name">The column name.</param>
      public DFDateTimeColumn( String name )
         : base( name )
      {
         // New columns take their format and missing marker from the global StatsSettings at
         // construction time, so later changes to those settings do not reach existing columns.
         DateFormat = StatsSettings.DateTimeFormat;
         MissingValue = StatsSettings.DateTimeMissingValue;
      }

      /// <summary>
      /// Constructs a data frame column of<see cref="DateTime"/>s with 
      /// the given name and values.
      /// </summary>
      /// <param name="name">The column name.</param>
      /// <param name="data">The column values.</param>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="data"/> is <see langword="null"/>.
      /// </exception>
      public DFDateTimeColumn( String name, params DateTime[] data )
         : this( name )
      {
         // delegate error checking
         list_.AddRange( data );
      }

      /// <summary>
      /// Constructs a data frame column of from another data frame column
      /// with the given name.
      /// </summary>
      /// <param name="name">The column name.</param>
      /// <param name="data">The data to share.</param>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="data"/> is <see langword="null"/>.
      /// </exception>
      public DFDateTimeColumn( String name, IDFColumn data )
         : base( name )
      {
         // Only a column whose ColumnType is DateTime is cast to DFDateTimeColumn; any other
         // source keeps the global defaults, because its format and missing value would not apply
         // to dates.
         if ( data.ColumnType == ColumnType )
         {
            DateFormat = ( (DFDateTimeColumn)data ).DateFormat;
            MissingValue = ( (DFDateTimeColumn)data ).MissingValue;
         }
         else
         {
            DateFormat = StatsSettings.DateTimeFormat;
            MissingValue = StatsSettings.DateTimeMissingValue;
         }
         // Each element is copied one at a time so that missing entries in the source become this
         // column's own MissingValue instead of the source's marker.
         try
         {
            for ( int i = 0; i < data.Count; i++ )
            {
               // The check asks the source column, so the source's own missing rule decides what
               // counts as missing, not a DateTime comparison.
               if ( data.IsMissing( i ) )
               {
                  Add( MissingValue );
               }
               else
               {
                  // Add receives an object and converts it to DateTime; if the conversion fails
                  // with FormatException, it surfaces below as an InvalidArgumentException.
                  Add( data[ i ] );
               }
            }
         }
         catch ( FormatException exception )
         {
            throw new InvalidArgumentException( "Could not convert " +
               "data in column constructor.", exception );
         }
      }

      /// <summary>
      /// Serialization constructor.
      /// </summary>
      /// <param name="info">Serialization info.</param>
      /// <param name="context">Serialization context.</param>
      /// <seealso cref="GetObjectData(SerializationInfo,StreamingContext)"/>
      protected DFDateTimeColumn( SerializationInfo info,
                                  StreamingContext context )
         : base( info, context )
      {
         // The values must be restored in the same shape GetObjectData writes them: a DateTime[]
         // under valuesName_ and the missing marker under missingValueName_.
         list_.AddRange( (DateTime[])info.GetValue( valuesName_, typeof( DateTime[] ) ) );
         missingValue_ = info.GetDateTime( missingValueName_ );
      }

      #endregion Constructors

      #region Properties

      /// <override/>
      public override Type ColumnType
      {
         get { return typeof( DateTime ); }
      }

      /// <override/>
      [Obsolete("Use is-operator to test if a data frame column is " +
                 "an instance of DFDateTimeColumn.")]
      public override bool IsDateTime
      {
         get { return true; }
      }

      /// <summary>
      /// Gets or sets the value used in place of <see langword="null"/>.
      /// </summary>
      /// <remarks>
      /// The MissingValue indicates missing data and is not automatically
      /// covered in calculations without restriction.
      /// </remarks>
      public DateTime MissingValue
      {
         get
         {
            // The backing field is an object, so this cast throws if a non-DateTime value was
            // stored through the untyped IDFColumn.MissingValue.
            return (DateTime)missingValue_;
         }
         set
         {
            missingValue_ = value;
         }
      }

      /// <summary>
      /// Gets or sets the value at the specified index.
      /// </summary>
      /// <param name="index">The zero-based index of the value to get or set.</param>
      /// <value>The value of the element at the specified index.</value>
      public new DateTime this[ int index ]
      {
         get
         {
            return (DateTime)base[ index ];
         }
         set
         {
            base[ index ] = value;
         }
      }

      /// <summary>
      /// A standard format string to use for <see cref="DateTime"/> formatting.
      /// The format string is
      /// <see href="http://msdn.microsoft.com/library/en-us/cpref/html/frlrfSystemDateTimeClassToStringTopic.asp">
      /// understood by the <see cref="DateTime"/> class.</see>
      /// </summary>
      public string DateFormat
      {
         get
         {
            // When no format has been set, this returns null, and DateTime.ToString(null) then
            // uses the general default format.
            return properties_.GetStringValue( "DateFormat", null );
         }
         set
         {
            properties_[ "DateFormat" ] = value;
         }
      }

      #endregion Properties

      #region Methods

      #region Apply methods

      /// <summary>
      /// Applies a <see cref="DateTimeUnaryFunction"/>
      /// to each element and returns the results in a new column
      /// with the given name.
      /// </summary>
      /// <param name="name">The name to give the new column.</param>
      /// <param name="function">The function to invoke.</param>
      /// <returns>The results in a new column.</returns>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="function"/> is <see langword="null"/>.
      /// </exception>
      public DFDateTimeColumn Apply( String name,
                                     NMathFunctions.DateTimeUnaryFunction function )
      {
         // The result is first filled with default DateTime values so that it has Count slots, and
         // each slot is then overwritten by index.
         DateTime[] dates = new DateTime[Count];
         DFDateTimeColumn result = new DFDateTimeColumn( name, dates );
         for ( int i = 0; i < Count; i++ )
         {
            // Missing entries are passed to the function like any other value, so the result holds
            // whatever the function returns for the missing marker.
            result[ i ] = function( this[ i ] );
         }
         return result;
      }

      /// <summary>
      /// Invokes a <see cref="DateTimeBinaryFunction"/>
      /// on each element with a date 
      /// and puts the results in a new column with the given name.
      /// </summary>
      /// <param name="name">The name to give the new column.</param>
      /// <param name="function">The function to invoke.</param>
      /// <param name="date">The date to use.</param>
      /// <returns>The results in a new column.</returns>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="function"/> is <see langword="null"/>.
      /// </exception>
      public DFDateTimeColumn Apply( String name,
                                     NMathFunctions.DateTimeBinaryFunction function, 
                                     DateTime date )
      {
         DateTime[] dates = new DateTime[Count];
         DFDateTimeColumn result = new DFDateTimeColumn( name, dates );
         for ( int i = 0; i < Count; i++ )
         {
            result[ i ] = function( this[ i ], date );
         }
         return result;
      }

      /// <summary>
      /// Invokes a <see cref="DateTimeBinaryFunction"/>
      /// on each element and corresponding element in the given 
      /// column, and puts the results in a new column with the given name.
      /// </summary>
      /// <param name="name">The name to give the new column.</param>
      /// <param name="function">The function to invoke.</param>
      /// <param name="column">The other column.</param>
      /// <returns>The results in a new column.</returns>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="function"/> is <see langword="null"/>.
      /// </exception>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="column"/> is <see langword="null"/>.
      /// </exception>
      /// <exception cref="CenterSpace.NMath.Core.MismatchedSizeException">
      /// Thrown if <paramref name="column"/> is not the same size as this
      /// column.
      /// </exception>
      public DFDateTimeColumn Apply( String name, 
                                     NMathFunctions.DateTimeBinaryFunction function, 
                                     DFDateTimeColumn column )
      {
         // The sizes are checked before anything is allocated, so a mismatch leaves no partial
         // result behind.
         if ( Count != column.Count )
         {
            throw new MismatchedSizeException( "Apply binary function", Count, 
                                               column.Count );
         }
         DateTime[] dates = new DateTime[Count];
         DFDateTimeColumn result = new DFDateTimeColumn( name, dates );
         for ( int i = 0; i < Count; i++ )
         {
            result[i] = function( this[i], column[i] );
         }
         return result;
      }

      #endregion Apply methods

      #region Clean method

      /// <summary>
      /// Removes <see cref="MissingValue"/>s.
      /// </summary>
      /// <returns>The cleaned column.</returns>
      public new DFDateTimeColumn Clean()
      {
         return (DFDateTimeColumn)base.Clean();
      }

      #endregion Clean method

      #region Clone method

      /// <overrides/>
      public override Object Clone()
      {
         // This uses the parameterless constructor, which skips the StatsSettings defaults;
         // SetClone is expected to copy the name, properties and values from this column.
         DFDateTimeColumn result = new DFDateTimeColumn();
         DFColumn.SetClone( this, result );
         return result;
      }

      #endregion Clone method

      #region Convert method

      /// <override/>
      public override object Convert( object obj )
      {
         return System.Convert.ToDateTime( obj );
      }

      #endregion Convert method

      #region GetObjectData method

      /// <summary>
      /// Sets the <see cref="SerializationInfo"/> object to
      /// the state necessary to restore the current instance with
      /// the <see cref="DFDateTimeColumn(SerializationInfo,StreamingContext)"/>
      /// constructor.
      /// </summary>
      /// <param name="info">A <see cref="SerializationInfo"/> object
      /// to populate with data.</param>
      /// <param name="context">The <see cref="StreamingContext"/> for the
      /// stream.</param>
      public void GetObjectData( SerializationInfo info, 
                                 StreamingContext context )
      {
         base.GetObjectData( info, context );
         info.AddValue( valuesName_, ToArray() );
         // The missing value is written after the base data, matching the order in which the
         // serialization constructor reads it back.
         info.AddValue( missingValueName_, missingValue_ );
      }

      #endregion GetObjectData method

      #region IsMissing method

      /// <override/>
      public override bool IsMissing( int i )
      {
         // A value counts as missing only when it equals MissingValue exactly, tick for tick; two
         // dates that show the same text under DateFormat but differ in time are not both missing.
         return this[ i ] == MissingValue;
      }

      #endregion IsMissing method

      #region SubColumn method

      /// <override/>
      public override IDFColumn SubColumn( Subset subset )
      {
         DFDateTimeColumn result = new DFDateTimeColumn();
         DFColumn.SetClone( this, result, subset );
         return result;
      }

      #endregion SubColumn method

      #region ToString method

      /// <override/>
      public override String ToString( int index )
      {
         // Missing entries are shown with the shared string marker from StatsSettings, not with
         // the DateTime value formatted by DateFormat.
         if ( IsMissing( index ) )
         {
            return StatsSettings.StringMissingValue;
         }
         else
         {
            return this[index].ToString( DateFormat );
         }
      }

      /// <override/>
      public override String[] ToStringArray()
      {
         String[] array = new String[Count];
         for ( int i = 0; i < Count; i++ )
         {
            if ( IsMissing( i ) )
            {
               array[ i ] = StatsSettings.StringMissingValue;
            }
            else
            {
               array[ i ] = this[ i ].ToString( DateFormat );
            }
         }
         return array;
      }

      #endregion ToString method

      #region Transform methods

      /// <summary>
      /// Applies the <see cref="DateTimeFunction"/> to every element of 
      /// the column.
      /// </summary>
      /// <param name="function">The function to apply.</param>
      /// <returns>The transformed column.</returns>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="function"/> is <see langword="null"/>.
      /// </exception>
      public DFDateTimeColumn Transform( NMathFunctions.DateTimeFunction function )
      {
         // The function takes no argument, so every element, including missing ones, is replaced
         // and the old contents are ignored.
         for ( int i = 0; i < Count; i++ )
         {
            this[ i ] = function();
         }
         return this;
      }

      /// <summary>
      /// Applies the <see cref="DateTimeUnaryFunction"/> to every element of 
      /// the column.
      /// </summary>
      /// <param name="function">The function to apply.</param>
      /// <returns>The transformed column.</returns>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="function"/> is <see langword="null"/>.
      /// </exception>
      public DFDateTimeColumn Transform( NMathFunctions.DateTimeUnaryFunction function )
      {
         // Unlike Apply, every Transform overload changes this column in place and returns the
         // same instance, not a copy.
         DateTime datum;
         for ( int i = 0; i < Count; i++ )
         {
            datum = this[i];
            this[ i ] = function( datum );
         }
         return this;
      }

      /// <summary>
      /// Invokes a <see cref="DateTimeBinaryFunction"/> on every element 
      /// with the given <see cref="DateTime"/>.
      /// </summary>
      /// <param name="function">The function to apply.</param>
      /// <param name="date">The date to use.</param>
      /// <returns>The transformed column.</returns>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="function"/> is <see langword="null"/>.
      /// </exception>
      public DFDateTimeColumn Transform( NMathFunctions.DateTimeBinaryFunction function,
                                         DateTime date )
      {
         DateTime datum;
         for ( int i = 0; i < Count; i++ )
         {
            datum = this[i];
            this[i] = function( datum, date );
         }
         return this;
      }

      /// <summary>
      /// Invokes a <see cref="DateTimeBinaryFunction"/> on every element 
      /// with a <see cref="DateTime"/>
      /// from the given column. 
      /// </summary>
      /// <param name="function">The function to apply.</param>
      /// <param name="column">The other column.</param>
      /// <returns>The transformed column.</returns>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="function"/> is <see langword="null"/>.
      /// </exception>
      /// <exception cref="System.ArgumentNullException">
      /// Thrown if <paramref name="column"/> is <see langword="null"/>.
      /// </exception>
      /// <exception cref="CenterSpace.NMath.Core.MismatchedSizeException">
      /// Thrown if <paramref name="column"/> is not the same size as this
      /// column.
      /// </exception>
      public DFDateTimeColumn Transform( NMathFunctions.DateTimeBinaryFunction function, 
                                         DFDateTimeColumn column )
      {
         // The size check is done before the loop, so a mismatch leaves this column unchanged.
         if ( Count != column.Count )
         {
            throw new MismatchedSizeException( "Apply binary function", 
                                               Count, column.Count ); 
         }
         
         DateTime datum;
         for ( int i = 0; i < Count; i++ )
         {
            datum = this[i];
            this[i] = function( datum, column[i] );
         }
         return this;
      }

      #endregion Transform methods

      #endregion Methods
   }

}
