using System;
using System.Collections;

namespace cz.belletix.isor.Utils
{
    /// <summary>
    /// Parametry předávané při zobrazení stránky. Stejné pro skupinu záložek.
    /// </summary>
    public class AppUrlParameters : SortedList
    {
        #region Metody

        /// <summary>
        /// Výchozí konstruktor. Vytvoří prázdný seznam.
        /// </summary>
        public AppUrlParameters()
            : base()
        {
        }

        /// <summary>
        /// Konstruktor. Vytvoří kopii daného objektu.
        /// </summary>
        public AppUrlParameters(AppUrlParameters toCopy)
            : base()
        {
            //Provede plytkou kopii orgánu parametrů, která je dostačující
            for (int i = 0; i < toCopy.Count; i++) this.Add(toCopy.GetKey(i), toCopy.GetByIndex(i));
            // The folder type fields and the client time live outside the list, so the key loop above
            // does not carry them and they are copied separately.
            this.mIdFolderType = toCopy.mIdFolderType;
            this.mFolderTypeCode = toCopy.mFolderTypeCode;
            this.mClientTime = toCopy.mClientTime;
        }

        public void AddParameter(string parName, string parValue)
        {
            // Null or empty values are skipped, so they never appear in the URL; a duplicate name
            // throws from the sorted list.
            if (!String.IsNullOrEmpty(parValue))
                base.Add(parName, parValue);
        }

        #endregion //Metody

        //------------------------------------------------
        #region Konstanty

        public const string IdTabIdent = "IdTab";
        public const string PgUrlIdent = "PgUrl";
        public const string IdFolderTypeIdent = "IdFolderType";
        public const string FolderTypeCodeIdent = "FolderTypeCode";
        public const string ClientTimeIdent = "ClientTime";

        #endregion //Konstanty

        //------------------------------------------------
        #region Vlastnosti

        /// <summary>
        /// Strings for URL to show within the pages.
        /// </summary>
        public string IdTab
        {
            // The indexer returns null for a missing key, so an absent tab reads as an empty
            // string.
            get { return this[IdTabIdent] == null ? "" : this[IdTabIdent].ToString(); }
            set { this[IdTabIdent] = value; }
        }

        public string PgUrl
        {
            get { return this[PgUrlIdent] == null ? "" : this[PgUrlIdent].ToString(); }
            set { this[PgUrlIdent] = value; }
        }

        private object mIdFolderType;
        public object IdFolderType
        {
            get { return mIdFolderType; }
            // A non-null value is stored as an int; a value that cannot be converted throws.
            set { mIdFolderType = value == null ? value : Convert.ToInt32(value); }
        }

        private string mFolderTypeCode;
        public string FolderTypeCode
        {
            get { return mFolderTypeCode; }
            set { mFolderTypeCode = value; }
        }

        private object mClientTime;
        public object ClientSubmitTime
        {
            get { return mClientTime; }
            set
            {
                // A null value leaves the previous time unchanged.
                if (value != null)
                {
                    // Expects six slash-separated parts, year/month/day/hour/minute/second, e.g.
                    // "2020/3/5/14/7/0". Fewer parts throw, and an unparsable part becomes 0,
                    // which makes the DateTime constructor throw for year, month or day.
                    string[] parts = value.ToString().Split('/');
                    mClientTime = new DateTime(
                        Format.StringToIntOrDefault(parts[0], 0), Format.StringToIntOrDefault(parts[1], 0),
                        Format.StringToIntOrDefault(parts[2], 0), Format.StringToIntOrDefault(parts[3], 0),
                        Format.StringToIntOrDefault(parts[4], 0), Format.StringToIntOrDefault(parts[5], 0));
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates url paramameters (separated with apersuant) from list of parameters values
        /// </summary>
        /// <returns></returns>
        public string GetUrlParamString()
        {
            return GetUrlParamString(true);
        }

        /// <summary>
        /// Keys come out in sorted order because the base is a SortedList. Encoding needs a current
        /// HttpContext, so the encoded form fails outside a request.
        /// </summary>
        public string GetUrlParamString(bool UrlEncode)
        {
            string urlParams = "";

            for (int idx = 0; idx < Count; idx++)
            {
                object value = GetByIndex(idx);
                // Entries whose value is null are left out, and the ampersand is added only
                // between written pairs.
                if (value != null)
                {
                    if (urlParams.Length > 0) urlParams += '&';
                    urlParams += GetKey(idx) + "=" + (UrlEncode ? System.Web.HttpContext.Current.Server.UrlEncode(value.ToString()) : value.ToString());
                }
            }

            return urlParams;
        }

    }
}
