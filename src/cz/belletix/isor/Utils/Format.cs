/*
 * Converts dates, numbers and integers between strings and values using one fixed set of formats:
 * day.month.year dates, H:mm times, and numbers grouped by three with spaces, a comma decimal
 * separator and two decimals. The private GetFormat supplies these formats, and each method turns
 * them into a format string or a NumberFormatInfo. The object overloads turn null and DBNull into
 * empty strings, and ObjectToDateTime maps strings, DateTime and Oracle date types to DateTime.
 * CheckAndNormalize validates a value tagged with a type code and rewrites it into its stored
 * form. The rest forward to FormatHelper.
 */
using System;
using System.Reflection;
using System.Globalization;

using Oracle.DataAccess.Types;

using log4net;

namespace cz.belletix.isor.Utils
{
	/// <summary>
	/// Provides format conversion logic provided a single and
	/// globally defined format.
	/// </summary>
	public class Format
	{
            /// <summary>
            /// Logger used only by ObjectToDateTimeSafe to record conversion failures.
            /// </summary>
            private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    // Constants defining varous formatable types
    // Note, that ther may be used in a strigin context (e.g. as parameters to methods) in the easies way
    // BEWARE: these constants may be used also in Oracle stored procedures (see fixed length fields in TBaseLog)
    public const char CharType = 'C';
    public const char DateType = 'D';
    public const char FloatType = 'N';
    public const char IntegerType = 'I';
    public const char UnsignedType = 'U';

    // known date and number formats
    public enum FormatType
		{ Date=0, Time=1, Number=2 };

    // Name of the globally cached format lists. Used by format controllers.
    public const string cacheItemFormats = "Formats";

    /// <summary>
    /// CheckAndNormalize writes dates in this form; it is the date and time formats joined by a
    /// space, so normalized values parse again through StringToDate.
    /// </summary>
    public const string normalizedDateFormat = "d.M.yyyy H:mm";

		//
		// Implementation
		//
    private static void GetFormat(FormatType format, out string regularExpression, out string formatExpression) {
      // No format has a regular expression; callers get an empty string and ignore it.
      regularExpression = "";
      switch (format) {
        case FormatType.Date:
          formatExpression = "d.M.yyyy";
          break;
        case FormatType.Time:
          formatExpression = "H:mm";
          break;
        case FormatType.Number:
          // Read by position: group separator ' ', group size 3, decimal separator ',', 2 decimal
          // digits, so 1234567.891 prints as "1 234 567,89".
          formatExpression = " 3,2";
          break;
        default:
          formatExpression = "";
          break;
      }
		}

    public static DateTime StringToDate(String date) {
      string regularExpression, formatExpression;
      GetFormat(FormatType.Date, out regularExpression, out formatExpression);
      string timeRegularExpression, timeFormatExpression;
      GetFormat(FormatType.Time, out timeRegularExpression, out timeFormatExpression);
      // Both date with time and date only are accepted; a date-only string gets 0:00, the null
      // provider selects the current culture, and the flags allow extra spaces around and inside
      // the text.
      string[] formats = new string[] { formatExpression + ' '  + timeFormatExpression, formatExpression };
      return DateTime.ParseExact(date, formats, null,
 System.Globalization.DateTimeStyles.AllowInnerWhite |
System.Globalization.DateTimeStyles.AllowLeadingWhite |
System.Globalization.DateTimeStyles.AllowTrailingWhite | System.Globalization.DateTimeStyles.NoCurrentDateDefault);
    }

    /// <returns>Converts string to DateTime. If the string is empty, then returns DBNull.Value</returns>
    public static object StringToDateOrDbNull(String date) {
      // An empty string gives DBNull for a database parameter; a null string throws on Length.
      if (date.Length > 0)
        return StringToDate(date);
      else
        return DBNull.Value;
    }

    /// <param name="num">String representation of number</param>
    /// <param name="def">returned on error</param>
    /// <returns>Returns integer value of string or def</returns>
    public static int StringToIntOrDefault(string num, int def) {
      try {
        // Convert.ToInt32 returns 0 for a null string, so null yields 0, not def; text such as
        // "abc", or a value beyond Int32, yields def.
        return Convert.ToInt32(num);
      } catch (Exception) {
        return def;
      }
    }

    public static Double ConvertToDoubleOrZero(object o) {
      return FormatHelper.ConvertToDoubleOrZero(o);
    }

    public static Boolean IsValidDate(String date) {
      try {
        // Only null input and text that StringToDate cannot parse count as invalid.
        StringToDate(date);
      }
      catch (ArgumentNullException) {
        return false;
      }
      catch (FormatException) {
        return false;
      }
      return true;
    }


    /// <summary>
    /// Needs exactly dd.MM.yyyy with dots at positions 2 and 5, and the parts must form a real
    /// date; for example, day 31 in month 02 makes the DateTime constructor throw, so the result is
    /// false.
    /// </summary>
    public static bool IsValidDateInFormat(string date)
    {
        return FormatHelper.IsValidDateInFormat(date);
    }

    public static String DateToStringFix(DateTime date, string stFormatString) {
      return FormatHelper.DateToStringFix(date, stFormatString);
    }

    public static String DateToString(DateTime date) {
      string regularExpression, formatExpression;
      GetFormat(FormatType.Date, out regularExpression, out formatExpression);
      string timeRegularExpression, timeFormatExpression;
      GetFormat(FormatType.Time, out timeRegularExpression, out timeFormatExpression);
      // Day, month and hour are not zero-padded, matching what StringToDate reads.
      return date.ToString(formatExpression + ' ' + timeFormatExpression);
    }

    public static Decimal DateToDecimalTime(DateTime date) {
      // Hours as a decimal with minutes and seconds as fractions, e.g. 14:30:00 gives 14.5;
      // milliseconds are dropped.
      return FormatHelper.DateToDecimalTime(date);
    }

    public static String DateToStringShort(DateTime date) {
      string regularExpression, formatExpression;
      GetFormat(FormatType.Date, out regularExpression, out formatExpression);
      return date.ToString(formatExpression);
    }

    public static String DateToString(object date) {
      // Null and DBNull both give an empty string; any other value goes through ObjectToDateTime
      // and may throw.
      if ((!Convert.IsDBNull(date)) && (date != null))
        return DateToString(ObjectToDateTime(date));
      else
        return String.Empty;
    }

    public static string DateToStringFixSafe(object date) {
      // The default fixed format pads day, month and hour to two digits and adds seconds.
      return DateToStringFixSafe(date, "dd.MM.yyyy HH:mm:ss");
    }

    public static string DateToStringFixSafe(object date, string stFormatString)
    {
        if (date != null && !Convert.IsDBNull(date))
        {
            DateTime dt = ObjectToDateTime(date);

            return DateToStringFix(dt, stFormatString);
        }
        else {
            return string.Empty;
        }
    }

    public static String DateToStringSafe(object date) {
      if ((date != null) && (!Convert.IsDBNull(date)))
        return DateToString(ObjectToDateTime(date));
      else
        return String.Empty;
    }
    public static String DateToStringShort(object date) {
      // DBNull and empty text are screened but null is not, so a null argument throws on ToString;
      // DateToStringShortSafe also handles null.
      if (!Convert.IsDBNull(date) && !String.IsNullOrEmpty(date.ToString()))
        return DateToStringShort( ObjectToDateTime(date));
      else
        return String.Empty;
    }
    public static String DateToStringShortSafe(object date) {
      if (date!=null && !Convert.IsDBNull(date) && !String.IsNullOrEmpty(date.ToString())) {
        DateTime? dt = ObjectToDateTimeSafe(date);
        // A failed conversion and DateTime.MinValue both print as empty, so a MinValue placeholder
        // never shows as a date.
        if (!dt.HasValue || dt.Value == DateTime.MinValue)
          return String.Empty;
        else
          return DateToStringShort(dt.Value);
      }
      else
        return String.Empty;
    }
    public static DateTime? ObjectToDateTimeSafe(object oDate)
    {
      try {
        return ObjectToDateTime(oDate);
      }
      catch (Exception e) {
        // Any conversion error is logged with its input and becomes null instead of propagating.
        log.Error(string.Format("{0} in ObjectToDateTimeSafe({1})",e.Message,oDate), e);
        return null;
      }
    }
		public static DateTime ObjectToDateTime(object oDate) {
			DateTime result=DateTime.MinValue;
			
			
			// Cases match by full type name; a null argument throws here before any case is tried.
			switch (oDate.GetType().FullName) {
				case "System.String" :
					string strDate=(string)oDate;

					// DateTime.Parse uses the current culture, not StringToDate's fixed formats;
					// OracleString values below are parsed the same way.
					result = DateTime.Parse(strDate);

					break;
				case "System.DateTime" : 
					result=(DateTime)oDate;
					break;
				case "Oracle.DataAccess.Types.OracleDate" :
					OracleDate oraDate=(OracleDate)oDate;
					result=oraDate.Value;
					break;
        case "Oracle.DataAccess.Types.OracleTimeStamp":
          OracleTimeStamp oraDatetime = (OracleTimeStamp)oDate;
          result = oraDatetime.Value;
          break;
        case "Oracle.DataAccess.Types.OracleTimeStampLTZ":
          OracleTimeStampLTZ oraDatetimeLtz = (OracleTimeStampLTZ)oDate;
          result = oraDatetimeLtz.Value;
          break;
        case "Oracle.DataAccess.Types.OracleTimeStampTZ":
          OracleTimeStampTZ oraDatetimeTz = (OracleTimeStampTZ)oDate;
          result = oraDatetimeTz.Value;
          break;
        case "Oracle.DataAccess.Types.OracleString":
          OracleString oraString = (OracleString)oDate;
          result = DateTime.Parse(oraString.Value);          
          break;
        default:
          try {
            // A failure here is rethrown as NotSupportedException naming the type, without the
            // original exception attached.
            result = Convert.ToDateTime(oDate);
          }
          catch {
            throw new NotSupportedException(String.Format("Conversion of the '{0}'-type to 'System.DateTime' is not supported here!", oDate.GetType().FullName));
          }
          break;
			}

			return result;
		}

    public static double StringToNumber(string number) {
      string regularExpression, formatExpression;
      GetFormat(FormatType.Number, out regularExpression, out formatExpression);
      NumberFormatInfo numberInfo = new NumberFormatInfo();
      numberInfo.NumberGroupSeparator = formatExpression.Substring(0, 1);
      numberInfo.NumberGroupSizes = new Int32[] { Convert.ToInt32(formatExpression.Substring(1, 1)) };
      numberInfo.NumberDecimalSeparator = formatExpression.Substring(2, 1);
      numberInfo.NumberDecimalDigits = Convert.ToInt32(formatExpression.Substring(3, 1));

      // The first pass reads the fixed format, e.g. " -1 234,5 " gives -1234.5.
      double res;
      // Work around .NET framework supposed BUG:
      if (!double.TryParse(number, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingWhite | NumberStyles.AllowThousands, numberInfo, out res))
      {
          // When the fixed format rejects the text, the current culture decides, and exponents
          // such as "1e3" are accepted; the ArgumentNullException, FormatException or
          // OverflowException thrown here is what the validators below catch.
          res = double.Parse(number);
      }

      return res;
    }

    public static object StringToNumberOrDbNull(string number) {
      // An empty string gives DBNull; a null string throws on Length.
      if (number.Length > 0)
        return StringToNumber(number);
      else
        return DBNull.Value;
    }


    /// <summary>
    /// Determines if given string represents number with given number of decimal points.
    /// </summary>
    public static bool IsValidNumberMaxDecimalPoints(string number, int count) {
      try {
        double val = StringToNumber(number);
        // A value with more decimals than count changes on rounding, e.g. "1,25" with count 1
        // returns false and with count 2 returns true; a count outside 0 to 15 makes Math.Round
        // throw, and that exception is not caught.
        if (!(Math.Round(val, count) == val))
          return false;
      } catch (ArgumentNullException) {
        return false;
      } catch (FormatException) {
        return false;
      } catch (OverflowException) {
        return false;
      }
      return true;
    }



    public static bool IsValidNumber(string number) {
      try {
        StringToNumber(number);
      } catch (ArgumentNullException) {
        return false;
      } catch (FormatException) {
        return false;
      } catch (OverflowException) {
        return false;
      }
      return true;
    }


    public static Boolean IsValidPhoneNumber(String aNumber) {
        return FormatHelper.IsValidPhoneNumber(aNumber);
    }

    public static string NumberToString(double number) {
      string regularExpression, formatExpression;
      GetFormat(FormatType.Number, out regularExpression, out formatExpression);
      NumberFormatInfo numberInfo = new NumberFormatInfo();
      numberInfo.NumberGroupSeparator = formatExpression.Substring(0, 1);
      numberInfo.NumberGroupSizes = new Int32[] { Convert.ToInt32(formatExpression.Substring(1, 1)) };
      numberInfo.NumberDecimalSeparator = formatExpression.Substring(2, 1);
      numberInfo.NumberDecimalDigits = Convert.ToInt32(formatExpression.Substring(3, 1));
      // The "N" format applies the grouping and rounds to two decimals.
      return number.ToString("N", numberInfo);
    }

    public static string NumberToString(double number, int decimalDigits) {
      string regularExpression, formatExpression;
      GetFormat(FormatType.Number, out regularExpression, out formatExpression);
      NumberFormatInfo numberInfo = new NumberFormatInfo();
      numberInfo.NumberGroupSeparator = formatExpression.Substring(0, 1);
      numberInfo.NumberGroupSizes = new Int32[] { Convert.ToInt32(formatExpression.Substring(1, 1)) };
      numberInfo.NumberDecimalSeparator = formatExpression.Substring(2, 1);
      // The separators stay and only the decimal count changes, e.g. 1234.5 with 3 digits gives "1
      // 234,500".
      numberInfo.NumberDecimalDigits = decimalDigits;
      return number.ToString("N", numberInfo);
    }


    public static string NumberToString(object number, int decimalDigits) {
      if ((number != null) && (!Convert.IsDBNull(number)) && (!String.IsNullOrEmpty(number.ToString())))
        return NumberToString(Convert.ToDouble(number.ToString().Replace('.', ',')), decimalDigits);
      else
        return String.Empty;
    }

    public static string NumberToString(object number, string format) {
      // Formats under the current culture and then changes every '.' to ',', e.g. 3.5 with "0.00"
      // gives "3,50" where the culture writes "3.50".
      if ((number != null) && (!Convert.IsDBNull(number)) && (!String.IsNullOrEmpty(number.ToString())))
        return (Convert.ToDouble(number)).ToString(format).Replace('.', ',');
      else
        return String.Empty;
    }

    public static string NumberToStringHideZero(object number)
    {
      if ((number != null) && (!Convert.IsDBNull(number)) && (!String.IsNullOrEmpty(number.ToString())))
      {
        string sNum = number.ToString().Replace('.', ',');
        // Counts the decimals after ',' without trailing zeros: 12.500 becomes "12,500", "500"
        // trims to "5", so it prints as "12,5", while 3.000 gives 0 decimals and "3".
        int decimalPlaces= sNum.Split(',').Length <= 1 ? 0 : sNum.Split(',')[1].TrimEnd('0').Length;
        return NumberToString(Convert.ToDouble(sNum), decimalPlaces);
      }
      else
        return String.Empty;
    }

    public static string NumberToString(object number) {
      // The string is parsed unchanged and empty text is not screened, so it must parse under the
      // current culture.
      if ((number != null) && (!Convert.IsDBNull(number)))
        return Format.NumberToString(Convert.ToDouble(number.ToString()));
      else
        return String.Empty;
    }

    public static object StringToIntOrDbNull(string number) {
        return FormatHelper.StringToIntOrDbNull(number);
    }
    /// <summary>
    /// Verifies if the given string represents an integal number
    /// </summary>
    public static bool IsValidInteger(string number) {
        // Anything Convert.ToInt32 accepts counts, including surrounding spaces, and also null,
        // for which it returns 0.
        return FormatHelper.IsValidInteger(number);
    }

    public static bool IsValidUnsignedInteger(string number) {
        return FormatHelper.IsValidUnsignedInteger(number);
    }

    /// <summary>
    /// Verifies, that given input string represents a valid BJD code (8 digits), that could potentialy start with 0-sequence
    /// 
    /// If so, validIdenNumber contains a normalized string, that has exactly 8 characters (digit 0 eventually padded)
    /// 
    /// Examples:
    /// "" -> OK, "00000000"
    /// "0000aaaa" -> FAIL, ""
    /// "123456" -> OK, "00123456"
    /// "00123456" -> OK, "00123456"
    /// "123456789" -> FAIL, ""
    /// "xxx" -> FAIL, ""
    /// etc
    /// 
    /// </summary>
    /// <param name="number">must be a string</param>
    public static bool GetValidIdentNumber(string number, out string validIdentNumber) {
        return FormatHelper.GetValidIdentNumber(number, out validIdentNumber);
    }

    #region Tools: convert from number to string / normalize string according to given type
    /// <summary>
    /// Verifies that the value is valid for the given type and normalizes it
    /// </summary>
    public static bool CheckAndNormalize(ref string val, char type) {
      // A case returns true only after rewriting val; on failure or an unknown type code, val
      // stays as given and the result is false.
      switch (type) {
        case CharType:
          return true;
        case DateType:
          if (IsValidDate(val)) {
            // Date-only input gains a time part of " 0:00" in the normalized form.
            val = StringToDate(val).ToString(normalizedDateFormat);
            return true;
          }
          break;
        case IntegerType:
          if (IsValidInteger(val)) {
            val = val.Trim();
            return true;
          }
          break;
        case UnsignedType:
          if (IsValidUnsignedInteger(val)) {
            val = val.Trim();
            return true;
          }
          break;
        case FloatType:
          if (IsValidNumber(val)) {
            NumberFormatInfo numberInfo = new NumberFormatInfo();
            numberInfo.NumberGroupSeparator = "";
            numberInfo.NumberGroupSizes = new Int32[] { 0 };
            numberInfo.NumberDecimalSeparator = ".";
            numberInfo.NumberDecimalDigits = 2;
            // Stored with '.' as decimal separator, no grouping and two decimals, e.g. "1 234,5"
            // becomes "1234.50".
            val = StringToNumber(val).ToString("N", numberInfo);
            return true;
          }
          break;
      }
      return false;
    }

    /// <summary>
    /// see https://en.wikibooks.org/wiki/Algorithm_Implementation/Miscellaneous/Roman_numerals
    /// </summary>
    public static string GetRomanNumber(int val)
    {
        // Each decimal digit, from thousands down to units, picks a table row in its column, e.g.
        // 1994 gives "M" + "CM" + "XC" + "IV"; the table covers 1 to 3999, and 0 gives an empty
        // string.
        return FormatHelper.GetRomanNumber(val);
    }

    /// <summary>
    /// 26 -> 'z', 27 -> 'aa', 52 -> 'zz' etc...
    /// </summary>
    public static string GetNumberToAlphaNS(int val) {
        // Repeats one letter instead of counting in base 26: 28 gives "bb" and 53 gives "aaa"; val
        // must be at least 1.
        return FormatHelper.GetNumberToAlphaNS(val);
    }

    /// <summary>
    /// Nahradi anglicke uvozovky za ceske a zajisti spravnou dvojici nahradou za horni
    /// </summary>
    public static string FormatQuotesToCZ(string text) {
        // Straight double quotes become Czech lower and upper quotes in turn, e.g. "a" "b" gives
        // „a“ „b“; an unpaired last quote stays lower, and the entities &bdquo; and &ldquo; are
        // decoded as well.
        return FormatHelper.FormatQuotesToCZ(text);
    }

    /// <summary>
    /// Prelozi nechtene nbsp z html a preda stejny nbsp i v pdf. Aby se nezlomilo tam, kam nechci a naopak.
    /// </summary>
    public static string FormatNBSPsForPDF(string text, string[] notAtLineEnd)
    {
        // After the entities are decoded, each listed word that stands between spaces gets a
        // non-breaking space after it, so it is not left at the end of a line.
        return FormatHelper.FormatNBSPsForPDF(text, notAtLineEnd);
    }

    /// <summary>
    /// translate html entities to Docx/XML
    /// </summary>
    public static string FormatNBSPsForDOCX(string aText)
    {
        return FormatHelper.FormatNBSPsForDOCX(aText);
    }

    /// <summary>
    /// Prelozi nechtene nbsp z html a preda stejny nbsp i v DOCX, plus odstrani [], kdyz jsou v nazvu parametru misto nazvu hrany
    /// Pri nenalezeni template hran Format.cs a Relation_Edge.cs je volano: Format.FormatNBSPsForDOCXParam( oRow_Edge["EZNACKA_SYS"].ToString()
    /// </summary>
    public static string FormatNBSPsForDOCXParam(string aText)
    {
        return FormatHelper.FormatNBSPsForDOCXParam(aText);
    }

    public static float SafeParse(object toParse, float def)
    {
        // Null, or text that float.Parse rejects under the current culture, returns def.
        return FormatHelper.SafeParse(toParse, def);
    }

    public static String SafeStringForXml(String str)
    {
        return FormatHelper.SafeStringForXml(str);
    }

    public static String RightInnerXml(String aInnerXml)
    {
        return FormatHelper.RightInnerXml(aInnerXml);
    }
    #endregion
  }
}
