// Stand-in for Oracle.DataAccess (Oracle can't be had here): commands run on MariaDB through MySqlConnector.
using System;
using System.Data;

using MySqlConnector;

namespace Oracle.DataAccess.Client
{
	/// <summary>
	/// The text goes to MariaDB unchanged; a StoredProcedure named Pkg.Proc is the procedure Proc
	/// of the database Pkg, its parameters bound by name.
	/// </summary>
	public class OracleCommand : IDisposable
	{
		OracleParameterCollection m_params = new OracleParameterCollection();

		public OracleCommand()
		{
			CommandType = CommandType.Text;
		}

		public OracleCommand( string text, OracleConnection connection ) : this()
		{
			CommandText = text;
			Connection = connection;
		}

		public string CommandText { get; set; }

		public CommandType CommandType { get; set; }

		public OracleConnection Connection { get; set; }

		public OracleParameterCollection Parameters
		{
			get { return m_params; }
		}

		public OracleTransaction Transaction { get; set; }

		/// <summary>
		/// A RefCursor parameter is not handed on: the procedure's own result set stands for it.
		/// </summary>
		internal MySqlCommand CreateMySqlCommand()
		{
			MySqlCommand cmd = new MySqlCommand( CommandText, Connection.m_conn );
			cmd.CommandType = CommandType;
			foreach( OracleParameter p in m_params )
				if( p.OracleDbType != OracleDbType.RefCursor )
					cmd.Parameters.AddWithValue( p.ParameterName, p.Value ?? DBNull.Value );
			return cmd;
		}

		public int ExecuteNonQuery()
		{
			using( MySqlCommand cmd = CreateMySqlCommand() )
				return cmd.ExecuteNonQuery();
		}

		public object ExecuteScalar()
		{
			using( MySqlCommand cmd = CreateMySqlCommand() )
				return cmd.ExecuteScalar();
		}

		/// <summary>
		/// The rows are read at once, so the connection is free again (MariaDB allows one open
		/// reader per connection).
		/// </summary>
		public OracleDataReader ExecuteReader()
		{
			DataTable dt = new DataTable();
			using( MySqlCommand cmd = CreateMySqlCommand() )
			using( MySqlDataReader reader = cmd.ExecuteReader() )
				dt.Load( reader );
			return new OracleDataReader( dt );
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// The rows of an executed command, read from memory.
	/// </summary>
	public class OracleDataReader : IDisposable
	{
		DataTableReader m_reader;

		internal OracleDataReader( DataTable dt )
		{
			m_reader = dt.CreateDataReader();
		}

		public bool Read()
		{
			return m_reader.Read();
		}

		public object this[ int index ]
		{
			get { return m_reader[ index ]; }
		}

		public object this[ string name ]
		{
			get { return m_reader[ name ]; }
		}

		public void Dispose()
		{
			m_reader.Dispose();
		}
	}

	public class OracleDataAdapter : IDisposable
	{
		OracleCommand m_cmd;

		public OracleDataAdapter( OracleCommand command )
		{
			m_cmd = command;
		}

		public int Fill( DataTable dt )
		{
			using( MySqlCommand cmd = m_cmd.CreateMySqlCommand() )
				return new MySqlDataAdapter( cmd ).Fill( dt );
		}

		public int Fill( DataSet ds )
		{
			using( MySqlCommand cmd = m_cmd.CreateMySqlCommand() )
				return new MySqlDataAdapter( cmd ).Fill( ds );
		}

		public int Fill( DataSet ds, string name )
		{
			using( MySqlCommand cmd = m_cmd.CreateMySqlCommand() )
				return new MySqlDataAdapter( cmd ).Fill( ds, name );
		}

		public void Dispose()
		{
		}
	}
}
