/*
 * Static helpers for localized text and file paths: strings come from the Utils.res.Resource
 * resources of this assembly, and image paths include the current UI culture name.
 */
using System.Text;

using System.Resources;
using System.Reflection;

using System.Threading;

namespace cz.belletix.isor.Utils
{
	public class Resource
	{
        private static ResourceManager resMan = new ResourceManager("Utils.res.Resource", Assembly.GetExecutingAssembly());

		public static string GetString( string name )
		{
			string txt = resMan.GetString( name );
			// A missing key gives an empty string.
			return txt ?? "";
		}

		public static string GetImagePath(string filename)
		{
            return Util.AppPathWithSlash() + "images/" + Thread.CurrentThread.CurrentUICulture.Name + "/" + filename;
		}

		public static string GetExcelPath(string filename)
		{
			return Util.AppPathWithSlash() + "Excels/" + filename;
		}

    }
}
