/*
 * Wraps an OracleDataAdapter built on an OracleCommandEx's underlying command, timing each Fill
 * through that wrapper's begin and end fields and then calling its SaveLog; the pre-execution
 * audit is not run here.
 */
using System;
using System.Data;

using Oracle.DataAccess.Client;

namespace RM
{
	public class OracleDataAdapterEx: IDisposable
	{
		OracleCommandEx mCmd;
		OracleDataAdapter m_da = null;

		public OracleDataAdapterEx( OracleCommandEx cmd )
		{
			mCmd = cmd;
			m_da = new OracleDataAdapter( cmd.Command );
		}

		public int Fill(DataTable dt)
		{
			mCmd.mBeginCommand = System.DateTime.Now;
			int ret = m_da.Fill( dt );
			mCmd.mEndCommand = System.DateTime.Now;
			mCmd.SaveLog();
			return ret;
		}

		public int Fill(DataSet ds)
		{
			mCmd.mBeginCommand = System.DateTime.Now;
			int ret = m_da.Fill( ds );
			mCmd.mEndCommand = System.DateTime.Now;
			mCmd.SaveLog();
			return ret;
		}


		public int Fill(DataSet ds, string name)
		{
			mCmd.mBeginCommand = System.DateTime.Now;
			int ret = m_da.Fill( ds, name );
			mCmd.mEndCommand = System.DateTime.Now;
			mCmd.SaveLog();
			return ret;
		}

		public void Dispose()
		{
			// Disposes only the adapter; the OracleCommandEx it was built from stays with the
			// caller.
			m_da.Dispose();
		}
	}
}
