/*
 * These tests check what Util and its companion classes keep per request, session and application.
 * AppCache stores values in the request's Cache. AppUrlParameters builds query strings.
 * NavigationStack lives in the session, so TestRequest.Begin with the same session container
 * returns the same stack, and SetHistory writes into the session's History. Logged users are kept
 * in the application state. The last tests read query-string, server and configuration values,
 * including under a secure request.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.SessionState;

using Xunit;

using cz.belletix.isor.Utils;

namespace Utils.Tests
{
	public class RequestTests
	{
		[Fact]
		public void AppCacheAcquiresOnceThenServesFromTheCache()
		{
			HttpContext context = TestRequest.Begin();
			int calls = 0;
			// Every call bumps the counter, so the returned value shows how many times acquire
			// ran.
			Func<string> acquire = () => "v" + ++calls;
			Assert.Equal( "v1", AppCache.Get( "c.a", TimeSpan.FromMinutes( 5 ), acquire ) );
			// The second Get is served from the cache and still gives v1; the new key c.b calls
			// acquire again.
			Assert.Equal( "v1", AppCache.Get( "c.a", TimeSpan.FromMinutes( 5 ), acquire ) );
			Assert.Equal( "v2", AppCache.GetWithAbsoluteExpiration( "c.b", TimeSpan.FromMinutes( 5 ), acquire ) );
			Assert.Equal( "v2", AppCache.GetWithAbsoluteExpiration( "c.b", TimeSpan.FromMinutes( 5 ), acquire ) );
			// A null result is returned but not stored.
			Assert.Null( AppCache.Get<string>( "c.null", TimeSpan.FromMinutes( 5 ), () => null ) );
			Assert.Null( context.Cache[ "c.null" ] );

			AppCache.Set( "c.a", "new", TimeSpan.FromMinutes( 5 ) );
			AppCache.SetWithAbsoluteExpiration( "c.c", "abs", TimeSpan.FromMinutes( 5 ) );
			// A negative absolute expiration means the entry has already expired, so reading it
			// gives null.
			AppCache.SetWithAbsoluteExpiration( "c.gone", "abs", TimeSpan.FromMilliseconds( -1 ) );
			Assert.Equal( "new", context.Cache[ "c.a" ] );
			Assert.Equal( "abs", context.Cache[ "c.c" ] );
			Assert.Null( context.Cache[ "c.gone" ] );

			AppCache.Clear( "c.a" );
			Assert.Null( context.Cache[ "c.a" ] );
			// Every key that matches the predicate is removed.
			AppCache.ClearItems( key => key.StartsWith( "c." ) );
			Assert.Null( context.Cache[ "c.b" ] );
			Assert.Null( context.Cache[ "c.c" ] );

			HttpContext.Current = null;
			// With no current context, nothing is served from the cache, and acquire runs a third
			// time.
			Assert.Equal( "v3", AppCache.Get( "c.a", TimeSpan.FromMinutes( 5 ), acquire ) );
		}

		[Fact]
		public void UrlParametersAreEncodedWithinARequest()
		{
			TestRequest.Begin();
			AppUrlParameters parameters = new AppUrlParameters();
			parameters.PgUrl = "app/Detail.aspx";
			parameters.IdTab = "2";
			parameters.AddParameter( "Name", "a b&c" );
			parameters.AddParameter( "Empty", "" );
			parameters.IdFolderType = "7";
			parameters.FolderTypeCode = "F";
			parameters.ClientSubmitTime = "2020/3/5/14/7/0";
			// The keys come out in alphabetical order. The empty parameter and the folder and
			// submit-time values are left out, and space, & and / are encoded as +, %26 and %2f.
			// Replace makes the check independent of the case of the hex letters.
			Assert.Equal( "IdTab=2&Name=a+b%26c&PgUrl=app%2fDetail.aspx", parameters.GetUrlParamString().Replace( "%2F", "%2f" ) );
			Assert.Equal( "IdTab=2&Name=a b&c&PgUrl=app/Detail.aspx", parameters.GetUrlParamString( false ) );
			// The text, given as year/month/day/hour/minute/second, is read back as a DateTime.
			Assert.Equal( new DateTime( 2020, 3, 5, 14, 7, 0 ), parameters.ClientSubmitTime );

			AppUrlParameters copy = new AppUrlParameters( parameters );
			// The copy keeps every field, and IdFolderType, set as text, reads back as 7.
			Assert.Equal( 7, copy.IdFolderType );
			Assert.Equal( "F", copy.FolderTypeCode );
			Assert.Equal( "2", copy.IdTab );
			Assert.Equal( "", new AppUrlParameters().PgUrl );
		}

		[Fact]
		public void NavigationStackIsKeptInTheSession()
		{
			HttpSessionStateContainer session = TestRequest.NewSession();
			TestRequest.Begin( "", session );
			NavigationStack ns = NavigationStack.GetNS();
			ns.PushUrl( "List.aspx", "List.aspx?p=1" );
			AppUrlParameters parameters = new AppUrlParameters();
			parameters.PgUrl = "Detail.aspx";
			parameters.AddParameter( "Id", "5" );
			// The stack now holds List and Detail, so the depth returned is 2.
			Assert.Equal( 2, ns.PushOrSetTopUrl( parameters ) );
			// The full URL is the application path, app/MainFrame.aspx and the query string of the
			// parameters.
			Assert.Equal( "/app/app/MainFrame.aspx?Id=5&PgUrl=Detail.aspx", ns.GetTopFullUrl() );

			TestRequest.Begin( "", session );
			Assert.Same( ns, NavigationStack.GetNS() );
			// With Detail already on top, the top is replaced and the depth stays 2. The
			// WithParams variant pushes when the query differs (3) and replaces when it is the
			// same (still 3).
			Assert.Equal( 2, ns.PushOrSetTopUrl( "Detail.aspx", "Detail.aspx?Id=6" ) );
			Assert.Equal( 3, ns.PushOrSetTopUrlWithParams( "Detail.aspx", "Detail.aspx?Id=7" ) );
			Assert.Equal( 3, ns.PushOrSetTopUrlWithParams( "Detail.aspx", "Detail.aspx?Id=7" ) );
			// The page name is compared without regard to case.
			Assert.True( ns.OnTopIs( "DETAIL.aspx" ) );
			Assert.Equal( "Detail.aspx", ns.GetTopPgUrl() );
			Assert.Equal( "Detail.aspx?Id=7", ns.GetTopUrlInfo().FullUrl );
			Assert.False( ns.IsOnlyThisPage( "Detail.aspx" ) );
			// Popping Detail.aspx passes over both Detail entries and returns the URL beneath
			// them.
			Assert.Equal( "List.aspx?p=1", ns.PopUrl( "Detail.aspx" ) );
			Assert.Equal( 0, ns.NestingLevel );
			// With no Detail on top, the fallback is returned; a blank fallback throws.
			Assert.Equal( "Home.aspx", ns.PopUrl( "Detail.aspx", "Home.aspx" ) );
			Assert.Throws<InvalidOperationException>( () => ns.PopUrl( "Detail.aspx", " " ) );
			Assert.Equal( "/app/app/MainFrame.aspx?Id=5&PgUrl=Detail.aspx", ns.PopUrl( "Detail.aspx", parameters ) );

			ns.PushUrl( "A.aspx", "A.aspx?x=1" );
			ns.PushUrl( "B.aspx", "B.aspx?Id=5" );
			ns.PushUrl( "B.aspx", "B.aspx?Id=5&y" );
			// Both B entries carry Id 5, as the parameters do, so both go and A's URL is returned.
			// With no such entry left, the second call throws.
			Assert.Equal( "A.aspx?x=1", ns.PopUrlWithParam( "B.aspx", "Id", parameters ) );
			Assert.Throws<InvalidOperationException>( () => ns.PopUrlWithParam( "B.aspx", "Id", parameters ) );

			ns.PushUrl( "A.aspx", "A.aspx?x=1" );
			ns.PushUrl( "B.aspx", "B.aspx?x=2" );
			ns.PushUrl( "C.aspx", "C.aspx?x=3" );
			// A page that is not on the stack gives null; B is found, and the entries above it are
			// cut so that it is on top.
			Assert.Null( ns.FindUrlAndMakeItTop( "D.aspx" ) );
			Assert.Equal( "B.aspx?x=2", ns.FindUrlAndMakeItTop( "B.aspx" ) );
			Assert.Equal( 2, ns.NestingLevel );
			Assert.Equal( "B.aspx?x=2", ns.FindUrlPopItAndCutRest( "B.aspx" ) );
			// Here the top entry is matched by its full URL; when nothing lies beneath it, the
			// default is returned.
			Assert.Equal( "A.aspx?x=1", ns.PopUrlFullUrl( "B.aspx?x=2", null ) );
			Assert.Equal( "Home.aspx", ns.PopUrlFullUrl( "A.aspx?x=1", "Home.aspx" ) );

			ns.PushUrl( "A.aspx", "A.aspx" );
			ns.PushUrl( "B.aspx", "B.aspx" );
			ns.SetTopUrl( "B.aspx?z=1" );
			// Only the top entry, with its new URL, is kept.
			ns.ClearWithoutLast();
			Assert.True( ns.IsOnlyThisPage( "B.aspx" ) );
			Assert.Equal( "B.aspx?z=1", ns.PopUrl() );
			ns.PushUrl( "A.aspx", "A.aspx" );
			ns.SetTopUrl( parameters );
			Assert.Equal( "Detail.aspx", ns.GetTopPgUrl() );
			ns.Clear();
			Assert.True( ns.IsEmpty );
		}

		[Fact]
		public void SetHistoryRecordsThePagesOfTheSession()
		{
			HttpSessionStateContainer session = TestRequest.NewSession();
			HttpContext context = TestRequest.Begin( "Id=1", session );
			Util.SetHistory( "list", "List.aspx" );
			// With no History object in the session, SetHistory records nothing.
			Assert.Null( context.Session[ History.KEY_PAGEID ] );

			History history = new History();
			context.Session[ History.KEY_HISTORY ] = history;
			Util.SetHistory( "list", "List.aspx" );
			// The full URL stored is MainFrame.aspx with the current query string.
			Assert.Equal( "/app/app/MainFrame.aspx?Id=1", context.Session[ History.KEY_FULLURL ] );

			context = TestRequest.Begin( "Id=2", session );
			NavigationStack.GetNS().PushUrl( "List.aspx", "List.aspx?from=ns" );
			Util.SetHistory( "detail", "Detail.aspx" );
			Assert.Equal( "list", history.GetHItem( 0 ).pageId );
			// The previous page's parameter is the full URL at the top of the navigation stack.
			Assert.Equal( "List.aspx?from=ns", history.GetHItem( 0 ).pageParam );
			Assert.Equal( "detail", history.GetHItem( 1 ).pageId );

			context = TestRequest.Begin( "ReturnUrl=Detail.aspx%3fId%3d2", session );
			Util.SetHistory( "edit", "Edit.aspx" );
			// A ReturnUrl in the query, URL-decoded, becomes the previous page's parameter.
			Assert.Equal( "Detail.aspx?Id=2", history.GetHItem( 1 ).pageParam );

			Util.SetHistoryExtra( "detail" );
			// SetHistoryExtra cuts the history back to before "detail", and ResetHistory empties
			// it.
			Assert.Null( history.GetHItem( 1 ) );
			Util.ResetHistory();
			Assert.Null( history.GetHItem( 0 ) );
		}

		[Fact]
		public void ImagePathsFollowTheApplicationAndTheCulture()
		{
			TestRequest.Begin();
			// Image paths go through a folder named for the culture; passing false leaves that
			// folder out.
			Assert.Equal( "/app/images/cs-CZ/a.png", Util.GetImagePath( "a.png" ) );
			Assert.Equal( "/app/images/cs-CZ/a.png", Resource.GetImagePath( "a.png" ) );
			Assert.Equal( "/app/Excels/a.xls", Resource.GetExcelPath( "a.xls" ) );
			Assert.EndsWith( "/images/cs-CZ/a.png", Util.GetImagePhysicalPath( "a.png" ) );
			Assert.EndsWith( "/images/a.png", Util.GetImagePhysicalPath( "a.png", false ) );
		}

		[Fact]
		public void LoggedUsersAreKeptInTheApplicationState()
		{
			HttpApplicationState app = TestRequest.Begin().Application;
			Util.SetSessionLoggedUser( app, "s1", 10 );
			Util.SetSessionLoggedUser( app, "s2", 11 );
			// Each session holds one user, so logging in again on s2 replaces 11 with 12.
			Util.SetSessionLoggedUser( app, "s2", 12 );
			Assert.True( Util.IsUserLogged( app, 10 ) );
			Assert.False( Util.IsUserLogged( app, 11 ) );
			Util.RemoveSessionLoggedUser( app, "s1" );
			Assert.False( Util.IsUserLogged( app, 10 ) );
			Assert.True( Util.IsUserLogged( app, 12 ) );

			// Sessions that log in at the same time on different threads are all kept.
			Parallel.For( 0, 2000, i => Util.SetSessionLoggedUser( app, "p" + i, 1000 + i ) );
			for( int i = 0; i < 2000; i++ )
				Assert.True( Util.IsUserLogged( app, 1000 + i ) );
		}

		[Fact]
		public void RequestAndConfigurationValues()
		{
			TestRequest.Begin( "s=abc&i=12&l=9000000000" );
			Assert.Equal( "abc", Util.GetUrlStringParameter( "s" ) );
			Assert.Equal( "", Util.GetUrlStringParameter( "none" ) );
			Assert.Equal( "d", Util.GetUrlStringParameter( "none", "d" ) );
			Assert.Equal( 12, Util.GetUrlIntParameter( "i" ) );
			// A missing parameter gives null, or the default given; a value that is not a number
			// throws FormatException.
			Assert.Null( Util.GetUrlIntParameter( "none" ) );
			Assert.Equal( 3, Util.GetUrlIntParameter( "none", 3 ) );
			Assert.Equal( 9000000000L, Util.GetUrlInt64Parameter( "l" ) );
			Assert.Equal( 9000000000L, Util.GetUrlLongParameter( "l" ) );
			Assert.Null( Util.GetUrlLongParameter( "none" ) );
			Assert.Throws<FormatException>( () => Util.GetUrlIntParameter( "s" ) );

			string server = "http://" + HttpContext.Current.Request.ServerVariables[ "SERVER_NAME" ];
			Assert.Equal( server + "/app/", Util.GetServerAppUrl() );
			Assert.Equal( server + "/", Util.GetServerUrl( false ) );
			Assert.Equal( "/app/", Util.AppPathWithSlash() );
			Assert.Equal( "/app/app/MainFrame.aspx", Util.PgUrl );
			Assert.False( Util.IsSupportedBrowser() );

			// Grid is configured as 25, as the PageSize_Grid setting read below shows; Bad and
			// None fall back to the default of 10.
			Assert.Equal( 25, Util.DgGetPageSize( "Grid", 10 ) );
			Assert.Equal( 10, Util.DgGetPageSize( "Bad", 10 ) );
			Assert.Equal( 10, Util.DgGetPageSize( "None", 10 ) );
			Assert.Equal( "Odstávka", Util.GetMaintenanceSubject() );
			Assert.Equal( "25", Util.GetWebStringParameter( "PageSize_Grid", "x" ) );
			Assert.Equal( "x", Util.GetWebStringParameter( "None", "x" ) );

			// A secure request turns the scheme of the server URL to https.
			TestRequest.Begin( secure: true );
			Assert.Equal( "https://" + HttpContext.Current.Request.ServerVariables[ "SERVER_NAME" ] + "/app/", Util.GetServerAppUrl() );
		}
	}
}
