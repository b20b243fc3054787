using System;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats
{
    /// <summary>
    /// This class is used to specify option getter,
    /// e.g. format string when calling ToString().
    /// </summary>
    public class StatsSettings
    {
        #region Settable properties
        /// <summary>
        /// The representation of a missing value for Double, default is NaN.
        /// </summary>
        public static double NumericMissingValue
        {
            get { return numericMissingValue_; }
            // These settings are process-wide static state, so a change here affects every caller
            // afterward.
            set { numericMissingValue_ = value; }
        }

        /// <summary>
        /// The representation of a missing value for Integer, default is the minimum integer.
        /// </summary>
        public static int IntegerMissingValue
        {
            get { return integerMissingValue_; }
            set { integerMissingValue_ = value; }
        }

        /// <summary>
        /// The representation of a missing value for String, default is '.'
        /// </summary>
        public static string StringMissingValue
        {
            get { return stringMissingValue_; }
            set { stringMissingValue_ = value; }
        }

        /// <summary>
        /// The representation of a missing value for DateTime, default is DateTime.MinValue.
        /// </summary>
        public static DateTime DateTimeMissingValue
        {
            get { return dateTimeMissingValue_; }
            set { dateTimeMissingValue_ = value; }
        }

        /// <summary>
        /// The representation of a missing value for other types, e.g, IParsable, default is null.
        /// </summary>
        public static object GenericMissingValue
        {
            get { return genericMissingValue_; }
            set { genericMissingValue_ = value; }
        }

        /// <summary>
        /// The precision for Numeric type, default is 4.
        /// </summary>
        public static Int32 FloatPrecision
        {
            get { return floatPrecision_; }
            set { floatPrecision_ = value; }
        }

        /// <summary>
        /// The format for Numeric type, default is F4.
        /// </summary>
        public static String NumericFormat
        {
            get { return numericFormat_; }
            set { numericFormat_ = value; }
        }

        /// <summary>
        /// The format for Integer dataset column, default is G.
        /// </summary>
        public static String IntegerFormat
        {
            get { return integerFormat_; }
            set { integerFormat_ = value; }
        }

        /// <summary>
        /// The format for DateTime dataset column, default is d.
        /// </summary>
        public static String DateTimeFormat
        {
            get { return dateTimeFormat_; }
            set { dateTimeFormat_ = value; }
        }

        /// <summary>
        /// The bias type, default is Biased.
        /// </summary>
        public static BiasType Bias
        {
            get { return biasType_; }
            set { biasType_ = value; }
        }

        /// <summary>
        /// The sorting type, default is Ascending.
        /// </summary>
        public static SortingType Sorting
        {
            get { return sortingType_; }
            set { sortingType_ = value; }
        }
        #endregion

        #region Readonly properties
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly Double DEFAULT_NUMERIC_MISSING_VALUE = Double.NaN;
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly Int32 DEFAULT_INTEGER_MISSING_VALUE = Int32.MinValue;
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly String DEFAULT_STRING_MISSING_VALUE = ".";
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly DateTime DEFAULT_DATETIME_MISSING_VALUE = DateTime.MinValue;
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly Object DEFAULT_GENERIC_MISSING_VALUE = null;
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly Int32 DEFAULT_FLOAT_PRECISION = 4;
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly String DEFAULT_NUMERIC_FORMAT = "F" + DEFAULT_FLOAT_PRECISION;
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly String DEFAULT_DATETIME_FORMAT = "d";
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly String DEFAULT_INTEGER_FORMAT = "G";
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static readonly BiasType DEFAULT_BIAS_TYPE = BiasType.Biased;
        /// <summary>
        /// These are default values for all gettable/settable
        /// </summary>
        public static SortingType DEFAULT_SORTING_TYPE = SortingType.Ascending;
        #endregion

        #region Internal data members

        /// <summary>
        /// Each initializer reads a DEFAULT_ field declared above it; static fields initialize in
        /// textual order, so moving these above the defaults would leave them empty or zero.
        /// </summary>
        private static double numericMissingValue_ = DEFAULT_NUMERIC_MISSING_VALUE;

        private static int integerMissingValue_ = DEFAULT_INTEGER_MISSING_VALUE;

        private static string stringMissingValue_ = DEFAULT_STRING_MISSING_VALUE;

        private static DateTime dateTimeMissingValue_ = DEFAULT_DATETIME_MISSING_VALUE;

        private static object genericMissingValue_ = DEFAULT_GENERIC_MISSING_VALUE;

        private static int floatPrecision_ = DEFAULT_FLOAT_PRECISION;

        private static string numericFormat_ = DEFAULT_NUMERIC_FORMAT;

        private static string dateTimeFormat_ = DEFAULT_DATETIME_FORMAT;

        private static string integerFormat_ = DEFAULT_INTEGER_FORMAT;

        /// <summary>
        /// Compared after uppercasing the input, so the entries must stay uppercase: "na" and "n/a"
        /// match, but a lowercase entry never would.
        /// </summary>
        private static string[] PARSE_AS_MISSING = new string[4] { "?", "NA", "N/A", "." };

        private static BiasType biasType_ = DEFAULT_BIAS_TYPE;

        private static SortingType sortingType_ = DEFAULT_SORTING_TYPE;
        #endregion

        #region Internal utilities

        /// <summary>
        /// Restore all properties to their default values.
        /// </summary>
        public static void RestoreDefaults()
        {
            numericMissingValue_ = DEFAULT_NUMERIC_MISSING_VALUE;
            integerMissingValue_ = DEFAULT_INTEGER_MISSING_VALUE;
            stringMissingValue_ = DEFAULT_STRING_MISSING_VALUE;
            dateTimeMissingValue_ = DEFAULT_DATETIME_MISSING_VALUE;
            genericMissingValue_ = DEFAULT_GENERIC_MISSING_VALUE;
            floatPrecision_ = DEFAULT_FLOAT_PRECISION;
            numericFormat_ = DEFAULT_NUMERIC_FORMAT;
            dateTimeFormat_ = DEFAULT_DATETIME_FORMAT;
            integerFormat_ = DEFAULT_INTEGER_FORMAT;
            biasType_ = DEFAULT_BIAS_TYPE;
            sortingType_ = DEFAULT_SORTING_TYPE;
        }

        /// <summary>
        /// If object 'obj' should be parsed as missing value
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal static bool ParseAsMissing(object obj)
        {
            // Null is rejected rather than treated as missing.
            if (obj == null)
                throw new InvalidArgumentException("Cannot parse null");

            // Uses ToString, so any object whose text is "?", "NA", "N/A" or "." counts as
            // missing; this list is independent of StringMissingValue.
            string s = obj.ToString().ToUpper();
            for (int i = 0; i < PARSE_AS_MISSING.Length; i++)
            {
                if (PARSE_AS_MISSING[i] == s)
                    return true;
            }
            return false;
        }
        #endregion
    }
}
