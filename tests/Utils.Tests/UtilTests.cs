/*
 * Checks the static Util helpers and the Resource lookup against fixed expected values, with no
 * HTTP context involved. Each test runs under cs-CZ, which the constructor sets on the current
 * thread, so the number, date and yes/no expectations follow Czech formatting.
 */
using System;
using System.Data;
using System.IO;

using Xunit;

using cz.belletix.isor.Utils;

namespace Utils.Tests
{
	public class UtilTests
	{
		/// <summary>
		/// xUnit builds a new instance for every fact, so the culture is set before each test,
		/// whichever thread it runs on.
		/// </summary>
		public UtilTests()
		{
			TestRequest.Czech();
		}

		[Fact]
		public void ConversionsFallBackOnBadValues()
		{
			Assert.Equal( 12L, Util.ConvertObjectToInt64( "12" ) );
			// An empty string is expected to give the sentinel long.MinValue, not an exception.
			Assert.Equal( long.MinValue, Util.ConvertObjectToInt64( "" ) );
			Assert.Equal( 5L, Util.ConvertObjectToNullableLong( 5 ) );
			Assert.Null( Util.ConvertObjectToNullableLong( "x" ) );
			Assert.Equal( 1.5m, Util.ConvertToDecimalDef( "1.5", 0m ) );
			Assert.Equal( 7m, Util.ConvertToDecimalDef( DBNull.Value, 7m ) );
			Assert.Equal( 3, Util.ConvertToIntDef( "3", -1 ) );
			Assert.Equal( -1, Util.ConvertToIntDef( "x", -1 ) );
			Assert.Equal( 4L, Util.GetNullableLong( "4" ) );
			Assert.Null( Util.GetNullableDecimal( "x" ) );
			// Under cs-CZ the text is read day first, so 5.3.2021 is 5 March 2021.
			Assert.Equal( new DateTime( 2021, 3, 5 ), Util.GetNullableDate( "5.3.2021" ) );
			Assert.Null( Util.GetNullableDate( "x" ) );
			// The Czech decimal comma makes "1,5" numeric but not an integer.
			Assert.True( Util.IsNumeric( "1,5" ) );
			Assert.False( Util.IsInteger( "1,5" ) );
			Assert.True( Util.IsInteger( "2" ) );
			Assert.False( Util.NotNull( DBNull.Value ) );
			Assert.True( Util.IsNullOrDBNull( null ) );
		}

		[Fact]
		public void IdListsAndJoins()
		{
			// Ids of mixed int, long and string types are expected to be joined with bare commas.
			Assert.Equal( "1,2,3", Util.ArrOfIDsToString( new object[] { 1, 2L, "3" } ) );
			Assert.Equal( "", Util.ArrOfIDsToString( null ) );
			// Parsed ids come back as boxed longs, so the expected array holds 1L and 22L, and the
			// space after the comma is dropped.
			Assert.Equal( new object[] { 1L, 22L }, Util.StringToArrOfIDs( "1, 22" ) );
			Assert.Empty( Util.StringToArrOfIDs( " " ) );
			Assert.Throws<ArgumentNullException>( () => Util.StringToArrOfIDs( null ) );
			// Every item is wrapped in the quote string, and a null quote adds nothing.
			Assert.Equal( "'a';'b'", Util.JoinArray( new[] { "a", "b" }, ";", "'" ) );
			Assert.Equal( "1-2", Util.JoinArray( new[] { 1, 2 }, "-", null ) );
		}

		[Fact]
		public void ValidatorsOfDatesAndIdentifiers()
		{
			Assert.True( Util.IsValid( DateTime.Now.AddDays( -1 ), Util.MaxDate ) );
			Assert.False( Util.IsValid( DateTime.Now.AddDays( 1 ), Util.MaxDate ) );
			Assert.True( Util.IsValidMidasOrNull( "" ) );
			Assert.True( Util.IsValidMidasOrNull( "123456" ) );
			Assert.False( Util.IsValidMidasOrNull( "12345a" ) );
			Assert.True( Util.IsValidTSOrNull( "1234567" ) );
			Assert.False( Util.IsValidTSOrNull( "123456" ) );
			Assert.True( Util.IsValidIcNumber( "12345678" ) );
			Assert.False( Util.IsValidIcNumber( "1234567x" ) );
			// A birth number is expected to have a slash after six digits, followed by three or
			// four digits.
			Assert.True( Util.IsValidRcNumber( "800101/1234" ) );
			Assert.True( Util.IsValidRcNumber( "530101/123" ) );
			Assert.False( Util.IsValidRcNumber( "8001011234" ) );
		}

		[Fact]
		public void StringHelpers()
		{
			Assert.Equal( "abc", Util.CropString( "abcdef", 3 ) );
			// With the default ellipsis a limit of 5 keeps two characters, but with ">" a limit of
			// 3 keeps three characters before the suffix.
			Assert.Equal( "ab...", Util.CutString( "abcdefgh", 5 ) );
			Assert.Equal( "abc>", Util.CutString( "abcdef", 3, ">" ) );
			Assert.Equal( "abc", Util.Substring( "abcdef", 3 ) );
			Assert.Equal( "ab", Util.Substring( "ab", 3 ) );
			Assert.Equal( "abc ...", Util.TextToTab( "abcdefgh", 7 ) );
			Assert.Equal( "short", Util.TextToTab( "short" ) );
			Assert.Equal( "a\\'b\\\"\\n\\\\\\u003c", Util.ConvertStringForJS( "a'b\"\n\\<" ) );
			Assert.Equal( "abc|def|g h", Util.ParseLongString( "abcdefg h", ' ', '|', 2 ) );
			Assert.Equal( "1,5", Util.ReplacePointByComma( "1.5" ) );
			Assert.Equal( "Prilis zlutoucky kun", Util.RemoveDiacritics( "Příliš žluťoučký kůň" ) );
			Assert.Equal( "42", Util.GetValueByRegex( "id=42;", "id=(?<value>\\d+)" ) );
			Assert.Equal( "", Util.GetValueByRegex( "none", "id=(?<value>\\d+)" ) );
		}

		[Fact]
		public void SelectFromDataTableKeepsRowsFromRowFromToRowTo()
		{
			DataTable dt = new DataTable();
			dt.Columns.Add( "N", typeof( int ) );
			for( int i = 1; i <= 5; i++ )
				dt.Rows.Add( i );

			// Both row bounds count from 1 and are inclusive, and a bound past the end stops at
			// the last row, so 4 to 9 gives 4 and 5.
			Assert.Equal( new object[] { 2, 3, 4 }, Column( Util.SelectFromDataTable( dt, 2, 4 ) ) );
			Assert.Equal( new object[] { 3 }, Column( Util.SelectFromDataTable( dt, 3, 3 ) ) );
			Assert.Equal( new object[] { 4, 5 }, Column( Util.SelectFromDataTable( dt, 4, 9 ) ) );
		}

		/// <summary>
		/// Copies the first column into an array so a whole table can be compared in one Equal.
		/// </summary>
		static object[] Column( DataTable dt )
		{
			object[] values = new object[ dt.Rows.Count ];
			for( int i = 0; i < values.Length; i++ )
				values[ i ] = dt.Rows[ i ][ 0 ];
			return values;
		}

		[Fact]
		public void GetTempPathNameCreatesANewFileEachCall()
		{
			string first = Util.GetTempPathName();
			string second = Util.GetTempPathName();
			Assert.NotEqual( first, second );
			// GetTempPath ends with a separator and GetDirectoryName does not, so the trailing '/'
			// is trimmed before comparing.
			Assert.Equal( Path.GetTempPath().TrimEnd( '/' ), Path.GetDirectoryName( first ) );
			Assert.True( File.Exists( first ) && File.Exists( second ) );
			// Both calls leave real files behind, so the test deletes them.
			File.Delete( first );
			File.Delete( second );
		}

		[Fact]
		public void LocalizedStrings()
		{
			// The database yes and no flags map to "Ano" and "Ne", while an unknown flag or
			// resource key gives an empty string.
			Assert.Equal( "Ano", Util.YesNoString( Util.dbYes ) );
			Assert.Equal( "Ne", Util.YesNoString( Util.dbNo ) );
			Assert.Equal( "", Util.YesNoString( "X" ) );
			Assert.Equal( "Ne", Resource.GetString( "Str_No" ) );
			Assert.Equal( "", Resource.GetString( "Missing" ) );
		}
	}
}
