using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;

using Oracle.DataAccess.Client;
using Utils.Interfaces;

namespace Utils.Tests
{
	/// <summary>
	/// A request to the application /app, handed to the library as ASP.NET hands one to a page.
	/// </summary>
	public class TestRequest : SimpleWorkerRequest
	{
		static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

		static TestRequest()
		{
			// The hosting values that Cache and Session need (shared/PLATFORM.md), and Mono's mark of a
			// hosted application, under which the configuration is the application's Web.config.
			AppDomain domain = AppDomain.CurrentDomain;
			domain.SetData( ".appPath", Dir );
			domain.SetData( ".appVPath", "/app" );
			domain.SetData( ".appId", "app" );
			domain.SetData( ".hostingVirtualPath", "/app" );
			domain.SetData( ".hostingInstallDir", Dir );
			domain.SetData( ".:!MonoAspNetHostedApp!:.", "yes" );
		}

		public StringWriter Output;
		bool m_secure;

		TestRequest( string page, string query, StringWriter output, bool secure ) : base( "/app", Dir, page, query, output )
		{
			Output = output;
			m_secure = secure;
		}

		public override bool IsSecure()
		{
			return m_secure;
		}

		public override int GetLocalPort()
		{
			return m_secure ? 443 : base.GetLocalPort();
		}

		public override string MapPath( string path )
		{
			return Path.Combine( Dir, path.StartsWith( "/app" ) ? path.Substring( "/app".Length ).TrimStart( '/' ) : "" );
		}

		/// <summary>
		/// Makes a request of the page current, under cs-CZ, in the given session (null: a new one), over HTTPS
		/// on port 443 when secure.
		/// </summary>
		public static HttpContext Begin( string query = "", HttpSessionStateContainer session = null, string page = "Default.aspx", bool secure = false )
		{
			Czech();
			TestRequest request = new TestRequest( page, query, new StringWriter(), secure );
			HttpContext context = new HttpContext( request );
			SessionStateUtility.AddHttpSessionStateToContext( context, session ?? NewSession() );
			HttpContext.Current = context;
			return context;
		}

		public static HttpSessionStateContainer NewSession()
		{
			return new HttpSessionStateContainer( Guid.NewGuid().ToString(), new SessionStateItemCollection(),
				new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false );
		}

		public static void Czech()
		{
			Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo( "cs-CZ" );
		}

		/// <summary>
		/// The database's connection string: BACKEND_DB, else this machine's MariaDB.
		/// </summary>
		public static OracleConnection OpenDb()
		{
			OracleConnection conn = new OracleConnection( Environment.GetEnvironmentVariable( "BACKEND_DB" )
				?? "Server=localhost;Database=rm;User ID=backend;Password=backend" );
			conn.Open();
			return conn;
		}
	}

	/// <summary>
	/// The calling application's user.
	/// </summary>
	public class TestUser : IUserIdentity
	{
		public int IdUser { get; set; }
		public string ShortName { get { return "user" + IdUser; } }
		public int IdAdminUser { get; set; }
		public string LangCode { get; set; }
		public string AuthName { get; set; }
		public string DisplayName { get { return ShortName; } }
		public string Name { get { return ShortName; } }
	}
}
