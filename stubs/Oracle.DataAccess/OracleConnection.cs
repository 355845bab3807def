// Stand-in for Oracle.DataAccess (Oracle can't be had here): the connection is MariaDB's, through MySqlConnector.
using System;

using MySqlConnector;

namespace Oracle.DataAccess.Client
{
	/// <summary>
	/// Connection to MariaDB; the connection string is MySqlConnector's.
	/// </summary>
	public class OracleConnection : IDisposable
	{
		internal MySqlConnection m_conn;

		public OracleConnection( string connectionString )
		{
			m_conn = new MySqlConnection( connectionString );
		}

		public void Open()
		{
			m_conn.Open();
		}

		public void Close()
		{
			m_conn.Close();
		}

		public void Dispose()
		{
			m_conn.Dispose();
		}
	}

	/// <summary>
	/// Only named as the type of OracleCommand.Transaction; nothing here begins one.
	/// </summary>
	public class OracleTransaction
	{
	}
}
