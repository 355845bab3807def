// Stand-in for Oracle.DataAccess (Oracle can't be had here): Oracle's value types, each over its .NET value.
using System;

namespace Oracle.DataAccess.Types
{
	public struct OracleDate
	{
		public OracleDate( DateTime value ) { Value = value; }
		public DateTime Value { get; }
	}

	public struct OracleTimeStamp
	{
		public OracleTimeStamp( DateTime value ) { Value = value; }
		public DateTime Value { get; }
	}

	public struct OracleTimeStampLTZ
	{
		public OracleTimeStampLTZ( DateTime value ) { Value = value; }
		public DateTime Value { get; }
	}

	public struct OracleTimeStampTZ
	{
		public OracleTimeStampTZ( DateTime value ) { Value = value; }
		public DateTime Value { get; }
	}

	public struct OracleString
	{
		public OracleString( string value ) { Value = value; }
		public string Value { get; }
	}
}
