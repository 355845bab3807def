/*
 * Caches query results in the ASP.NET application cache so later calls reuse them until they
 * expire. The instance overloads store a DataTable or DataSet under the name given to the
 * constructor, and the generic static overload stores a mapped list under a caller key. On a miss,
 * each of them runs its query through a SelectData method, using DBLib or an Oracle connection.
 * Entries get an absolute expiration with no sliding renewal. Misses are filled without a lock, so
 * requests that miss at the same time may each run the query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Caching;
using cz.belletix.db;
using Oracle.DataAccess.Client;
using RM;
using Utils.Interfaces;

namespace cz.belletix.isor.Utils
{
  /// <summary>
  ///  Only for DBLib and Oracle connections only. Use CacheDb(string cacheItemName)
  ///  in other cases
  /// </summary>
  public class CacheDb
  {
    /// <summary>
    /// Minutes until entries from the DBLib overloads expire; the DataSet overload takes its own
    /// count.
    /// </summary>
    public const int Expiration = 20;
    /// <summary>
    /// Every instance GetData overload uses this key, and the cast on read expects the entry stored
    /// by the same overload kind.
    /// </summary>
    private readonly string mCacheItemName;

    public CacheDb( string cacheItemName)
    {
      mCacheItemName =cacheItemName;
    }
    public static DataTable SelectData(DBLib DB, string selectString, ParameterCollection paramColl)
    {
      return DB.GetDataTable(selectString, paramColl);
    }
    public DataTable GetData(DBLib DB, string selectString, ParameterCollection paramColl)
    {
      DataTable resTable = (DataTable)HttpContext.Current.Cache.Get(mCacheItemName);
      if (resTable == null)
      {
        resTable = SelectData(DB, selectString, paramColl);
        // Cache.Add does not replace an entry that is already present, so if two requests miss
        // together, the first stored table stays cached and this request returns its own copy.
        HttpContext.Current.Cache.Add(mCacheItemName,
          resTable,
          null,
          DateTime.Now.AddMinutes(Expiration),
          System.Web.Caching.Cache.NoSlidingExpiration,
          System.Web.Caching.CacheItemPriority.Normal,
          null);
      }
      return resTable;
    }
    public DataTable GetData(DBLib DB, string selectString)
    {
      return GetData(DB, selectString, null);
    } 
    /// <param name="key">A unique identifier for cache data</param>
    public static List<T> GetData<T>(string key, DBLib db, string selectString, ParameterCollection paramColl, Func<DataRow, T> transformItem, Func<List<T>, List<T>> transformResult)
    {
      List<T> resList = (List<T>)HttpContext.Current.Cache.Get(key);
      if (resList == null) {
        DataTable resTable = SelectData(db, selectString, paramColl);
        // With no transformItem the list stays null, so nothing is cached, null is returned and
        // every call queries again.
        if(transformItem != null) resList = resTable.Rows.Cast<DataRow>().Select(dr => transformItem(dr)).ToList();
        if (resList != null) {
          // The cached list is already transformed, so later hits skip both transforms.
          if(transformResult != null) resList = transformResult(resList);
          HttpContext.Current.Cache.Add(key,
            resList,
            null,
            DateTime.Now.AddMinutes(Expiration),
            System.Web.Caching.Cache.NoSlidingExpiration,
            System.Web.Caching.CacheItemPriority.Normal,
            null);
        }
      }
      return resList;
    }
    public DataSet GetData(IUserIdentity userIdentity, OracleConnection con, string selectString, int expiration)
    {
      return GetData(userIdentity, con, selectString, CommandType.Text, expiration);
    }
    public DataSet GetData(IUserIdentity userIdentity, OracleConnection con, string selectString, CommandType ctSelectType, int expiration)
    {
      DataSet resDS = (DataSet)HttpContext.Current.Cache.Get(mCacheItemName);
      if (resDS == null)
      {
        resDS = SelectData(userIdentity, con, selectString, ctSelectType);
        HttpContext.Current.Cache.Add(mCacheItemName,
          resDS,
          null,
          DateTime.Now.AddMinutes(expiration),
          System.Web.Caching.Cache.NoSlidingExpiration,
          System.Web.Caching.CacheItemPriority.Normal,
          null);
      }
      return resDS;
    }
    public static DataSet SelectData(IUserIdentity userIdentity, OracleConnection con, string selectString)
    {
      return SelectData(userIdentity, con, selectString, CommandType.Text);
    }
    public static DataSet SelectData(IUserIdentity userIdentity, OracleConnection con, string selectString, CommandType ctSelectType)
    {
      OracleCommandEx osSelectCommand = null;
      OracleDataAdapterEx oda = null;
      try
      {
        switch (ctSelectType)
        {          
          case CommandType.Text:
            osSelectCommand = new OracleCommandEx(userIdentity, selectString, con);
            osSelectCommand.CommandType = CommandType.Text;
            oda = new OracleDataAdapterEx(osSelectCommand);
            DataSet ds = new DataSet();
            oda.Fill(ds);
            return ds;
          case CommandType.StoredProcedure:
            osSelectCommand = new OracleCommandEx(userIdentity, selectString, con);
            osSelectCommand.CommandType = CommandType.StoredProcedure;
            // The procedure must expose an output REF CURSOR named aCur; Fill reads its rows into
            // the DataSet.
            osSelectCommand.Parameters.Add("aCur", Oracle.DataAccess.Client.OracleDbType.RefCursor, System.Data.ParameterDirection.Output);
            oda = new OracleDataAdapterEx(osSelectCommand);
            DataSet ds2 = new DataSet();
            oda.Fill(ds2);
            return ds2;          
          default:
            // Other CommandType values, such as TableDirect, are rejected.
            throw new NotSupportedException(String.Format("The option '{0}' is not supported here!", ctSelectType));
        }
      }
      finally
      {
        // The command and adapter are released on success and on failure; the connection is not
        // disposed here and stays with the caller.
        if (osSelectCommand!=null)
          osSelectCommand.Dispose();
        if(oda!=null)
          oda.Dispose();
      }
    }    
  } 
}
