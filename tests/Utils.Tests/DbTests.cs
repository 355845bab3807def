/*
 * These tests run against the database that TestRequest.OpenDb reaches, inside a faked request
 * whose session carries Session_ServerLogUID 77. Each test instance picks a random user id, so the
 * rows its commands leave in the audit and call-log tables can be told apart by that id. The tests
 * check three things: OracleCommandEx audits the commands of a user who has an administrator id;
 * calls are logged with their parameters while LOGGING_ORACALL is 1; and CacheDb returns whatever
 * was first cached under a key. Dispose puts the flag back to 1 and drops its cached copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

using Oracle.DataAccess.Client;
using Xunit;

using cz.belletix.db;
using cz.belletix.isor.Utils;
using RM;

namespace Utils.Tests
{
	/// <summary>
	/// The audit, the call log and CacheDb against the database of BACKEND_DB, within a request.
	/// </summary>
	public class DbTests : IDisposable
	{
		readonly OracleConnection mConn;
		readonly DBLib mDb;
		/// <summary>
		/// The range runs from 1000000 to int.MaxValue - 1, so ids of different runs rarely meet;
		/// every query made through Rows filters on this id.
		/// </summary>
		readonly int mIdUser = new Random().Next( 1000000, int.MaxValue );

		public DbTests()
		{
			// The page URL and the 77 come back later as CALLER_URL and ID_LOG_APP of a logged
			// call.
			TestRequest.Begin( "PgUrl=app/Test.aspx" ).Session[ "Session_ServerLogUID" ] = 77L;
			mConn = TestRequest.OpenDb();
			mDb = new DBLib( mConn );
		}

		public void Dispose()
		{
			// xUnit disposes every test instance, and one test sets the flag to 0, so restoring it
			// here leaves logging on for the tests that follow.
			SetLogging( 1 );
			mConn.Dispose();
		}

		void SetLogging( int aValue )
		{
			// The command runs with a null user, which the audit test shows adds no audit row. The
			// cache entry is then removed so that the next command reads the new value instead of
			// the cached flag.
			using( OracleCommandEx cmd = new OracleCommandEx( null, "UPDATE RM_RCBPARAM SET IVALUE = @aValue WHERE CODE = 'LOGGING_ORACALL'", mConn ) )
			{
				cmd.Parameters.Add( "aValue", aValue );
				cmd.ExecuteNonQuery();
			}
			HttpContext.Current.Cache.Remove( "LoggingOraCall" );
		}

		DataTable Rows( string aSelect )
		{
			// Every query made through this helper gets the same aId binding, whether or not its
			// text uses @aId.
			return mDb.GetDataTable( aSelect, new ParameterCollection { { "aId", mIdUser } } );
		}

		object Scalar( TestUser aUser, string aSelect )
		{
			using( OracleCommandEx cmd = new OracleCommandEx( aUser, aSelect, mConn ) )
			{
				// aCode is bound even when the select does not use it, so an audited call lists it
				// among its parameters, as the expected COMMAND_DESCRIPTION shows.
				cmd.Parameters.Add( "aCode", OracleDbType.Varchar2, "LOGGING_ORACALL", ParameterDirection.Input );
				return cmd.ExecuteScalar();
			}
		}

		[Fact]
		public void CommandsRunAndAnAdministratorsAreAudited()
		{
			TestUser admin = new TestUser { IdUser = mIdUser, IdAdminUser = 1 };
			using( OracleCommandEx cmd = new OracleCommandEx( admin, "UPDATE RM_RCBPARAM SET IVALUE = IVALUE WHERE CODE = @aCode", mConn ) )
			{
				cmd.Parameters.Add( "aCode", "LOGGING_ORACALL" );
				Assert.Equal( 1, cmd.ExecuteNonQuery() );
			}
			Assert.Equal( 1, Convert.ToInt32( Scalar( admin, "SELECT IVALUE FROM RM_RCBPARAM WHERE CODE = @aCode" ) ) );
			using( OracleCommandEx cmd = new OracleCommandEx( admin ) )
			{
				cmd.Command.Connection = mConn;
				cmd.Command.CommandText = "SELECT CODE FROM RM_RCBPARAM";
				using( OracleDataReader reader = cmd.ExecuteReader() )
				{
					Assert.True( reader.Read() );
					Assert.Equal( "LOGGING_ORACALL", reader[ "CODE" ] );
				}
			}

			// Three rows are expected, one for each command the administrator ran: the update, the
			// scalar and the reader.
			DataTable audit = Rows( "SELECT * FROM RM_User_pkg.EXECUTED_COMMAND WHERE ID_USER = @aId ORDER BY ID" );
			Assert.Equal( 3, audit.Rows.Count );
			Assert.Equal( 1, audit.Rows[ 0 ][ "ID_ADMINISTRATOR" ] );
			Assert.Equal( "user" + mIdUser, audit.Rows[ 0 ][ "USER_NAME" ] );
			Assert.Equal( "<?xml version=\"1.0\" encoding=\"windows-1250\"?>\n" +
				"<ExecutedCommand Name=\"SELECT IVALUE FROM RM_RCBPARAM WHERE CODE = @aCode\">\n" +
				"\t<Parameter Name=\"aCode\">LOGGING_ORACALL</Parameter>\n</ExecutedCommand>\n", audit.Rows[ 1 ][ "COMMAND_DESCRIPTION" ] );

			// The count covers all users, so neither a user with IdAdminUser -1 nor a null user
			// may add any audit row.
			int before = Rows( "SELECT * FROM RM_User_pkg.EXECUTED_COMMAND" ).Rows.Count;
			Scalar( new TestUser { IdUser = mIdUser, IdAdminUser = -1 }, "SELECT 1" );
			Scalar( null, "SELECT 1" );
			Assert.Equal( before, Rows( "SELECT * FROM RM_User_pkg.EXECUTED_COMMAND" ).Rows.Count );
		}

		[Fact]
		public void CallsAreLoggedWhileLoggingOraCallIsOne()
		{
			SetLogging( 1 );
			TestUser user = new TestUser { IdUser = mIdUser, IdAdminUser = -1 };
			using( OracleCommandEx cmd = new OracleCommandEx( user, "SELECT COUNT(*) FROM RM_RCBPARAM WHERE CODE = @aCode AND @aText IS NOT NULL AND @aLong IS NOT NULL", mConn ) )
			{
				// Only aCode keeps its value in the log. The Clob and the Varchar2 of size 4000
				// are logged as ParamTooLong even though their values are short.
				cmd.Parameters.Add( "aCode", OracleDbType.Varchar2, 30, "LOGGING_ORACALL", ParameterDirection.Input );
				cmd.Parameters.Add( "aText", OracleDbType.Clob, "long text", ParameterDirection.Input );
				cmd.Parameters.Add( "aLong", OracleDbType.Varchar2, 4000, "long varchar", ParameterDirection.Input );
				Assert.Equal( 1L, Convert.ToInt64( cmd.ExecuteScalar() ) );
				// The fill is a second call of the same command, which is why two log rows are
				// expected.
				using( OracleDataAdapterEx da = new OracleDataAdapterEx( cmd ) )
					Assert.Equal( 1, da.Fill( new DataSet(), "T" ) );
			}

			DataTable log = Rows( "SELECT * FROM RM_Log_pkg.LOG_ORACALL WHERE CALLER_ID = @aId ORDER BY ID" );
			Assert.Equal( 2, log.Rows.Count );
			DataRow row = log.Rows[ 0 ];
			Assert.StartsWith( "SELECT COUNT(*) FROM RM_RCBPARAM", (string)row[ "COMMAND_TEXT" ] );
			Assert.Equal( "<?xml version=\"1.0\" encoding=\"windows-1250\"?><CommandParams>" +
				"<Param><ParamName>aCode</ParamName><ParamValue>LOGGING_ORACALL</ParamValue></Param>" +
				"<Param><ParamName>aText</ParamName><ParamValue>ParamTooLong</ParamValue></Param>" +
				"<Param><ParamName>aLong</ParamName><ParamValue>ParamTooLong</ParamValue></Param></CommandParams>", row[ "PARAMS" ] );
			Assert.Equal( "app/Test.aspx", row[ "CALLER_URL" ] );
			Assert.Equal( HttpContext.Current.Request.UserHostAddress, row[ "CALLER_IP" ] );
			Assert.Equal( "user" + mIdUser, row[ "CALLER" ] );
			Assert.Equal( 77L, row[ "ID_LOG_APP" ] );
			Assert.True( (long)row[ "DURATION" ] >= 0 );

			// The flag is read once and cached: switched off, it holds until the cache lets it go.
			using( OracleCommandEx cmd = new OracleCommandEx( null, "UPDATE RM_RCBPARAM SET IVALUE = 0 WHERE CODE = 'LOGGING_ORACALL'", mConn ) )
				cmd.ExecuteNonQuery();
			// The table now says 0, but the cached flag is still 1, so this call is logged and
			// makes the count 3. Once the cache entry is removed, the next call reads 0 and the
			// count stays 3.
			Scalar( user, "SELECT 1" );
			Assert.Equal( 3, Rows( "SELECT * FROM RM_Log_pkg.LOG_ORACALL WHERE CALLER_ID = @aId" ).Rows.Count );
			HttpContext.Current.Cache.Remove( "LoggingOraCall" );
			Scalar( user, "SELECT 1" );
			Assert.Equal( 3, Rows( "SELECT * FROM RM_Log_pkg.LOG_ORACALL WHERE CALLER_ID = @aId" ).Rows.Count );
		}

		[Fact]
		public void CacheDbServesQueryResultsFromTheCache()
		{
			// A fresh GUID in every key keeps these cache entries apart from those of other tests
			// and runs.
			string key = Guid.NewGuid().ToString();
			ParameterCollection parameters = new ParameterCollection { { "aCode", "LOGGING_ORACALL" } };
			CacheDb cache = new CacheDb( key + "db" );
			DataTable table = cache.GetData( mDb, "SELECT IVALUE FROM RM_RCBPARAM WHERE CODE = @aCode", parameters );
			Assert.Equal( 1, table.Rows.Count );
			// The second call hands back the same table object although its select differs: the
			// key alone decides.
			Assert.Same( table, cache.GetData( mDb, "SELECT 'other'" ) );

			// The first delegate maps each row and the second maps the whole list, so
			// LOGGING_ORACALL comes back lowercased.
			List<string> codes = CacheDb.GetData( key + "list", mDb, "SELECT CODE FROM RM_RCBPARAM WHERE CODE = @aCode", parameters,
				dr => (string)dr[ "CODE" ], list => list.Select( code => code.ToLower() ).ToList() );
			Assert.Equal( new[] { "logging_oracall" }, codes );
			Assert.Same( codes, CacheDb.GetData<string>( key + "list", mDb, "SELECT 'other'", null, null, null ) );
			// A key with nothing cached under it and no row mapper gives null.
			Assert.Null( CacheDb.GetData<string>( key + "none", mDb, "SELECT 1", null, null, null ) );

			TestUser user = new TestUser { IdUser = mIdUser, IdAdminUser = -1 };
			cache = new CacheDb( key + "text" );
			DataSet ds = cache.GetData( user, mConn, "SELECT CODE FROM RM_RCBPARAM WHERE CODE = 'LOGGING_ORACALL'", 5 );
			Assert.Equal( "LOGGING_ORACALL", ds.Tables[ 0 ].Rows[ 0 ][ "CODE" ] );
			Assert.Same( ds, cache.GetData( user, mConn, "SELECT 'other'", 5 ) );

			// Under the stub, the name Pkg.Proc calls procedure Proc of database Pkg.
			ds = new CacheDb( key + "proc" ).GetData( user, mConn, "Test_pkg.GetParams", CommandType.StoredProcedure, 5 );
			Assert.Contains( ds.Tables[ 0 ].Rows.Cast<DataRow>(), dr => (string)dr[ "CODE" ] == "LOGGING_ORACALL" );
			// A TableDirect command type is refused with NotSupportedException.
			Assert.Throws<NotSupportedException>( () => CacheDb.SelectData( user, mConn, "RM_RCBPARAM", CommandType.TableDirect ) );
		}
	}
}
