// Does the web server's part for the example, as xsp4 does not start under this Mono: hosts example/
// in ASP.NET in-process, requests Default.aspx once for each query on the command line, all in one
// session, and prints each page.
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Example
{
	public class Host : MarshalByRefObject
	{
		string mCookie = "";

		public string Get( string aQuery )
		{
			StringWriter output = new StringWriter();
			Request request = new Request( aQuery, output, mCookie );
			HttpRuntime.ProcessRequest( request );
			request.Done.WaitOne();
			mCookie = request.SetCookie ?? mCookie;
			return output.ToString();
		}

		static void Main( string[] args )
		{
			string dir = Path.GetFullPath( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, ".." ) );
			Host host = (Host)ApplicationHost.CreateApplicationHost( typeof( Host ), "/app", dir );
			foreach( string query in args )
				Console.WriteLine( host.Get( query ) );
		}
	}

	/// <summary>
	/// A request for Default.aspx that carries the session's cookie there and back.
	/// </summary>
	class Request : SimpleWorkerRequest
	{
		readonly string mCookie;
		public string SetCookie;
		public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent( false );

		public Request( string aQuery, TextWriter aOutput, string aCookie ) : base( "Default.aspx", aQuery, aOutput )
		{
			mCookie = aCookie;
		}

		public override string GetKnownRequestHeader( int index )
		{
			return index == HeaderCookie ? mCookie : base.GetKnownRequestHeader( index );
		}

		public override void SendKnownResponseHeader( int index, string value )
		{
			if( index == HeaderSetCookie )
				SetCookie = value.Split( ';' )[ 0 ];
		}

		public override void EndOfRequest()
		{
			Done.Set();
		}
	}
}
