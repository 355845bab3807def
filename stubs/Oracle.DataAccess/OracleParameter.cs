// Stand-in for Oracle.DataAccess (Oracle can't be had here): parameters kept for MariaDB, through MySqlConnector.
using System;
using System.Collections.Generic;
using System.Data;

namespace Oracle.DataAccess.Client
{
	public enum OracleDbType
	{
		Blob, Clob, Date, Int32, Int64, RefCursor, Varchar2
	}

	public class OracleParameter
	{
		public string ParameterName { get; set; }

		public object Value { get; set; }

		public OracleDbType OracleDbType { get; set; }

		public int Size { get; set; }

		public ParameterDirection Direction { get; set; }
	}

	public class OracleParameterCollection : List<OracleParameter>
	{
		public OracleParameter this[ string name ]
		{
			get { return Find( p => p.ParameterName == name ); }
			set { this[ FindIndex( p => p.ParameterName == name ) ] = value; }
		}

		public OracleParameter Add( string name, OracleDbType type, int size, object val, ParameterDirection dir )
		{
			OracleParameter p = new OracleParameter { ParameterName = name, OracleDbType = type, Size = size, Value = val, Direction = dir };
			Add( p );
			return p;
		}

		public OracleParameter Add( string name, OracleDbType type, object val, ParameterDirection dir )
		{
			return Add( name, type, 0, val, dir );
		}

		public OracleParameter Add( string name, OracleDbType type, ParameterDirection dir )
		{
			return Add( name, type, 0, null, dir );
		}

		/// <summary>
		/// The type follows the value.
		/// </summary>
		public OracleParameter Add( string name, object val )
		{
			// Only DateTime, long and int get a type of their own in this stub; any other value,
			// decimal or double included, becomes Varchar2, while Oracle.DataAccess infers a
			// numeric type for those.
			OracleDbType type = val is DateTime ? OracleDbType.Date : val is long ? OracleDbType.Int64 :
				val is int ? OracleDbType.Int32 : OracleDbType.Varchar2;
			return Add( name, type, 0, val, ParameterDirection.Input );
		}
	}
}
