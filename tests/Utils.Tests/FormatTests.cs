/*
 * These tests check the Format and FormatHelper conversions under the Czech culture that the
 * constructor sets. The expected results fix that culture's forms: dates as d.M.yyyy H:mm, numbers
 * with space groups and a decimal comma, and Czech quotation marks. They also fix how invalid,
 * empty or DBNull input is handled: false, DBNull, null, a default or an exception, depending on
 * the method. The last test adds a time limit on validating a long phone-like string.
 */
using System;
using System.Threading.Tasks;

using Oracle.DataAccess.Types;
using Xunit;

using cz.belletix.isor.Utils;

namespace Utils.Tests
{
	public class FormatTests
	{
		public FormatTests()
		{
			// xUnit builds a new instance for every test, so the culture is set before each one.
			// Expected strings such as "5.3.2021" and "1 234,5" depend on it.
			TestRequest.Czech();
		}

		[Fact]
		public void DatesAreWrittenAndReadInTheGlobalFormat()
		{
			DateTime date = new DateTime( 2021, 3, 5, 14, 7, 0 );
			// Surrounding spaces are trimmed, and day and month with leading zeros are accepted.
			Assert.Equal( date, Format.StringToDate( " 05.03.2021 14:07 " ) );
			Assert.Equal( date.Date, Format.StringToDateOrDbNull( "5.3.2021" ) );
			Assert.Equal( DBNull.Value, Format.StringToDateOrDbNull( "" ) );
			Assert.Equal( "5.3.2021 14:07", Format.DateToString( date ) );
			Assert.Equal( "5.3.2021", Format.DateToStringShort( date ) );
			// The Fix form pads every field: dd.MM.yyyy HH:mm:ss.
			Assert.Equal( "05.03.2021 14:07:00", Format.DateToStringFixSafe( date ) );
			Assert.Equal( "2021-03-05", Format.DateToStringFix( date, "yyyy-MM-dd" ) );
			Assert.Equal( "", Format.DateToStringSafe( DBNull.Value ) );
			// DateTime.MinValue is written as empty, the same as DBNull.
			Assert.Equal( "", Format.DateToStringShortSafe( DateTime.MinValue ) );
			Assert.True( Format.IsValidDate( "5.3.2021" ) );
			// IsValidDate takes the culture's short date but not the ISO form.
			Assert.False( Format.IsValidDate( "2021-03-05" ) );
			// IsValidDateInFormat needs a two-digit day and month and a real calendar date, so 31
			// February fails.
			Assert.True( Format.IsValidDateInFormat( "05.03.2021" ) );
			Assert.False( Format.IsValidDateInFormat( "31.02.2021" ) );
			Assert.False( Format.IsValidDateInFormat( "5.3.2021" ) );
		}

		[Fact]
		public void OracleAndStringValuesConvertToDateTime()
		{
			DateTime date = new DateTime( 2021, 3, 5, 14, 7, 0 );
			Assert.Equal( date, Format.ObjectToDateTime( new OracleDate( date ) ) );
			Assert.Equal( date, Format.ObjectToDateTime( new OracleTimeStamp( date ) ) );
			Assert.Equal( date, Format.ObjectToDateTime( new OracleTimeStampLTZ( date ) ) );
			Assert.Equal( date, Format.ObjectToDateTime( new OracleTimeStampTZ( date ) ) );
			// An OracleString is parsed in the culture's format, like a plain string.
			Assert.Equal( date, Format.ObjectToDateTime( new OracleString( "5.3.2021 14:07" ) ) );
			Assert.Equal( date, Format.ObjectToDateTime( "5.3.2021 14:07" ) );
			Assert.Equal( "5.3.2021", Format.DateToStringShort( (object)new OracleDate( date ) ) );
			// DBNull throws, while the Safe variant turns unreadable text into null.
			Assert.Throws<NotSupportedException>( () => Format.ObjectToDateTime( DBNull.Value ) );
			Assert.Null( Format.ObjectToDateTimeSafe( "no date" ) );
		}

		[Fact]
		public void NumbersUseSpaceGroupsAndDecimalComma()
		{
			Assert.Equal( 1234.5, Format.StringToNumber( "1 234,5" ) );
			Assert.Equal( -2.25, Format.StringToNumberOrDbNull( " -2,25 " ) );
			Assert.Equal( DBNull.Value, Format.StringToNumberOrDbNull( "" ) );
			// Two decimals are the default: 1234567.891 gives "1 234 567,89", and with 1 decimal
			// 1234.56 gives "1 234,6".
			Assert.Equal( "1 234 567,89", Format.NumberToString( 1234567.891 ) );
			Assert.Equal( "1 234,6", Format.NumberToString( 1234.56, 1 ) );
			// A string with a dot is read as a number and written with a comma; "3" gets the
			// default two decimals, "3,00".
			Assert.Equal( "12,5", Format.NumberToString( (object)"12.5", 1 ) );
			Assert.Equal( "1,50", Format.NumberToString( (object)1.5, "0.00" ) );
			Assert.Equal( "3,00", Format.NumberToString( (object)"3" ) );
			Assert.Equal( "", Format.NumberToString( (object)DBNull.Value ) );
			// Trailing zeros are dropped: "12.500" gives "12,5", and a whole number shows no
			// comma.
			Assert.Equal( "12,5", Format.NumberToStringHideZero( "12.500" ) );
			Assert.Equal( "3", Format.NumberToStringHideZero( 3 ) );
			Assert.True( Format.IsValidNumber( "1 234,5" ) );
			Assert.False( Format.IsValidNumber( "abc" ) );
			// The limit counts digits after the comma: 2 allows "1,23" but not "1,235".
			Assert.True( Format.IsValidNumberMaxDecimalPoints( "1,23", 2 ) );
			Assert.False( Format.IsValidNumberMaxDecimalPoints( "1,235", 2 ) );
		}

		[Fact]
		public void IntegersAndIdentNumbersAreValidatedAndNormalized()
		{
			Assert.Equal( 7, Format.StringToIntOrDefault( "7", -1 ) );
			Assert.Equal( -1, Format.StringToIntOrDefault( "x", -1 ) );
			Assert.Equal( 42, Format.StringToIntOrDbNull( "42" ) );
			Assert.Equal( DBNull.Value, Format.StringToIntOrDbNull( "" ) );
			// The thrown message quotes the input as inputString:'4x'.
			Exception e = Assert.Throws<Exception>( () => Format.StringToIntOrDbNull( "4x" ) );
			Assert.Contains( "inputString:'4x'", e.Message );
			Assert.True( Format.IsValidInteger( " -12 " ) );
			Assert.False( Format.IsValidInteger( "1,5" ) );
			Assert.False( Format.IsValidUnsignedInteger( "-1" ) );

			string ident;
			Assert.True( Format.GetValidIdentNumber( " 123456 ", out ident ) );
			// A valid ident is trimmed and padded to eight digits with leading zeros; nine digits
			// or any letters are refused.
			Assert.Equal( "00123456", ident );
			Assert.False( Format.GetValidIdentNumber( "123456789", out ident ) );
			Assert.False( Format.GetValidIdentNumber( "0000aaaa", out ident ) );

			string val = "05.03.2021";
			// The value is rewritten in place. A date becomes "5.3.2021 0:00", a float becomes
			// dot-decimal with two places, "1234.50", and an integer is only trimmed, keeping its
			// leading zeros. For an unknown type letter such as 'X' the result is false and the
			// value stays "-1".
			Assert.True( Format.CheckAndNormalize( ref val, Format.DateType ) );
			Assert.Equal( "5.3.2021 0:00", val );
			val = "1 234,5";
			Assert.True( Format.CheckAndNormalize( ref val, Format.FloatType ) );
			Assert.Equal( "1234.50", val );
			val = " 007 ";
			Assert.True( Format.CheckAndNormalize( ref val, Format.IntegerType ) );
			Assert.Equal( "007", val );
			val = "-1";
			Assert.False( Format.CheckAndNormalize( ref val, Format.UnsignedType ) );
			Assert.False( Format.CheckAndNormalize( ref val, 'X' ) );
			Assert.Equal( "-1", val );
		}

		[Fact]
		public async Task TextConversions()
		{
			// 1994 is M + CM + XC + IV; 0 gives an empty string.
			Assert.Equal( "MCMXCIV", Format.GetRomanNumber( 1994 ) );
			Assert.Equal( "", FormatHelper.GetRomanNumber( 0 ) );
			Assert.Equal( "z", Format.GetNumberToAlphaNS( 26 ) );
			Assert.Equal( "aa", Format.GetNumberToAlphaNS( 27 ) );
			// 53 gives "aaa" rather than "ba", so past z a letter is repeated, not combined with
			// another.
			Assert.Equal( "aaa", FormatHelper.GetNumberToAlphaNS( 53 ) );
			// Straight quotes alternate between Czech low and high marks, and the & is left alone;
			// the quote entities are decoded to the same marks.
			Assert.Equal( "„a“ b „c“ &", Format.FormatQuotesToCZ( "\"a\" b \"c\" &" ) );
			Assert.Equal( "„x“", Format.FormatQuotesToCZ( "&bdquo;x&ldquo;" ) );
			// A no-break space follows the listed word "v", and &amp;nbsp; is decoded once to the
			// literal &nbsp;.
			Assert.Equal( "a v\u00A0lese &nbsp;", Format.FormatNBSPsForPDF( "a v lese &amp;nbsp;", new[] { "v" } ) );
			Assert.Equal( "a\u00A0b>'&", Format.FormatNBSPsForDOCX( "a&nbsp;b&gt;&apos;&amp;" ) );
			Assert.Equal( "a\u00A0b", Format.FormatNBSPsForDOCXParam( "[a&#32;b]" ) );
			Assert.Equal( "&lt;a href=&apos;x&apos;&gt;&amp;&quot;", Format.SafeStringForXml( "<a href='x'>&\"" ) );
			Assert.Equal( "<a href='x'>&\"", Format.RightInnerXml( "&lt;a href=&apos;x&apos;&gt;&amp;&quot;" ) );
			Assert.Equal( 1.5f, Format.SafeParse( "1,5", 0f ) );
			Assert.Equal( 9f, Format.SafeParse( "x", 9f ) );
			Assert.True( Format.IsValidPhoneNumber( "+420 123-456" ) );
			Assert.False( Format.IsValidPhoneNumber( "123--456" ) );
			// 14:07:30 is 14 + 7.5 / 60 = 14.125 hours.
			Assert.Equal( 14.125m, Format.DateToDecimalTime( new DateTime( 2021, 1, 1, 14, 7, 30 ) ) );
			Assert.Equal( 2.5, Format.ConvertToDoubleOrZero( "2,5" ) );
			Assert.Equal( 0.0, Format.ConvertToDoubleOrZero( "x" ) );

			// A long run of digits that is no number is refused at once.
			Task<bool> longRun = Task.Run( () => Format.IsValidPhoneNumber( new string( '1', 40 ) + "x" ) );
			Assert.Same( longRun, await Task.WhenAny( longRun, Task.Delay( 5000 ) ) );
			Assert.False( await longRun );
		}
	}
}
