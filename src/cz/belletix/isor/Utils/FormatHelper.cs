using System;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using log4net;

namespace cz.belletix.isor.Utils
{
	/// <summary>
	/// Provides format conversion logic provided a single and
	/// globally defined format.
	/// </summary>
	public class FormatHelper
	{
      private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    // Constants defining varous formatable types
    // Note, that ther may be used in a strigin context (e.g. as parameters to methods) in the easies way
    // BEWARE: these constants may be used also in Oracle stored procedures (see fixed length fields in TBaseLog)
    public const char CharType = 'C';
    public const char DateType = 'D';
    public const char FloatType = 'N';
    public const char IntegerType = 'I';
    public const char UnsignedType = 'U';

    // Name of the globally cached format lists. Used by format controllers.
    public const string cacheItemFormats = "Formats";

    // normalized date format
    // Beware: all known Oracle's date formats (e.g. YYYYMMDD) SHOULD BE subsets of this one!!!
    //
    public const string normalizedDateFormat = "d.M.yyyy H:mm";
    
    public static double ConvertToDoubleOrZero(object o) {
      double res = 0.0;
      try {
        res = Convert.ToDouble(o);
      } catch {
        res = 0.0;
      }
      return res;
    }

   /// <summary>
    /// dd.MM.yyyy
    /// </summary>
    public static bool IsValidDateInFormat(string date)
    {
            // Exactly 10 characters with dots at indexes 2 and 5. The DateTime constructor then
            // rejects impossible dates such as 31.02.2021.
            if(date.Length != 10) // dd.MM.yyyy
            {
                return false;
            }
            else if (date.Substring(2, 1) != "." || date.Substring(5, 1) != ".")
            {
                return false;
            }
            else 
            {
                try
                {
                    string[] DMY = date.Split(new char[] { '.' });
                    DateTime test = new DateTime(Convert.ToInt32(DMY[2]), Convert.ToInt32(DMY[1]), Convert.ToInt32(DMY[0]));
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
    }

    public static String DateToStringFix(DateTime date, string stFormatString) {
        return date.ToString(stFormatString);
    }

    public static Decimal DateToDecimalTime(DateTime date) {
			// Fractional hours, milliseconds dropped: 14:07:30 gives 14 + 7/60 + 30/3600 = 14.125.
			return  date.TimeOfDay.Hours + (date.TimeOfDay.Minutes / 60m) + (date.TimeOfDay.Seconds / 3600m);
    }

    public static Boolean IsValidPhoneNumber(String aNumber) {
      // Optional leading '+', then digit groups each followed by an optional single '-' and any
      // whitespace, ending in a digit. "+420 123-456" matches. Null throws ArgumentNullException.
      return Regex.IsMatch(aNumber, "^[+]?\\d+((-\\s*|\\s+)\\d+)*$");
    }

    /// <returns>Converts string to int. If the string is empty, then returns DBNull.Value</returns>
    public static object StringToIntOrDbNull(string number) {
        try {
            if (number.Length > 0)
                return Convert.ToInt32(number);
            else
                return DBNull.Value;
        } catch (Exception e) {
            // The rethrow adds the input to the message. A null input also lands here, as its
            // NullReferenceException is wrapped.
            throw new Exception(String.Format("{0} inputString:'{1}'",e.Message,number), e);
        }
    }

    /// <summary>
    /// Verifies if the given string represents an integal number
    /// </summary>
    public static bool IsValidInteger(string number) {
      try
      {
        // Surrounding whitespace is accepted. A null string converts to 0, so null counts as
        // valid.
        Convert.ToInt32(number);
      }
      catch (ArgumentException)
      {
        return false;
      }
      catch (FormatException)
      {
        return false;
      }
      catch (OverflowException)
      {
        return false;
      }
      return true;
    }

    public static bool IsValidUnsignedInteger(string number) {
      try {
        // A negative number overflows UInt32 and returns false.
        Convert.ToUInt32(number);
      } catch (ArgumentException) {
        return false;
      } catch (FormatException) {
        return false;
      } catch (OverflowException) {
        return false;
      }
      return true;
    }

    public static bool GetValidIdentNumber(string number, out string validIdentNumber) {
        // Null input throws. On failure the out value still holds the trimmed input. Empty input
        // fails conversion and returns false.
        validIdentNumber = number.Trim();
        if (!IsValidUnsignedInteger(validIdentNumber))
            return false;
        if (validIdentNumber.Length > 8)
            return false;
        // " 123456 " becomes "00123456"; nine digits were already rejected above.
        while (validIdentNumber.Length < 8) {
            validIdentNumber = "0" + validIdentNumber;
        }
        return true;
    }

    #region Tools: convert from number to string / normalize string according to given type
    /// <summary>
    /// see https://en.wikibooks.org/wiki/Algorithm_Implementation/Miscellaneous/Roman_numerals
    /// </summary>
    public static string GetRomanNumber(int val)
    {
        // Indexed [digit - 1, column], with columns for thousands, hundreds, tens and units. The
        // thousands column holds only 1–3; 0 and negative values give an empty string.
        string[,] table = {
              {"M","C","X","I"},
              {"MM","CC","XX","II"},
              {"MMM","CCC","XXX","III"},
              {"","CD","XL","IV"},
              {"","D","L","V"},
              {"","DC","LX","VI"},
              {"","DCC","LXX","VII"},
              {"","DCCC","LXXX","VIII"},
              {"","CM","XC","IX"}};

        StringBuilder sb = new StringBuilder(15);
        for (int cnt = 0; cnt < 4; cnt++)
        {
            // power10 runs 1000, 100, 10, 1; 1994 yields M, CM, XC, IV, i.e. MCMXCIV.
            int power10 = Convert.ToInt32(Math.Pow(10, (3 - cnt)));
            int number = val / power10;
            val -= (number * power10);
            if (number > 0)
                sb.Append(table[number - 1, cnt]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// 26 -> 'z', 27 -> 'aa', 52 -> 'zz' etc...
    /// </summary>
    public static string GetNumberToAlphaNS(int val) {
        string[] chars = new string[] {"a","b","c","d","e","f","g","h","i","j","k","l","m","n","o","p","q","r","s","t","u","v","w","x","y","z"};
        StringBuilder sb = new StringBuilder(15);
        int remainder;
        // val must be at least 1, since 0 gives remainder -1 and an invalid index. 27 gives count
        // 1 and remainder 0, so "aa"; 53 gives "aaa".
        int count = Math.DivRem(val - 1, chars.Length, out remainder);
        for (int i = 0; i <= count; i++)
            sb.Append(chars[remainder]);
        return sb.ToString();
    }

    /// <summary>
    /// Nahradi anglicke uvozovky za ceske a zajisti spravnou dvojici nahradou za horni
    /// </summary>
    public static string FormatQuotesToCZ(string text) {
        string nt = text;
        // Straight quotes are replaced alternately: the 1st, 3rd and later odd ones become the low
        // „ and the even ones the upper “. For example "a" becomes „a“.
        int i = nt.IndexOf('\"');
        if (i > -1) {
            nt = ReplaceQuotesCZ(nt, i);
            // The search restarts at i because that position no longer holds a straight quote.
            i = nt.IndexOf('\"', i);
            if (i != -1) {
                nt = ReplaceUpperQuotesCZ(nt, i);
                i++;
                while ((i = nt.IndexOf('\"', i)) > -1) {
                    nt = ReplaceQuotesCZ(nt, i);
                    i = nt.IndexOf('\"', i);
                    if (i == -1) {
                        break;
                    }
                    nt = ReplaceUpperQuotesCZ(nt, i);
                    i++;
                }
            }
        }

        // Entity forms are converted after the pairing, so they do not take part in it.
        nt = nt.Replace("&bdquo;", "„").Replace("&ldquo;", "“");
        return nt;
    }

    /// <summary>
    /// Nastavi dolni uvozovku
    /// </summary>
    private static string ReplaceQuotesCZ(string text, int pos) {
        return text.Substring(0, pos) + "„" + text.Substring(pos + 1);
    }

    private static string ReplaceUpperQuotesCZ(string text, int pos) {
        return text.Substring(0, pos) + "“" + text.Substring(pos + 1);
    }

    /// <summary>
    /// Prelozi nechtene nbsp z html a preda stejny nbsp i v pdf. Aby se nezlomilo tam, kam nechci a naopak.
    /// </summary>
    public static string FormatNBSPsForPDF(string text, string[] notAtLineEnd)
    {
      // "&amp;" is decoded last, so "&amp;#32;" becomes a non-breaking space while "&amp;nbsp;"
      // ends as the literal text "&nbsp;".
      string newText = text.Replace("&nbsp;", "\u00A0").Replace("&#32;", "\u00A0")
        .Replace("&amp;#32;", "\u00A0").Replace("&0000032;", "\u00A0")
        .Replace("&gt;", ">").Replace("&apos;", "'")
        .Replace("&amp;", "&");

    //nastaveni zalomeni preposic
        for (int i = 0; i < notAtLineEnd.Length; i++)
            newText = newText.Replace(" " + notAtLineEnd[i] + " ", " " + notAtLineEnd[i] + "\u00A0");

    return newText;
    }

    /// <summary>
    /// translate html entities to Docx/XML
    /// </summary>
    public static string FormatNBSPsForDOCX(string aText)
    {
        return aText.Replace("&nbsp;", "\u00A0").Replace("&#32;", "\u00A0")
          .Replace("&amp;#32;", "\u00A0").Replace("&0000032;", "\u00A0")
          .Replace("&gt;", ">").Replace("&apos;", "'")
          .Replace("&amp;", "&");
    }

    /// <summary>
    /// Prelozi nechtene nbsp z html a preda stejny nbsp i v DOCX, plus odstrani [], kdyz jsou v nazvu parametru misto nazvu hrany
    /// Pri nenalezeni template hran Format.cs a Relation_Edge.cs je volano: Format.FormatNBSPsForDOCXParam( oRow_Edge["EZNACKA_SYS"].ToString()
    /// </summary>
    public static string FormatNBSPsForDOCXParam(string aText)
    {
        // Brackets are removed after the entities are decoded.
        return FormatNBSPsForDOCX(aText).Replace("[", "").Replace("]", "");
    }

    public static float SafeParse(object toParse, float def)
    {
        if (toParse == null)
            return def;
        try
        {
            // Parses with the current culture. DBNull and any unparsable value return def.
            return float.Parse(toParse.ToString());
        }
        catch
        {
            return def;
        }
    }

    /// <summary>
    /// Escape special characters for XML: ampersand (&amp;), left angle bracket (&lt;), right angle bracket (&gt;), 
    /// apostrophe (') and double quote (")
    /// </summary>
    public static String SafeStringForXml(String str)
    {
        // '&' must be escaped first, or the entities added below would be escaped again, e.g. "<"
        // would end as "&amp;lt;".
        str = str.Replace("&", "&amp;");
        str = str.Replace("<", "&lt;");
        str = str.Replace(">", "&gt;");
        str = str.Replace("'", "&apos;");
        str = str.Replace("\"", "&quot;");
        return str;
    }

    /// <summary>
    /// Recover special characters for XML: ampersand (&amp;), left angle bracket (&lt;), right angle bracket (&gt;), 
    /// apostrophe (') and double quote (")
    /// </summary>
    public static String RightInnerXml(String aInnerXml)
    {
        // "&amp;" is decoded last, so text "&amp;lt;" ends as "&lt;", not "<".
        aInnerXml = aInnerXml.Replace("&lt;", "<");
        aInnerXml = aInnerXml.Replace("&gt;", ">");
        aInnerXml = aInnerXml.Replace("&apos;", "'");
        aInnerXml = aInnerXml.Replace("&quot;", "\"");
        aInnerXml = aInnerXml.Replace("&amp;", "&");
        return aInnerXml;
    }

    #endregion
  }
  //-----------------------------------------------------------------------------------

  public class H_Item {

    public string pageId;
    public string pageParam;

    public H_Item() {
    }
  } //H_Item




}
