/*
 * Wraps an Oracle command so that each execution can leave two records on the command's own
 * connection. Before the call it writes an audit entry of the command text and parameter values,
 * but only when the identity carries an administrator id other than -1. After the call it writes a
 * timing log with the caller URL, IP, user and session log id, but only when a cached database
 * flag says logging is on. OracleCommandParametersEx forwards parameter access to the same
 * underlying command. The public begin and end timestamps let OracleDataAdapterEx time its fills
 * and reuse SaveLog.
 */
using System;
using System.Data;
using System.Web;

using Oracle.DataAccess.Client;
using System.Web.Caching;
using Utils.Interfaces;
using cz.belletix.isor.Utils;

namespace RM
{
	/// <summary>
	/// Parameters of OracleCommand
	/// </summary>
	public class OracleCommandParametersEx
	{
		/// <summary>
		/// The command whose Parameters collection every member forwards to, so additions made here
		/// appear on the command that runs and is logged.
		/// </summary>
		OracleCommand m_cmd = null;

		public int Count
		{
			get
			{
				return m_cmd.Parameters.Count;
			}
		}

		public OracleParameter this[ string name ]
		{
			get
			{
				return m_cmd.Parameters[name];
			}
			set
			{
				m_cmd.Parameters[ name ] = value;
			}
		}

		public OracleParameter this[ int index ]
		{
			get
			{
				return m_cmd.Parameters[ index ];
			}
			set
			{
				m_cmd.Parameters[ index ] = value;
			}
		}

		public OracleCommandParametersEx( OracleCommand cmd )
		{
			m_cmd = cmd;
		}

		public OracleParameter Add( string name, OracleDbType parameterType, int size, object val, ParameterDirection dir )
		{
			return m_cmd.Parameters.Add( name, parameterType, size, val, dir );
		}

		public OracleParameter Add( string name, OracleDbType parameterType, object val, ParameterDirection dir )
		{
			return m_cmd.Parameters.Add( name, parameterType, val, dir );
		}

		public OracleParameter Add( string name, OracleDbType parameterType, ParameterDirection dir )
		{
			return m_cmd.Parameters.Add( name, parameterType, dir );
		}

		public OracleParameter Add( string name, object val)
		{
			return m_cmd.Parameters.Add( name, val );
		}

	}

	public class OracleCommandEx : IDisposable
	{
		IUserIdentity userIdentity = null;

		OracleCommand m_cmd = null;

		/// <summary>
		/// Public, and set by OracleDataAdapterEx around its fills as well as by the Execute
		/// methods here; SaveLog reads both to compute the duration, so both must be set before
		/// SaveLog is called.
		/// </summary>
		public DateTime mBeginCommand;
		public DateTime mEndCommand;

		/// <summary>
		/// Accessor to the real OracleCommand object
		/// </summary>
		public OracleCommand Command
		{
			get
			{
				return m_cmd;
			}
		}

		/// <summary>
		/// Parameters of the command
		/// </summary>
		public OracleCommandParametersEx Parameters;

		/// <summary>
		/// Text of the command
		/// </summary>
		public string CommandText
		{
			get
			{
				return m_cmd.CommandText;
			}
		}

		public OracleTransaction Transaction
		{
			get
			{
				return m_cmd.Transaction;
			}
		}

		// Summary:
		//     Specifies or identifies how the CommandText property is to be interpreted.
		//
		// Remarks:
		//     Default is Text.
		public CommandType CommandType
		{
			get
			{
				return m_cmd.CommandType;
			}
			set
			{
				m_cmd.CommandType = value;
			}
		}

		/// <summary>
		/// Constructor - add prop UserIdentity
		/// </summary>
		/// <param name="CommandName"></param>
		/// <param name="conn"></param>
		/// <param name="userIdentity"></param>
		public OracleCommandEx( IUserIdentity userIdentity, string CommandName, OracleConnection conn )
		{
			this.userIdentity = userIdentity;
			// The audit and log side commands reuse this command's connection, so that connection
			// has to be usable before any Execute call.
			m_cmd = new OracleCommand( CommandName, conn );
			Parameters = new OracleCommandParametersEx( m_cmd );
		}

		/// <summary>
		/// Constructor - add prop UserIdentity
		/// </summary>
		/// <param name="userIdentity"></param>
		public OracleCommandEx( IUserIdentity userIdentity )
		{
			this.userIdentity = userIdentity;
			// No connection is given here; one must be set on Command before executing, since the
			// audit and log commands also take m_cmd.Connection.
			m_cmd = new OracleCommand();
			Parameters = new OracleCommandParametersEx( m_cmd );
		}

		public int ExecuteNonQuery()
		{
			// Auditing runs before the timer starts, so its round trip is not counted in the
			// logged duration; SaveLog follows the end timestamp.
			SaveCommand();
			mBeginCommand = System.DateTime.Now;
			int ret = m_cmd.ExecuteNonQuery();
			mEndCommand = System.DateTime.Now;
			SaveLog();
			return ret;
		}

		public object ExecuteScalar()
		{
			SaveCommand();
			mBeginCommand = System.DateTime.Now;
			object ret = m_cmd.ExecuteScalar();
			mEndCommand = System.DateTime.Now;
			SaveLog();
			return ret;
		}

		public OracleDataReader ExecuteReader()
		{
			SaveCommand();
			mBeginCommand = System.DateTime.Now;
			// The end timestamp is taken as soon as the reader is returned, so the logged duration
			// excludes the time spent reading rows afterwards.
			OracleDataReader reader = m_cmd.ExecuteReader();
			mEndCommand = System.DateTime.Now;
			SaveLog();
			return reader;
		}

		/// <summary>
		/// Writes the audit record via RM_User_pkg.SaveExecutedCommand, only when an identity
		/// exists and its IdAdminUser is not -1.
		/// </summary>
		private void SaveCommand()
		{
			if( userIdentity != null )
			{
				if( userIdentity.IdAdminUser != -1 )
				{
					//Archiv pro rozhodce nema AuditLog 
					string sCommand = string.Empty;
					// Builds XML text with the command text as the Name attribute and one
					// Parameter element per parameter, each value passed through Convert.ToString
					// and SafeStringForXml, so a null value becomes an empty string.
					sCommand += "<?xml version=\"1.0\" encoding=\"windows-1250\"?>\n";
					sCommand += "<ExecutedCommand Name=\"" + FormatHelper.SafeStringForXml( m_cmd.CommandText ) + "\">\n";
					for( int i = 0; i < m_cmd.Parameters.Count; i++ )
						sCommand += "\t<Parameter Name=\"" + m_cmd.Parameters[ i ].ParameterName + "\">" +
							FormatHelper.SafeStringForXml( Convert.ToString( m_cmd.Parameters[ i ].Value ) ) + "</Parameter>\n";
					sCommand += "</ExecutedCommand>\n";

					OracleCommand cmd = null;
					// Any exception from the audit call is caught and ignored, so a failing audit
					// does not stop the real command from running; the side command is disposed
					// either way.
					try
					{
						cmd = new OracleCommand( "RM_User_pkg.SaveExecutedCommand", m_cmd.Connection );
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.Add( "aIdAdministrator", OracleDbType.Int32, userIdentity.IdAdminUser, ParameterDirection.Input );
						cmd.Parameters.Add( "aIdNewIdentity", OracleDbType.Int32, userIdentity.IdUser, ParameterDirection.Input );
						cmd.Parameters.Add( "aCommandDescription", OracleDbType.Clob, sCommand, ParameterDirection.Input );
						cmd.Parameters.Add( "aIdUser", OracleDbType.Int32, userIdentity.IdUser, ParameterDirection.Input );
						cmd.Parameters.Add( "aUser", OracleDbType.Varchar2, userIdentity.ShortName, ParameterDirection.Input );
						cmd.ExecuteNonQuery();
					}
					catch( Exception )
					{
					}
					finally
					{
						cmd?.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Writes the timing log via RM_Log_pkg.SaveLogOraCall when LoggingOraCall returns true;
		/// unlike the audit, an exception from this call reaches the caller even though the main
		/// command has already run.
		/// </summary>
		public void SaveLog()
		{
			//ulozeni logu pouze pokud je to vyzadovano
			if( LoggingOraCall() )
			{
				OracleCommand cmd = null;
				string sParam = "<?xml version=\"1.0\" encoding=\"windows-1250\"?><CommandParams>";
				if( m_cmd.Parameters.Count > 0 )
				{
					for( int i = 0; i < m_cmd.Parameters.Count; i++ )
					{
						// Clob and Blob values, and Varchar2 values whose declared Size exceeds
						// 500, are logged as the text ParamTooLong; for example, a Varchar2 of
						// Size 4000 is replaced, while one of Size 100 keeps its value.
						sParam += "<Param><ParamName>" + m_cmd.Parameters[ i ].ParameterName + "</ParamName>" +
							"<ParamValue>";

						//skipnout nepotrebne clob parametry
						if( ( m_cmd.Parameters[ i ].OracleDbType != OracleDbType.Clob) &&
							( m_cmd.Parameters[ i ].OracleDbType != OracleDbType.Blob) &&
							!( m_cmd.Parameters[ i ].OracleDbType == OracleDbType.Varchar2 &&
							   m_cmd.Parameters[ i ].Size > 500 ) )
							sParam += FormatHelper.SafeStringForXml( Convert.ToString( m_cmd.Parameters[ i ].Value ) );
						else
							sParam += "ParamTooLong";

						sParam += "</ParamValue></Param>";
					}
				}
				sParam += "</CommandParams>";

				// Both timestamps come from the last timed call, and the cast to long drops
				// fractions of a millisecond, so 12.9 ms is logged as 12.
				TimeSpan t = mEndCommand.Subtract( mBeginCommand );
				// Example: a span of 1:01:02.500 gives 3600000 + 60000 + 2000 + 500 = 3662500 ms.
				long ms = (long)t.TotalMilliseconds;

				// Reaching this point requires a request context, because LoggingOraCall reads the
				// request's cache and returns false without one; a missing PgUrl value becomes an
				// empty string.
				string sCallerUrl = HttpContext.Current.Request[ "PgUrl" ] ?? string.Empty;

				string sIP = HttpContext.Current.Request.UserHostAddress ?? "";
				// Without an identity, the call is logged as notLogged with user id 0.
				string sUser = userIdentity != null ? userIdentity.ShortName : "notLogged";
				int idUser = userIdentity != null ? userIdentity.IdUser : 0;

				object logUID = null;
				//Session nemusi fungovat u web sluzeb
				try
				{
					// If this access fails, logUID stays null and is passed as aIdLogApp.
					logUID = HttpContext.Current.Session[ "Session_ServerLogUID" ];
				}
				catch( Exception )
				{
				}
				

				try
				{
					cmd = new OracleCommand( "RM_Log_pkg.SaveLogOraCall", m_cmd.Connection );
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.Parameters.Add( "aCommand", OracleDbType.Clob, m_cmd.CommandText, ParameterDirection.Input );
					cmd.Parameters.Add( "aParams", OracleDbType.Clob, sParam, ParameterDirection.Input );
					cmd.Parameters.Add( "aBegin", OracleDbType.Date, mBeginCommand, ParameterDirection.Input );
					cmd.Parameters.Add( "aEnd", OracleDbType.Date, mEndCommand, ParameterDirection.Input );
					cmd.Parameters.Add( "aDuration", OracleDbType.Int64, ms, ParameterDirection.Input );
					cmd.Parameters.Add( "aCallerUrl", OracleDbType.Varchar2, sCallerUrl, ParameterDirection.Input );
					cmd.Parameters.Add( "aCallerIp", OracleDbType.Varchar2, sIP, ParameterDirection.Input );
					cmd.Parameters.Add( "aCaller", OracleDbType.Varchar2, sUser, ParameterDirection.Input );
					cmd.Parameters.Add( "aCallerId", OracleDbType.Int32, idUser, ParameterDirection.Input );
					cmd.Parameters.Add( "aUser", OracleDbType.Varchar2, sUser, ParameterDirection.Input );
					cmd.Parameters.Add( "aNow", OracleDbType.Date, DateTime.Now, ParameterDirection.Input );
					// aIdentifier is always sent as null.
					cmd.Parameters.Add( "aIdentifier", OracleDbType.Varchar2, null, ParameterDirection.Input );
					cmd.Parameters.Add( "aIdLogApp", OracleDbType.Int64, logUID, ParameterDirection.Input );
					cmd.ExecuteNonQuery();
				}
				finally
				{
					cmd?.Dispose();
				}
			}
		}

		/// <summary>
		/// Vraci flag, zda se ma loggovat OraCall, resi jeho update v cache - sesstion
		/// </summary>
		/// <returns></returns>
		private bool LoggingOraCall()
		{
			// Any exception makes this return false, including a missing request context, a
			// missing LOGGING_ORACALL row or a value that can't be converted.
			try
			{
				object oLogging = HttpContext.Current.Cache.Get( "LoggingOraCall" );
				if( oLogging == null )
				{
					OracleCommand cmd = null;
					OracleDataAdapter da = null;
					DataTable dt;
					try
					{
						// Reads the flag from RM_RCBPARAM on the wrapped command's connection and
						// uses only the first row's IVALUE; an empty result throws at Rows[0] and
						// so yields false without caching anything.
						cmd = new OracleCommand("SELECT * FROM RM_RCBPARAM WHERE CODE = 'LOGGING_ORACALL'", m_cmd.Connection);
						cmd.CommandType = CommandType.Text;
						da = new OracleDataAdapter(cmd);
						dt = new DataTable();
						da.Fill(dt);
						oLogging = dt.Rows[0]["IVALUE"];
					}
					finally
					{
						cmd?.Dispose();
						da?.Dispose();
					}

					// The value is cached with a 20-minute absolute expiry, so the query runs
					// again only after expiry, and a change to the database flag takes effect
					// within 20 minutes.
					HttpContext.Current.Cache.Add( "LoggingOraCall", oLogging, null, DateTime.Now.AddMinutes( 20 ), Cache.NoSlidingExpiration, CacheItemPriority.Normal, null );
				}

				// Only a value equal to 1 enables logging; 0 or any other number disables it.
				return Convert.ToInt32( oLogging ) == 1 ? true : false;
			}
			catch( Exception )
			{
				return false;
			}
		}


		public void Dispose()
		{
			// Only the wrapped command is disposed; the connection stays with whoever supplied it.
			m_cmd.Dispose();
		}
	}
}
