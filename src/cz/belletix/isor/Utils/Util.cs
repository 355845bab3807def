/*
 * Static helpers for an ASP.NET Web Forms application. They select and read list and drop-down
 * controls, read request parameters and build server URLs, and convert loosely typed values to
 * numbers or dates with fallbacks. They also emit client-side script blocks through the page's
 * ClientScript manager. An application-wide Hashtable under the "LoggedUsers" key maps session ids
 * to user ids, guarded by a lock on the application state in the two writing methods. SetHistory,
 * ResetHistory and SetHistoryExtra keep a per-session History object and remember the previous
 * page in three session keys between calls. Any text placed inside single-quoted JavaScript
 * literals goes through ConvertStringForJS first.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Threading;
using System.Web.UI;
using System.Globalization;
using System.Data;

namespace cz.belletix.isor.Utils
{
    public class Util
    {
        /// <summary>
        /// Flag values stored in the database; YesNoString compares against them case-sensitively,
        /// so "y" or "n" map to an empty string.
        /// </summary>
        public const String dbYes = "Y";
        public const String dbNo = "N";

        /// <summary>
        /// Name of collection of logged users.
        /// </summary>
        private const String LoggedUsers = "LoggedUsers";

        /// <summary>
        /// Win32 temp-file API used by GetTempPathName; the caller's StringBuilder receives the
        /// generated path.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("Kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int GetTempFileName(String pathName,
                    String prefixString, int unique, System.Text.StringBuilder tempFileName);

        /// <summary>
        /// Main frame URL built from the application root, e.g. an application path of "/isor"
        /// gives "/isor/app/MainFrame.aspx"; SetHistory uses it as the base of the stored full URL.
        /// </summary>
        public static string PgUrl
        {
            get { return AppPathWithSlash() + "app/MainFrame.aspx"; }
        } 
 
        /// <summary>
        /// True only when the browser name reported by the request is one of the two strings tested
        /// and its major version is at least 5; a version of 4 yields false.
        /// </summary>
        public static bool IsSupportedBrowser()
        {
            return ((System.Web.HttpContext.Current.Request.Browser.Browser == "IE" || System.Web.HttpContext.Current.Request.Browser.Browser == "InternetExplorer") && 
                !(System.Web.HttpContext.Current.Request.Browser.MajorVersion < 5));
        }

        /// <summary>
        /// Marks the item whose Value matches; no match leaves the list unchanged. Unlike
        /// SelectItemByValue, other items are not cleared here.
        /// </summary>
        public static void RblSelectItemByValue(RadioButtonList rbl, string val)
        {
            ListItem li = rbl.Items.FindByValue(val);
            if( li != null)
                li.Selected = true;
        }

        /// <summary>
        /// All items are deselected before the match is marked, so exactly one item ends up
        /// selected even in multi-select collections; when nothing matches, the current selection
        /// is left as it was.
        /// </summary>
        public static void SelectItemByValue(ListItemCollection lic, string value)
        {
            ListItem li = lic.FindByValue(value);
            if( li != null){
                foreach (ListItem iCnt in lic)
                    iCnt.Selected = false;
                li.Selected = true;
            }
        }

        /// <summary>
        /// Same as SelectItemByValue but matched on the displayed text; FindByText returns the
        /// first item with that text.
        /// </summary>
        public static void SelectItemByText(ListItemCollection lic, string text)
        {
            ListItem li = lic.FindByText(text);
            if( li != null){
                foreach (ListItem iCnt in lic)
                    iCnt.Selected = false;
                li.Selected = true;
            }
        }

        /// <summary>
        /// Returns the selected item's string Value, or DBNull.Value instead of null when nothing
        /// is selected, so the result can be handed on as a database null.
        /// </summary>
        public static object CbGetSelectedValue(DropDownList cb)
        {
            if(cb.SelectedItem != null)
                return cb.SelectedItem.Value;
            else 
                return DBNull.Value;    
        }

        /// <summary>
        /// Convert.ToInt32 parses the Value with the current culture; an empty or non-numeric Value
        /// throws FormatException. CbGetSelectedInt64Value guards against an empty value, but this
        /// method does not.
        /// </summary>
        public static object CbGetSelectedIntValue(DropDownList cb)
        {
            if(cb.SelectedItem != null)
                return Convert.ToInt32(cb.SelectedItem.Value);
            else 
                return DBNull.Value;    
        }

        /// <summary>
        /// Thin wrapper that forwards to SelectItemByText on the drop-down's item collection.
        /// </summary>
        public static void CbSelectItemByText(DropDownList cb, string text)
        {
            Util.SelectItemByText(cb.Items, text);
        }

        /// <summary>
        /// Converts the value of the specified object to a 64-bit signed integer.
        /// </summary>
        /// <param name="num">The num.</param>
        /// <returns>Returned value is long.MinValue if conversion is unavailable.</returns>
        public static long ConvertObjectToInt64(object num)
        {
            // DBNull.Value.ToString() is empty, so DBNull also yields the long.MinValue sentinel;
            // any other non-numeric input still throws from Convert.ToInt64.
            if (num == null || String.IsNullOrEmpty(num.ToString()))
                return long.MinValue;
            else
                return Convert.ToInt64(num);
        }

        /// <summary>
        /// Converts the value of the specified object to a 64-bit signed integer.
        /// </summary>
        /// <param name="num">The num.</param>
        /// <returns>Returned value is null if conversion is unavailable.</returns>
        public static Int64? ConvertObjectToNullableLong(object num)
        {
            // A null input returns null before conversion. Every other failure returns null
            // through the catch, including format errors, overflow and the InvalidCastException
            // raised for DBNull.
            if (num == null)
                return null;
            else
            {
                try
                {
                    return Convert.ToInt64(num);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Thin wrapper that forwards to SelectItemByValue on the drop-down's item collection.
        /// </summary>
        public static void CbSelectItemByValue(DropDownList cb, string val)
        { 
            Util.SelectItemByValue(cb.Items, val);
        }

        /// <summary>
        /// ApplicationPath is "/" for a root application and "/name" otherwise. The root stays "/",
        /// while "/isor" becomes "/isor/", so relative paths can be appended directly.
        /// </summary>
        public static String AppPathWithSlash()
        {
            string appPath = System.Web.HttpContext.Current.Request.ApplicationPath;
            if (!appPath.EndsWith("/"))
                appPath += "/";
                
            return appPath;
        }

        /// <summary>
        /// Remove(maxLength) keeps the first maxLength characters, e.g. ("abcdef", 3) gives "abc";
        /// text no longer than maxLength is returned as is.
        /// </summary>
        public static String CropString(string text, int maxLength)
        {
            if(text.Length > maxLength)
                return text.Remove(maxLength);
            else
                return text;
        }

        /// <summary>
        /// Method converts special characters to \c and \n
        /// </summary>        
        public static string ConvertStringForJS(string text)
        {
            string[] pairs = new string[] { @"\", @"\\", "\"", "\\\"", "'", @"\'", "\r", @"\r", "\n", @"\n", "<", @"\u003c", "\u2028", @"\u2028", "\u2029", @"\u2029" };
            // Steps by two through the pairs, e.g. It's "ok" becomes It\'s \"ok\".
            for (int i = 0; i < pairs.Length; i = i + 2)
                text = text.Replace(pairs[i], pairs[i + 1]);

            return text;
        }

        /// <summary>
        /// Inserts parser2 into runs that contain no parser1 character. x counts characters since
        /// the last parser1, and parser1 resets it to 0 before the check. Trace for ("abcdef", ' ',
        /// '|', 3): a=1, b=2, c=3, d=4&gt;3 gives "abcd|" and resets; e=1, f=2 gives "abcd|ef". A
        /// break therefore lands after max_length+1 characters.
        /// </summary>
        public static string ParseLongString(string str_in, char parser1, char parser2, int max_length)
        {
            int x = 0;
            string str_out = "";
            for (int i = 0; i < str_in.Length; i++)
            {
                x++;
                if (str_in[i].Equals(parser1))
                    x = 0;
                if (x > max_length)
                {
                    str_out = str_out + str_in[i] + parser2;
                    x = 0;
                }
                else
                    str_out += str_in[i];
            }
            return str_out;
        }

        public static void ParseTextToTable(Table ptab_in, string str_in, char parser)
        {
            // Runs longer than 55 characters without a space get a parser character inserted. The
            // split then treats the inserted and the original parser characters alike, and each
            // piece becomes a one-cell row appended to the table.
            str_in = Util.ParseLongString(str_in,' ',parser, 55);
            string[] pole = str_in.Split(parser);
            for (int i = 0; i < pole.Length; i++)
            {
                TableRow tr = new TableRow();
                TableCell tc = new TableCell();
                tc.Text = pole[i];
                tr.Cells.Add(tc);
                ptab_in.Rows.Add(tr);
            }
        }

        /// <summary>
        /// Uses the same wrapping and splitting as ParseTextToTable but joins the pieces with
        /// "&lt;BR&gt;" into the label text.
        /// </summary>
        public static void ParseTextToLabel(Label plab_in, string str_in, char parser)
        {
            str_in = Util.ParseLongString(str_in, ' ', parser, 55);
            string[] pole = str_in.Split(parser);
            string str_out = "";
            for (int i = 0; i < pole.Length; i++)
            {
                // A separator is added only once str_out is non-empty, so empty leading pieces
                // vanish without leaving extra line breaks.
                if (str_out.Length > 0)
                    str_out += "<BR>";
                str_out += pole[i];
            }
            plab_in.Text = str_out;
        }

        /// <summary>
        /// The alert runs 100 ms after page start. The key "Alert" is per page type, and
        /// RegisterStartupScript ignores a later registration with the same type and key, so only
        /// the first alert of a request is shown.
        /// </summary>
        public static void Alert(System.Web.UI.Page aPage, string aText)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<script language='javascript' type='text/javascript'>");
            // The message is placed inside a single-quoted literal, hence the escaping.
            sb.AppendLine("  var txt = '" + ConvertStringForJS(aText) + "';");
            // setTimeout with a string evaluates it in global scope, which is why txt is declared
            // as a top-level variable.
            sb.AppendLine("  setTimeout('alert(txt)',100)");
            sb.AppendLine("</script>");
            
            aPage.ClientScript.RegisterStartupScript(aPage.GetType(), "Alert", sb.ToString());
        }

        /// <summary>
        /// Overload that always resubmits the form, whatever button the user pressed.
        /// </summary>
        public static void Confirm(System.Web.UI.Page aPage, string aText, string aInputTypeHiddenId)
        {
            Confirm(aPage, aText, aInputTypeHiddenId, false);
        } 

        /// <summary>
        /// The hidden input id is appended to the variable and function names and to the
        /// registration key. This lets several confirms coexist on one page, so the id must contain
        /// only characters valid in JavaScript identifiers. After the dialog closes, the hidden
        /// field holds "1" for OK or "0" for Cancel, and the first form is submitted so the server
        /// reads the answer on postback.
        /// </summary>
        public static void Confirm(System.Web.UI.Page aPage, string aText, string aInputTypeHiddenId, Boolean aSubmitOnlyOK)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<script language='javascript'>");
            sb.AppendFormat("var txtConfirm{0} = '{1}';", aInputTypeHiddenId, ConvertStringForJS(aText));
            sb.AppendFormat("setTimeout('getConfirmResult{0}(txtConfirm{0})',100);", aInputTypeHiddenId);
            sb.AppendFormat("function getConfirmResult{0}(txtPrompt)", aInputTypeHiddenId);
            sb.Append("{");
            sb.Append("var bResul = confirm(txtPrompt);");       
            sb.AppendFormat("var oHidden = document.getElementById('{0}');", aInputTypeHiddenId);
            sb.Append("oHidden.value = (bResul ? '1' : '0');");
            if (aSubmitOnlyOK)
                sb.Append("if (bResul)"); // ak uzivatel stlacil Cancel, nenechaj stranku POST-nut
            // Without the preceding if, the submit runs after either button.
            sb.Append("document.forms[0].submit();");
            sb.Append("}");
            sb.Append("</script>");

            aPage.ClientScript.RegisterStartupScript(aPage.GetType(), "Confirm" + aInputTypeHiddenId, sb.ToString());
        }


        /// <summary>
        /// Registers page-wide script for a calendar popup. f_showcalendar opens Calendar.aspx with
        /// the field's current value and the field id as the return target, and f_closecalendar
        /// closes the popup. The script needs an element with id main_uc and the functions
        /// FindElementPositionLeft and FindElementPositionTop on the page.
        /// </summary>
        public static void SetCalendar(System.Web.UI.Page aPage)
        {
            if (!aPage.ClientScript.IsStartupScriptRegistered("Calendar"))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("<script language='javascript'>");
                sb.AppendLine("  var ret;");
                sb.AppendLine();
                sb.AppendLine("  function f_showcalendar(Id,ArrangeId)");
                sb.AppendLine("  {");
                sb.AppendLine("    var obj = document.getElementById(Id);");
                sb.AppendLine("    var objArrange = document.getElementById(ArrangeId);");
                sb.AppendLine("    var temp = objArrange;");
                sb.AppendLine("    var scrHeight = screen.availHeight;");
                // Screen coordinates of the field: the window position plus the element offset,
                // minus the scroll position of main_uc.
                sb.AppendLine("    var x = window.screenLeft - document.getElementById('main_uc').scrollLeft + FindElementPositionLeft(obj);");
                sb.AppendLine("    var y = window.screenTop - document.getElementById('main_uc').scrollTop + FindElementPositionTop(obj);");
                // If the popup would extend past the available screen height, it is moved 260 px
                // above the field; otherwise it is placed 23 px below. E.g. screen 768, y 500: 800
                // > 768, so y becomes 240.
                sb.AppendLine("    if ((y+300)>scrHeight) y -= 260; else y += 23;");
                sb.AppendLine("    ret = window.open ('Calendar.aspx?date=' + obj.value + '&ret=' + Id ,'Calendar','titlebar=no,scrollbars=no,status=no,toolbar=no,menubar=no,location=no,directories=no,resizable=no,width=250,height=180,left='+x+',top='+y);");
                sb.AppendLine("    ret.focus();");
                sb.AppendLine("    return false;");
                sb.AppendLine("  }");
                sb.AppendLine();
                sb.AppendLine("  function f_closecalendar()");
                sb.AppendLine("  {");
                sb.AppendLine("    if (ret!=null) ret.close();");
                sb.AppendLine("  }");
                sb.AppendLine();
                // Refocusing the main window closes any open calendar popup through the shared ret
                // variable.
                sb.AppendLine("  window.onfocus = f_closecalendar;");
                sb.AppendLine();
                sb.AppendLine("</script>");
            
                aPage.ClientScript.RegisterStartupScript(aPage.GetType(), "CalendarPermanent", sb.ToString());
            }
        }

        /// <summary>
        /// Locks the application state object so concurrent sessions do not interleave their
        /// read-modify-write. A missing table is created, an existing session entry is overwritten
        /// with the new user id, and the table is stored back so a newly created table is kept.
        /// </summary>
        public static void SetSessionLoggedUser(HttpApplicationState app, object sessionId, int idUser)
        {
            lock (app)
            {
                Hashtable loggedUsers = (Hashtable)app[LoggedUsers];

                if (loggedUsers == null)
                {
                    loggedUsers = new Hashtable();
                }

                if (loggedUsers.ContainsKey(sessionId))
                {
                    loggedUsers[sessionId] = idUser;
                }
                else
                {
                    loggedUsers.Add(sessionId, idUser);                
                }

                app[LoggedUsers] = loggedUsers;
            }
            
        }

        /// <summary>
        /// Uses the same lock as SetSessionLoggedUser. Nothing happens when the table or the
        /// session key is absent.
        /// </summary>
        public static void RemoveSessionLoggedUser(HttpApplicationState app, object sessionId)
        {
            lock (app)
            {
                Hashtable loggedUsers = (Hashtable)app[LoggedUsers];

                if (loggedUsers != null)
                {
                    if (loggedUsers.ContainsKey(sessionId))
                        loggedUsers.Remove(sessionId);

                    app[LoggedUsers] = loggedUsers;
                }
            }
        }

        /// <summary>
        /// ContainsValue scans all entries and compares boxed values with Equals, so idUser matches
        /// only entries stored as int, which is what SetSessionLoggedUser stores. A user with
        /// several sessions counts as logged in while any one remains.
        /// </summary>
        public static Boolean IsUserLogged(HttpApplicationState app, int idUser)
        {
            Hashtable loggedUsers = (Hashtable)app[LoggedUsers];
            if (loggedUsers != null)
                return loggedUsers.ContainsValue(idUser);
            else
                return false;
        }

        //
        // GetUrlParameter for "String"
        //
        public static String GetUrlStringParameter(String parName)
        {
            // Returns an empty string when the parameter is absent.
            return GetUrlStringParameter(parName, string.Empty);
        }

        public static String GetUrlStringParameter(String parName, String valDefault)
        {
            // Request.Params merges query string, form fields, cookies and server variables, so a
            // form field or cookie of the same name is also found. An empty value is returned as
            // is, not replaced by the default.
            String val = System.Web.HttpContext.Current.Request.Params[parName];
            if (val != null)
                return val;
            else
                return valDefault;
        }

        //
        // GetUrlParameter for "Int"
        //
        public static Object GetUrlIntParameter(String parName)
        {
            // Returns a boxed int, or null when absent; a present but empty or non-numeric value
            // throws FormatException.
            String val = System.Web.HttpContext.Current.Request.Params[parName];
            if (val != null)
                return Convert.ToInt32(val);
            else
                return null;
        }

        /// <summary>
        /// The default applies only when the parameter is absent; a present value is always
        /// converted and may throw.
        /// </summary>
        public static int GetUrlIntParameter(String parName, int valDefault)
        {
            String val = System.Web.HttpContext.Current.Request.Params[parName];
            if (val != null)
                return Convert.ToInt32(val);
            else
                return valDefault;
        }

        //
        // GetUrlParameter for "Int64"
        //
        public static Object GetUrlInt64Parameter(String parName)
        {
            // Int64 variant of GetUrlIntParameter returning a boxed long or null.
            String val = System.Web.HttpContext.Current.Request.Params[parName];
            if (val != null)
                return Convert.ToInt64(val);
            else
                return null;
        }

        /// <summary>
        /// Server URL including the application path, always ending with a slash.
        /// </summary>
        public static string GetServerAppUrl()
        {
            return GetServerUrl(true);
        }
        
        public static string GetServerUrl(bool aWithApp)
        {
            Int32 port = Convert.ToInt32(System.Web.HttpContext.Current.Request.ServerVariables["SERVER_PORT"]);
            bool secure = System.Web.HttpContext.Current.Request.IsSecureConnection;
            string strReturn = (secure ? @"https://" : @"http://") + System.Web.HttpContext.Current.Request.ServerVariables["SERVER_NAME"];
            if (port != (secure ? 443 : 80)) strReturn += @":" + port.ToString();

            if (aWithApp)
            {
                strReturn += System.Web.HttpContext.Current.Request.ApplicationPath;
            }

            // A root application path of "/" already ends the string; otherwise a slash is added
            // so callers can append relative paths.
            if (strReturn[strReturn.Length - 1] != '/')
                strReturn += "/";

            return strReturn;
        }

        /// <summary>
        /// Nullable counterpart of GetUrlInt64Parameter: absent gives null, and a non-numeric value
        /// throws.
        /// </summary>
        public static Int64? GetUrlLongParameter(String parName)
        {
            String val = System.Web.HttpContext.Current.Request.Params[parName];
            if (val == null)
                return null;
            else
                return Convert.ToInt64(val);
        }

        /// <summary>
        /// Fixed constant date, constructed on each access; IsValid accepts it as an open-ended
        /// upper bound.
        /// </summary>
        public static DateTime MaxDate
        {
            get { return new DateTime(2999, 1, 1); }
        }

        //
        // Vracia hodnot true ak sa aktualny datum nachadza medzi datumami from - to
        // V opacnom povodnom pripade fukcia vracia false
        //

        public static bool IsValid (DateTime from, DateTime to)
        {
		    // Both ends are inclusive and compared with local time; Kind is ignored by DateTime
		    // comparison.
		    DateTime now = DateTime.Now;

            return (from <= now && now <= to);
        }

        public static String YesNoString(String s)
        {
            // Values other than the two flags, including null, give an empty string.
            if (s == Util.dbYes)
                return Resource.GetString("Str_Yes");
            else if (s == Util.dbNo)
                return Resource.GetString("Str_No");
            else
                return String.Empty;
        }

        /// <summary>
        /// A null page leaves the grid's page index untouched. A value that cannot be converted, or
        /// a negative one rejected by the CurrentPageIndex setter, falls into the catch and resets
        /// the grid to page 0.
        /// </summary>
        public static void SetDataGridPage(DataGrid grid, Object page)
        {
            if (page != null)
            {
                try
                {
                    int iPage = Convert.ToInt32(page);
                    grid.CurrentPageIndex = iPage;
                }
                catch
                {
                    grid.CurrentPageIndex = 0;
                }
            }
        }
            
        /// <summary>
        /// Metoda vytvara vnutornu tabulku z datovej-tabulky v argumente na odovzdanie do DataGridu 
        /// </summary>
        /// <param name="dtSource">Vstupna tabulka pri ktorej nemusia fungovat metody DataGridu (napr. existujú duplicitné PK)</param>
        /// <param name="rowFrom">Za by vysledna tabulka napr. zacinala od riadku 15 tak rowFrom = 15</param>
        /// <param name="rowTo">Za by vysledna tabulka napr. koncila na riadku 30 tak rowFrom = 30</param>
        /// <returns>Vracia dtSource ako tabulku z riadkov urcenych parametrami rowFrom a  rowTo. Tuto tabulku existuje mozne bez problemov doplnit do DataGridu</returns>
        public static DataTable SelectFromDataTable(DataTable dtSource, int rowFrom, int rowTo)
        {
            // Clone copies only the schema, so the result starts empty with the same columns.
            // rowFrom and rowTo are 1-based and inclusive, and ImportRow copies values and row
            // state without key checks. E.g. rows 15 to 30 read indexes 14 to 29; with only 20
            // source rows the loop stops after index 19, and a rowFrom beyond the row count yields
            // an empty table.
            DataTable dtResult = dtSource.Clone();
            if (dtSource.Rows.Count > 0)
            {
                for (int index = rowFrom - 1; index <= rowTo - 1; index++)
                {
                    if (index <= dtSource.Rows.Count - 1)
                    {
                        dtResult.ImportRow(dtSource.Rows[index]);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return dtResult;
        }

        public static string GetValueByRegex(string Source, string RegEx)
        {
            string strtemp = string.Empty;
            
            // A new Regex is built on each call. The result is the named group "value" of the
            // first match, e.g. Source "id=42" with pattern id=(?<value>\d+) gives "42". No match,
            // or a pattern without that group, gives an empty string.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(RegEx);

            System.Text.RegularExpressions.Match match = regex.Match(Source);

            if (match.Success)
            {
                strtemp = match.Groups["value"].Value;
            }

            return strtemp;
        }

        /// <param name="dgGrid">Objekt datagrid</param>
        /// <param name="arrstFieldsAndResx">Array, ktorý pozostáva z page-keys a z resx-string-id-s</param>
        public static void AssignDataGridHeaderTexts(DataGrid dgGrid, params String[] arrstFieldsAndResx)
        {
            // Overload that only sets header texts and configures no hyperlink URLs.
            AssignDataGridHeaderTexts(null, null, dgGrid, arrstFieldsAndResx);
        }
        
        /// <summary>
        /// URL field and format string must be given together or both omitted. The params array
        /// alternates field name and resource key, e.g. ("Name", "Str_Name", "Date", "Str_Date").
        /// Hashtable.Add throws on a repeated field name. Every bound or hyperlink column must have
        /// its field in the list, while pairs without a matching column are ignored.
        /// </summary>
        public static void AssignDataGridHeaderTexts(string stNavigateUrlField, string stNavigateUrlFormatString, DataGrid dgGrid, params String[] arrstFieldsAndResx)
        {
            if (stNavigateUrlField != null || stNavigateUrlFormatString != null)
            {
                if (stNavigateUrlField == null || stNavigateUrlFormatString == null)
                {
                    throw new ArgumentException("Inconsistency in URL arguments!");
                }
            }
            // An odd count would leave a field name without a resource key.
            if (arrstFieldsAndResx.Length % 2 != 0)
            {
                throw new ArgumentException("Impair number of names and header text resx-strings cannot be accepted!");
            }
            Hashtable htColumNameTexts = new Hashtable(arrstFieldsAndResx.Length/2);
            for (int iIndex = 0; iIndex < arrstFieldsAndResx.Length; iIndex += 2)
            {
                htColumNameTexts.Add(arrstFieldsAndResx[iIndex], arrstFieldsAndResx[iIndex + 1]);
            }
            HyperLinkColumn hlc;
            BoundColumn bc;
            string stColumnName;
            foreach (DataGridColumn dgColumn in dgGrid.Columns)
            {
                stColumnName = null;
                // The switch matches the exact runtime type name, so a class derived from one of
                // these columns reaches the default branch and throws.
                switch (dgColumn.GetType().Name)
                {
                    case "HyperLinkColumn":
                        hlc = (HyperLinkColumn)dgColumn;
                        stColumnName = hlc.DataTextField;
                        break;
                    case "BoundColumn":
                        bc = (BoundColumn)dgColumn;
                        stColumnName = bc.DataField;
                        break;
                    case "TemplateColumn":
                        // Template columns have no single data field, so they keep their header
                        // text and skip the URL step.
                        continue;
                    default:
                        throw new NotSupportedException(string.Format("The grid column type of '{0}' is not supported here!", dgColumn.GetType().Name));
                }

                if (!htColumNameTexts.ContainsKey(stColumnName))
                {
                    throw new NotSupportedException(string.Format("The column associated with the field '{0}' is not in the given data grid!", stColumnName));
                }
                dgColumn.HeaderText = Resource.GetString((string)htColumNameTexts[stColumnName]);

                // When URL arguments are supplied, every hyperlink column gets the same navigate
                // field and format string.
                if (dgColumn is HyperLinkColumn && stNavigateUrlField != null)
                {
                    hlc = (HyperLinkColumn) dgColumn;
                    hlc.DataNavigateUrlField = stNavigateUrlField;
                    hlc.DataNavigateUrlFormatString = stNavigateUrlFormatString;
                }
            }
        }

        /// <summary>
        /// Metoda kontroluje ci je objekt iny ako null a iny ako Dbnull
        /// </summary>
        /// <param name="oObj"></param>
        /// <returns>
        /// True ak je objekt iny ako null a iny ako DBNull
        /// False ak je objekt null alebo DBNull
        /// </returns>
        public static Boolean NotNull(object oObj)
        {
            // The non-short-circuit & evaluates both operands; this works because "is DBNull" on
            // null is false rather than throwing.
            return (oObj != null & !(oObj is DBNull));
        }
        /// <summary>
        /// obdoba CbGetSelectedIntValue ale pre Int64
        /// </summary>
        /// <param name="cb"></param>
        /// <returns>
        /// Long odpovedajuci legnutej hodnote
        /// DBNull.Value ak nie je legnuta ziadna hodnota 
        /// </returns>
        public static object CbGetSelectedInt64Value(DropDownList cb)
        {
            // An item with an empty value, such as a placeholder entry, also yields DBNull. A
            // non-empty non-numeric value still throws from Convert.ToInt64.
            if (cb.SelectedItem != null && cb.SelectedValue != string.Empty)
                return Convert.ToInt64(cb.SelectedItem.Value);
            else
                return DBNull.Value;    
        }

        /// <summary>
        /// Joins the elements' ToString values with commas, e.g. {1, 2, 3} gives "1,2,3"; a null
        /// array gives an empty string and an empty array also gives "". A null element throws.
        /// </summary>
        public static string ArrOfIDsToString(Object[] arroIDs)
        {
            string stRetVal = null;
            if (arroIDs == null)
            {
                stRetVal = string.Empty;
            } 
            else 
            {
                StringBuilder sb = new StringBuilder();
                for (int iIndex = 0; iIndex < arroIDs.Length; iIndex++)
                { 
                    sb.Append(arroIDs[iIndex].ToString());
                    if (iIndex < arroIDs.Length - 1)
                    {
                        sb.Append(",");
                    }
                }
                stRetVal = sb.ToString();
            }
            return stRetVal;
        }


        /// <summary>
        /// Inverse of ArrOfIDsToString. Null throws and blank input gives an empty array; each
        /// comma-separated piece is trimmed and parsed to a boxed long. "1, 2" gives {1L, 2L},
        /// while "1,,2" throws FormatException on the empty piece. Round-tripping int IDs returns
        /// them as long.
        /// </summary>
        public static object[] StringToArrOfIDs(string stIDs)
        {
            object[] arroRetVal = null;

            if (stIDs == null)
            {
                throw new ArgumentNullException("stIDs", "String with IDs expected!");
            }
            if (stIDs.Trim().Length > 0)
            {
                char[] arrcSeparator = new Char[] {','};
                string[] starrIDs = stIDs.Split(arrcSeparator);
                arroRetVal = new object[starrIDs.Length];
                for (int iIndex = 0; iIndex < starrIDs.Length; iIndex++)
                {
                    arroRetVal[iIndex] = Int64.Parse(starrIDs[iIndex].Trim());
                }
            }
            else
            {
                arroRetVal = new object[0];
            }
            return arroRetVal;
        }

        /// <summary>
        /// Nastavuje focus na dany prvok
        /// </summary>
        /// <param name="pg"></param>
        /// <param name="id"></param>
        public static void Focus(System.Web.UI.Page pg, string id)
        {
            // A startup script runs after the form markup, so the element exists when
            // getElementById runs. The fixed key "Focus" keeps only the first call of a request.
            StringBuilder sb = new StringBuilder();
            sb.Append("<script language='javascript'>");
            sb.Append("document.getElementById('" + id + "').focus()");
            sb.Append("</script>");

            pg.ClientScript.RegisterStartupScript(pg.GetType(), "Focus", sb.ToString());
        }
        public static void FocusControlOnPageLoad(Page page, string ClientID)
        {
            // A client script block is emitted near the top of the form, before the controls
            // exist, so the work is deferred to window.onload, which replaces any handler set
            // earlier. findPos sums offsetTop up the offsetParent chain. Its one-element array is
            // coerced to a number, so the element is scrolled to mid-window, e.g. offset 1200 with
            // innerHeight 800 scrolls to 800.
            page.ClientScript.RegisterClientScriptBlock(page.GetType(), "CtrlFocus", "<script> \r\n\r\n" +
                            "function findPos(obj) {\r\n" +
                            "\tvar curtop = 0;\r\n" +
                            "\tif (obj.offsetParent) {\r\n" +
                            "\t\tdo {\r\n" +
                            "\t\t\tcurtop += obj.offsetTop;\r\n" +
                            "\t\t} while (obj = obj.offsetParent);\r\n" +
                            "\treturn [curtop];\r\n" +
                            "\t}\r\n" +
                            "}\r\n\r\n" +
                            "function ScrollView()\r\n\r\n" +
                            "\t  {\r\n" +
                            "\t\t var el = document.getElementById('" + ClientID + "');\r\n" +
                            "\t\t if (el != null)\r\n"+
                            "\t\t {        \r\n"+
                            "\t\t\twindow.scroll(0, findPos(el) - ( window.innerHeight / 2 ));\r\n" +
                            "\t\t\tel.focus();\r\n" +
                            "\t\t }\r\n" +
                            "\t  }\r\n\r\n" +
                            "\t  window.onload = ScrollView;\r\n\r\n" +
                            "\t  </script>");

        }

        /// <summary>
        /// Vyskakovacie okno
        /// </summary>
        /// <param name="pg"></param>
        /// <param name="stTitle"></param>
        /// <param name="stMessage"></param>
        /// <remarks>Toto pouzit budeme iba v pripade ze 
        ///          radavy nepotvrdia pouzitie window.showmodaldialog</remarks>
        public static void WindowOpen(System.Web.UI.Page pg, string stTitle, string stMessage)
        {
            // Opens a 700x300 window after a 200 ms delay and writes a small HTML document into
            // it. The title goes into TITLE and an H2, the message follows, and an OK button
            // closes the window. Title and message pass through JavaScript variables escaped with
            // ConvertStringForJS, and the message is written as markup, so HTML in stMessage is
            // rendered.
            StringBuilder sb = new StringBuilder();

            sb.Append("<script language='javascript'>");
            sb.AppendFormat("var stWindowOpenTitle = '{0}';", ConvertStringForJS(stTitle));
            sb.AppendFormat("var stWindowOpenMessage = '{0}';", ConvertStringForJS(stMessage));
            sb.AppendFormat("setTimeout('runWindowOpen(stWindowOpenTitle, stWindowOpenMessage)',200);");
            sb.AppendFormat("function runWindowOpen(stTitle, stMessage)");
            // Braces are appended with Append because AppendFormat would read them as format
            // placeholders.
            sb.Append("{");
            sb.AppendFormat("var oDlg = window.open('{0}', {1}, '{2}');", "", "'_blank'", "channelmode=no, directories=no, fullscreen=no, width=700, height=300, left=100, top=200, location=no, menubar=no, resizable=yes, scrollbars=yes, status=yes, titlebar=yes, toolbar=no");
            sb.AppendFormat("var oDlgDoc = oDlg.document;", "");
            sb.AppendFormat("oDlgDoc.write('{0}');", "<HTML>");
            sb.AppendFormat("oDlgDoc.write('{0}');", "<HEAD>");
            sb.AppendFormat("oDlgDoc.write('{0}');", "<TITLE>");
            sb.AppendFormat("oDlgDoc.write({0});", "stTitle");
            // nemozem pouzit title, pretoze to by sme nesplienili uz @1; namiesto toho pouzijem javascriptovu premennu, resp. jej argument...
            sb.AppendFormat("oDlgDoc.write('{0}');", "</TITLE>");
            sb.AppendFormat("oDlgDoc.write('{0}');", "</HEAD>");
            sb.AppendFormat("oDlgDoc.write('{0}');", "<BODY>");
            sb.AppendFormat("oDlgDoc.write('<H2>' + stTitle + '</H2>');", "");
            sb.AppendFormat("oDlgDoc.write({0});", "stMessage");
            sb.AppendFormat("oDlgDoc.write('{0}');", "<BR><BR><BR>");
            // The markup contains quotes, which are escaped to fit the single-quoted literal; the
            // literal still decodes to the same markup.
            sb.AppendFormat("oDlgDoc.write('{0}');", ConvertStringForJS("<DIV align=\"center\">"));
            sb.AppendFormat("oDlgDoc.write('{0}');", ConvertStringForJS("<INPUT type=\"button\" value=\"OK\" onclick=\"javascript:window.close()\" style=\"width:60px\">"));
            sb.AppendFormat("oDlgDoc.write('{0}');", "</DIV>");
            sb.AppendFormat("oDlgDoc.write('{0}');", "</BODY>");
            sb.AppendFormat("oDlgDoc.write('{0}');", "</HTML>");
            sb.Append("}");
            sb.Append("</script>");

            pg.ClientScript.RegisterStartupScript(pg.GetType(), "WindowOpen", sb.ToString());
        }

        /// <summary>
        /// Navigates the current page to the named anchor, e.g. "top" sets location.href to "#top";
        /// the key "JUMP" keeps only the first call per request.
        /// </summary>
        public static void Jump(System.Web.UI.Page pg, string A_Name)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<script language='javascript'>");
            sb.Append("document.location.href='#" + A_Name + "';");
            sb.Append("</script language='javascript'>");

            pg.ClientScript.RegisterStartupScript(pg.GetType(), "JUMP", sb.ToString());
        }

        /// <summary>
        /// Exact negation of NotNull.
        /// </summary>
        public static bool IsNullOrDBNull(object oObj)
        {
            return (oObj == null || oObj is DBNull);
        }

        /// <summary>
        /// Convert.ToInt64(null) returns 0, so null gives 0 here, while DBNull throws
        /// InvalidCastException and gives null. ConvertObjectToNullableLong instead returns null
        /// for null.
        /// </summary>
        public static Int64? GetNullableLong(object hodnota)
        {

            try
            {
                return Convert.ToInt64(hodnota);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Follows GetNullableLong: null gives 0 and DBNull or an unparsable value gives null.
        /// Strings are parsed with the current culture.
        /// </summary>
        public static decimal? GetNullableDecimal(object hodnota)
        {
            try
            {
                return Convert.ToDecimal(hodnota);
            }
            catch
            {
                return null;
            }        
        }

        /// <summary>
        /// Convert.ToDateTime(null) returns DateTime.MinValue, so null gives MinValue, while DBNull
        /// or an unparsable string gives null.
        /// </summary>
        public static DateTime? GetNullableDate(object hodnota)
        {
            try
            {
                return Convert.ToDateTime(hodnota);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Makes the button's click call f_wait with the escaped text; f_wait must be defined on
        /// the page.
        /// </summary>
        public static void WaitText(ImageButton ib, String txtWait)
        {
            ib.Attributes.Add("onclick", "f_wait('" + ConvertStringForJS(txtWait) + "');");
        } 

        /// <summary>
        /// With a unique value of 0 the API both generates a unique name in the temp folder and
        /// creates an empty file there. The 300-character buffer exceeds the MAX_PATH size the API
        /// requires.
        /// </summary>
        public static string GetTempPathName()
        {
            StringBuilder sb = new StringBuilder(300);
            GetTempFileName(System.IO.Path.GetTempPath(),"",0,sb);
            return sb.ToString();
        }

        /// <summary>
        /// Wraps each element in encaps and puts delimiter between elements, e.g. ({1, 2}, ", ",
        /// "'") gives "'1', '2'". An empty array gives an empty string, and a null element throws.
        /// </summary>
        public static string JoinArray<T>(T[] array, string delimiter, string encaps)
        {
            if (encaps == null) encaps = "";

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < array.Length; i++)
            {
                if (i != 0)
                    sb.Append(delimiter);
                sb.Append(encaps + array[i].ToString() + encaps);
            }

            return sb.ToString() ;
        }

        public static string GetImagePath(string filename)
        {
            // Builds a culture-specific image URL, e.g. application "/isor", UI culture "sk-SK",
            // file "logo.gif" gives "/isor/images/sk-SK/logo.gif". The branch avoids a double
            // slash for a root application.
            if (System.Web.HttpContext.Current.Request.ApplicationPath[System.Web.HttpContext.Current.Request.ApplicationPath.Length - 1].Equals('/'))
            {
                return (System.Web.HttpContext.Current.Request.ApplicationPath + "images/" + System.Threading.Thread.CurrentThread.CurrentUICulture.Name + "/" + filename);
            } 
            else 
            {
                return (System.Web.HttpContext.Current.Request.ApplicationPath + "/images/" + System.Threading.Thread.CurrentThread.CurrentUICulture.Name + "/" + filename);
            }
        }

        /// <summary>
        /// MapPath resolves the "~/images/..." virtual path to a disk path; with addCultureSubPath
        /// false the culture folder is left out.
        /// </summary>
        public static string GetImagePhysicalPath(string filename, bool addCultureSubPath = true)
        {
            string lFilename = addCultureSubPath ? string.Format("~/images/{0}/{1}", System.Threading.Thread.CurrentThread.CurrentUICulture.Name, filename) 
                : string.Format("~/images/{0}", filename);

            string lPath = System.Web.HttpContext.Current.Request.MapPath(lFilename);
                return lPath;
        }

        /// <summary>
        /// Vrati PageSize podla configuracie. Inak vrati iDefaultPageSize.
        /// </summary>
        /// <param name="stUserControlClassShortName"></param>
        /// <returns></returns>
        public static int DgGetPageSize(string stUserControlClassShortName, int iDefaultPageSize)
        {
            // The key is "PageSize_" followed by the control name, e.g. "PageSize_UcList". The
            // default is returned when the key is missing or the value fails
            // Format.IsValidUnsignedInteger.
            string stPageSize = ConfigurationManager.AppSettings[String.Format("PageSize_{0}", stUserControlClassShortName)];
            if (stPageSize != null && Format.IsValidUnsignedInteger(stPageSize))
            {
                return int.Parse(stPageSize);
            } else {
                return iDefaultPageSize;
            }
        }

        /// <summary>
        /// Does nothing when the session holds no History. Otherwise it clears all items and stores
        /// the object back under the same key.
        /// </summary>
        public static void ResetHistory()
        {
            HttpContext context = System.Web.HttpContext.Current;
            History history = (History)context.Session[History.KEY_HISTORY];
            if (history == null) return;

            history.RemoveAllHItems();

            context.Session.Add(History.KEY_HISTORY, history);
        }

        /// <summary>
        /// Calls RemoveHItemsAt with the page id and stores the History back; a session without
        /// History is left alone.
        /// </summary>
        public static void SetHistoryExtra(String aPageId)
        {
            HttpContext context = System.Web.HttpContext.Current;
            History history = (History)context.Session[History.KEY_HISTORY];
            if (history == null) return;

            history.RemoveHItemsAt(aPageId);

            context.Session.Add(History.KEY_HISTORY, history);
        }

        /// <summary>
        /// Records navigation for the current page. The previous page id, name and full URL from
        /// the last call get a return URL in the history, and then the current page's values
        /// replace them in session. The previous values must be read before the writes at the end
        /// overwrite them. Nothing happens without a History object in session.
        /// </summary>
        public static void SetHistory(String aPageId, String aPageUrl)
        {
            HttpContext context = System.Web.HttpContext.Current;
            History history = (History)context.Session[History.KEY_HISTORY];
            if (history == null) return;

            // The full URL is the main frame URL plus the raw query string of the current request.
            string fullUrl = PgUrl + '?' + context.Request.ServerVariables["QUERY_STRING"];

            string lastPageId = (string)context.Session[History.KEY_PAGEID];
            string lastPageUrl = (string)context.Session[History.KEY_PAGENAME];
            string lastFullUrl = (string)context.Session[History.KEY_FULLURL];

            if (lastPageId != null && lastPageId != string.Empty)
            {
                string retUrl = string.Empty;

                // A non-empty ReturnUrl parameter takes precedence, but the referrer replaces it
                // when the previous page name is unknown or does not appear in the decoded
                // ReturnUrl. E.g. previous page "Detail.aspx" with a ReturnUrl decoding to
                // "/app/List.aspx?x=1" falls back to the referrer's path and query.
                String strRetUrl = GetUrlStringParameter("ReturnUrl");
                if (strRetUrl != string.Empty)
                {   //keď ReturnUrl je naplnená, treba jej uverit, ak sedi s odkud som prisiel ...
                    retUrl = strRetUrl;
                    // urobit dalsi test navratovej adrese, to ze je definovana nestaci ...
                    Uri referrer = HttpContext.Current.Request.UrlReferrer;
                    if (referrer != null)
                        // ak v strRetUrl nie je niekde prezentovane meno mojho stranku, 
                        // je definovana nekorektne - mozno synonymum k tomu, ze je stranka volana bez parametra,
                        // kde sa meni po navrate obsah -> napr. AddLiability.aspx
                    {
                        if (lastPageUrl == null)
                            retUrl = referrer.PathAndQuery;
                        else
                            if (HttpContext.Current.Server.UrlDecode(retUrl).IndexOf(lastPageUrl) == -1)
                            // pouzijem referrer, je to najblil moznost
                            retUrl = referrer.PathAndQuery;
                    }
                }
                else
                {
                    NavigationStack ns = NavigationStack.GetNS();
                    // IsEmpty is tested first so GetTopPgUrl is not called on an empty stack. The
                    // stack's full URL is used only when its top page matches the previous page;
                    // otherwise the URL saved by the last call is used.
                    if ((!ns.IsEmpty) && (ns.GetTopPgUrl() == lastPageUrl))
                    {
                        retUrl = ns.GetTopFullUrl();
                    }
                    else
                    {
                        retUrl = lastFullUrl;
                    }
                }

                history.InsertParamHItem(lastPageId, retUrl);
            }

            // These keys hold the current page so the next SetHistory call treats it as the
            // previous one.
            context.Session.Add(History.KEY_PAGEID, aPageId);
            context.Session.Add(History.KEY_PAGENAME, aPageUrl);
            context.Session.Add(History.KEY_FULLURL, fullUrl);

            history.InsertHItem(aPageId, ""); // z nemoznosti neulozit aspon neprazdny param vznika neexistujuca dvojica,
            // ktoru je ale pouzivatelom mozne odchytit a navratit do vstupneho bodu aplikacie cez “Continue application”

            context.Session.Add(History.KEY_HISTORY, history);
        }

        /// <summary>
        /// The result is exactly aLength characters including the ellipsis, e.g. ("abcdefgh", 5)
        /// gives "ab...". Longer text therefore needs an aLength of at least 3.
        /// </summary>
        public static string CutString(string aText, int aLength)
        {
            if (aText.Length > aLength)
                return aText.Substring(0, aLength - 3) + "...";
            else
                return aText;
        }

        /// <summary>
        /// Plain truncation without a suffix; text no longer than aLength is returned unchanged.
        /// </summary>
        public static string Substring(string aText, int aLength)
        {
            return aText.Length > aLength ? aText.Substring(0, aLength) : aText;
        }

        public static string GetMaintenanceSubject()
        {
            // Returns the configured maintenance subject, or an empty string when the setting is
            // absent.
            Object os = ConfigurationManager.AppSettings["MaintenanceSubject"];
            if (os != null)
                return os.ToString();
            else
                return string.Empty;
        }

        public static decimal ConvertToDecimalDef(object aNumber, decimal aDecDef)
        {
            // DBNull gives the default. Dots are turned into commas before parsing with the
            // current culture, so with a comma-decimal culture "12.5" becomes "12,5" and parses as
            // 12.5. A null input throws inside the try on ToString and also gives the default.
            if (Convert.IsDBNull(aNumber))
                return aDecDef;
            else
            {
                try
                {
                    return Convert.ToDecimal(aNumber.ToString().Replace(".", ","));
                }
                catch
                {
                    return aDecDef;
                }
            }
        }

        /// <summary>
        /// Null converts to 0 rather than aDef; DBNull or a non-numeric string gives aDef. A double
        /// is rounded to even, e.g. 12.5 gives 12 and 12.7 gives 13.
        /// </summary>
        public static int ConvertToIntDef(object aObject, int aDef)
        {
            try
            {
                return Convert.ToInt32(aObject);
            }
            catch
            {
                return aDef;
            }
        }

        public static bool IsNumeric(string sValue)
        {
            try
            {
                Convert.ToDouble(sValue);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when the parsed value has no fractional part, e.g. "3.0" is true and "3.5" is
        /// false; null parses as 0 and is true.
        /// </summary>
        public static bool IsInteger(string sValue)
        {
            try
            {
                double x = Convert.ToDouble(sValue);
                return (Math.Ceiling(x) == x);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// metoda zisti cisla vsetkych riadkov kde je zaskrtnuty checkbox
        /// PryKey data gridu musi byt číslo
        /// 
        /// </summary>
        /// <param name="dgDataGrid"></param>
        /// <param name="stCheckBoxId"></param>
        /// <returns></returns>
        public static string DgGetCheckedIdToString(DataGrid dgDataGrid, string stCheckBoxId)
        {
            // Every grid item must contain a CheckBox with the given id, and the grid needs
            // DataKeyField set. Items holds only data rows, so ItemIndex lines up with DataKeys.
            // Checked rows give comma-joined keys, e.g. "4,9".
            string stRetVal = string.Empty;
            CheckBox cb; 
            foreach (DataGridItem item in dgDataGrid.Items)
            { 
                cb = (CheckBox) item.FindControl(stCheckBoxId);
                if (cb.Checked)
                {
                    if (stRetVal.Length > 0)
                        stRetVal += ',';
                    stRetVal += dgDataGrid.DataKeys[item.ItemIndex];
                }
            }
            return stRetVal;
        }

        /// <summary>
        /// metoda na zaklade parametra oID najde riadok DataGridu 
        /// pokial tomu tak je tak pomocou return vrati odkaz na riadok
        /// v opacnom pripade vracia null (void)
        /// </summary>
        /// <param name="dgDataGrid"></param>
        /// <param name="oID"></param>
        /// <returns></returns>
        public static DataGridItem DgGetRowWithGivenPrimaryKey(DataGrid dgDataGrid, object oID)
        {
            DataGridItem dgRetVal = null;
            if (dgDataGrid == null)
            {
                throw new ArgumentNullException("dgDataGrid", "A reference to an existing data grid expected!");
            } 
            if (oID == null)
            {
                throw new ArgumentNullException("oID", "Primary key value expected!");
            }

            // find the right row
            foreach (DataGridItem dgItem in dgDataGrid.Items)
            {
            	// Keys and the searched value are compared as trimmed lower-case strings, so key
            	// 42 matches an oID of "42" or 42L. The first match is returned, or null when
            	// there is none.
            	if (dgDataGrid.DataKeys[dgItem.ItemIndex].ToString().ToLower().Trim() == oID.ToString().ToLower().Trim())
                {
                    dgRetVal = dgItem;
                    break;
                }
            }
            return dgRetVal;
        }

        /// <summary>
        /// Metoda ak najde v datagride ten dataritek kde je radiobutton s danym id ozaiacky
        /// ak taky nenajde vracia null (void)
        /// </summary>
        /// <param name="dgDataGrid">DataGrid</param>
        /// <param name="stRadioButtonId">id Checkboxu</param>
        /// <returns></returns>
        public static DataGridItem DgGetRowMarkedWithRadioButton(DataGrid dgDataGrid, string stRadioButtonId)
        {
            DataGridItem dgRetVal = null;

            if (dgDataGrid == null)
            {
                throw new ArgumentNullException("dgDataGrid", "A reference to an existing data grid expected!");
            } 
            if (stRadioButtonId == null)
            {
                throw new ArgumentNullException("stRadioButtonId", "A name for radio buttons elements exptected!");
            }
            
            // Only the first item is checked for a RadioButton; an empty grid skips the check and
            // returns null.
            if (dgDataGrid != null && dgDataGrid.Items.Count > 0 && !(dgDataGrid.Items[0].FindControl(stRadioButtonId) is RadioButton))
            {
                throw new ArgumentException(String.Format("The given data grid does NOT contain a \"radio-button\"-column with the id of '{0}'!", stRadioButtonId), "dgDataGrid");
            }

            // find out the selected-radiobtn-marked row
            RadioButton rbSelected;
            // Returns the first row whose radio button is checked, or null when none is.
            foreach (DataGridItem dgItem in dgDataGrid.Items)
            {
                rbSelected = (RadioButton)dgItem.FindControl(stRadioButtonId);
                if (rbSelected.Checked)
                {
                    dgRetVal = dgItem;
                    break;
                }
            }
            return dgRetVal;
        }

        /// <summary>
        /// Must not be null. Empty counts as valid, and otherwise the text must be exactly 6
        /// characters that Convert.ToInt32 accepts. That parse also allows a leading sign or
        /// surrounding spaces, so "-12345" passes.
        /// </summary>
        public static Boolean IsValidMidasOrNull(string partnerMidas)
        {
            if (partnerMidas.Length == 0)
            return true; //ak je parameter prazdny -> je valid

            if (partnerMidas.Length != 6)
                return false; //ak nema 6 znakov Midas -> nieje valid

            try //ak midas je integer
            {
                int midas = Convert.ToInt32(partnerMidas);
            }
            catch (Exception)
            {
                return false;
            }
            return true; //ak bol midas integer a maz 6 znakov -> je valid
        }

        /// <summary>
        /// Same rule as IsValidMidasOrNull with a length of 7, e.g. "1234567" is valid and "" is
        /// valid.
        /// </summary>
        public static Boolean IsValidTSOrNull(string partnerTS)
        {
            if (partnerTS.Length == 0)
                return true; //ak je parameter prazdny -> je valid

            if (partnerTS.Length != 7) 
                return false; //ak nema 7 znakov TS -> nieje valid

            try //ak TS je integer
            {
                int ts = Convert.ToInt32(partnerTS);
            }
            catch (Exception)
            {
                return false;
            }
            return true; //ak bol TS integer a maz 7 znakov -> je valid
        }

        /// <summary>
        /// Unlike the two methods above, empty input is invalid; exactly 8 characters must parse as
        /// Int32, e.g. "12345678".
        /// </summary>
        public static Boolean IsValidIcNumber(string icNumber)
        {
            if (icNumber.Length != 8)
                return false; //ak neobsahuje 8 znakov -> nieje valid

            try //ak obsahuje same cisla
            {
                int icNum = Convert.ToInt32(icNumber);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts 10 or 11 characters with '/' as the 7th. The six leading characters and the
        /// remaining 3 or 4 must each parse as Int32, e.g. "123456/7890" or "123456/789". The
        /// length check ensures Substring(6, 1) is in range.
        /// </summary>
        public static Boolean IsValidRcNumber(string rcNumber)
        {
            if ((rcNumber.Length != 10) & (rcNumber.Length != 11))
                return false; //ak maz viac ako 11 alebo menej ako 10 -> nieje valid

            if (rcNumber.Substring(6,1) != "/")
                return false; //ak nieje ako 7 znak / -> nieje valid

            try //ak obsahuje same cisla
            {
                int rcNum1 = Convert.ToInt32(rcNumber.Substring(0, 6));
                int rcNum2 = Convert.ToInt32(rcNumber.Substring(7));
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns the appSettings value, or the default only when the key is missing; a present
        /// empty value is returned as "".
        /// </summary>
        public static string GetWebStringParameter(string parName, string valDefault)
        {
            string val = ConfigurationManager.AppSettings[parName];

            if (val != null)
            {
                return val;
            }
            else
            {
                return valDefault;
            }
        }

        /// <summary>
        /// Replaces every dot, e.g. "1.234.5" gives "1,234,5".
        /// </summary>
        public static string ReplacePointByComma(string stVal)
        {
            return stVal.Replace(".",",");
        }

        /// <summary>
        /// Unlike the two-argument CutString, the suffix is added after max_length characters, so
        /// ("abcdef", 3, "...") gives "abc...", longer than max_length.
        /// </summary>
        public static string CutString(string str_in, int max_length, string str_end)
        {
            if (str_in.Length > max_length)
                return str_in.Substring(0, max_length) + str_end;
            else
                return str_in;
        }

        /// <summary>
        /// Used to truncate the fields containing full text in grid
        /// </summary>
        /// <param name="fullText">The text to be displayed in grid</param>
        /// <param name="limit">The max length of field in grid (letters + 3 dots)</param>
        /// <returns>The trimmed text plus 3 dots</returns>
        public static string TextToTab(string fullText, int limit = 23)
        {
            // Keeps limit-4 characters and appends " ...", so the result is exactly limit long.
            // E.g. a 24-character text with the default 23 keeps 19 characters plus 4 equals 23.
            // Longer text needs a limit of at least 4.
            return fullText.Length <= limit ? fullText : fullText.Remove(limit - 4) + " ...";
        }

        /// <summary>
        /// Accent removal, usage example:
        /// string stringWithAccents = "ÁÈÌÓÚÙ»ÏÕŠ«ŽÇåäöøüæøáàéèíìïýòžáèúùòóô?ŤŇĎĚÖÉ";
        /// string stringWithoutAccents = RemoveDiacritics(stringWithAccents);
        /// Note: For ú is interpreted as ù which is ok for our purposes.
        /// </summary>
        public static string RemoveDiacritics(string s)
        {
            // FormD splits accented letters into a base letter plus combining marks, and dropping
            // the NonSpacingMark characters leaves the base letter, e.g. "á" becomes "a". Letters
            // without a decomposition, such as "ø", pass through unchanged.
            s = s.Normalize(System.Text.NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < s.Length; i++)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(s[i]) != System.Globalization.UnicodeCategory.NonSpacingMark)
                    sb.Append(s[i]);
            }
            return (sb.ToString());
        }
    }
}
