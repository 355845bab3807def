using System.Collections.Generic;
using System.Data;

using Oracle.DataAccess.Client;

namespace cz.belletix.db
{
	/// <summary>
	/// Parameters of a select: name and value.
	/// </summary>
	public class ParameterCollection : Dictionary<string, object>
	{
	}

	/// <summary>
	/// Runs selects over the connection it is given.
	/// </summary>
	public class DBLib
	{
		private OracleConnection mConnection;

		public DBLib( OracleConnection aConnection )
		{
			mConnection = aConnection;
		}

		/// <summary>
		/// aParameters (null: none) are bound by name.
		/// </summary>
		public DataTable GetDataTable( string aSelect, ParameterCollection aParameters )
		{
			DataTable dt = new DataTable();
			using( OracleCommand cmd = new OracleCommand( aSelect, mConnection ) )
			using( OracleDataAdapter da = new OracleDataAdapter( cmd ) )
			{
				if( aParameters != null )
					foreach( KeyValuePair<string, object> param in aParameters )
						cmd.Parameters.Add( param.Key, param.Value );
				da.Fill( dt );
			}
			return dt;
		}
	}
}
