<%@ Page Language="C#" %>
<%@ Import Namespace="System.Configuration" %>
<%@ Import Namespace="Oracle.DataAccess.Client" %>
<%@ Import Namespace="cz.belletix.isor.Utils" %>
<%@ Import Namespace="RM" %>
<script runat="server">
	/// <summary>
	/// The application's user; an administrator, so that the commands are audited.
	/// </summary>
	class User : Utils.Interfaces.IUserIdentity
	{
		public int IdUser { get; set; }
		public string ShortName { get { return "example"; } }
		public int IdAdminUser { get; set; }
		public string LangCode { get; set; }
		public string AuthName { get; set; }
		public string DisplayName { get { return ShortName; } }
		public string Name { get { return ShortName; } }
	}

	protected void Page_Load( object sender, EventArgs e )
	{
		string id = Util.GetUrlStringParameter( "Id", "1" );
		AppUrlParameters parameters = new AppUrlParameters();
		parameters.PgUrl = "Default.aspx";
		parameters.AddParameter( "Id", id );
		NavigationStack ns = NavigationStack.GetNS();
		ns.PushOrSetTopUrlWithParams( parameters );
		Util.SetHistory( "Default" + id, "Default.aspx" );

		lblNumber.Text = Format.NumberToString( Format.StringToNumber( Util.GetUrlStringParameter( "Number", "0" ) ) );
		lblDate.Text = Format.DateToStringShort( Format.StringToDate( Util.GetUrlStringParameter( "Date", "1.1.2000" ) ) );
		lblLevel.Text = ns.NestingLevel + " (" + ns.GetTopFullUrl() + ")";
		History history = (History)Session[ History.KEY_HISTORY ];
		for( int i = 0; history.GetHItem( i ) != null; i++ )
			lblHistory.Text += history.GetHItem( i ).pageId + " ";

		string connection = Environment.GetEnvironmentVariable( "BACKEND_DB" ) ?? ConfigurationManager.ConnectionStrings[ "RM" ].ConnectionString;
		User user = new User { IdUser = 1, IdAdminUser = 1 };
		using( OracleConnection conn = new OracleConnection( connection ) )
		{
			conn.Open();
			using( OracleCommandEx cmd = new OracleCommandEx( user, "SELECT IVALUE FROM RM_RCBPARAM WHERE CODE = @aCode", conn ) )
			{
				cmd.Parameters.Add( "aCode", "LOGGING_ORACALL" );
				lblLogging.Text = Util.YesNoString( Convert.ToInt32( cmd.ExecuteScalar() ) == 1 ? Util.dbYes : Util.dbNo );
			}
			grid.DataSource = new CacheDb( "Example.Params" ).GetData( user, conn, "SELECT CODE, IVALUE FROM RM_RCBPARAM", CacheDb.Expiration );
			grid.DataBind();
		}
	}
</script>
<html>
<body>
<form runat="server">
	<p>Číslo: <asp:Label id="lblNumber" runat="server" /></p>
	<p>Datum: <asp:Label id="lblDate" runat="server" /></p>
	<p>Logování volání: <asp:Label id="lblLogging" runat="server" /></p>
	<p>Zanoření: <asp:Label id="lblLevel" runat="server" /></p>
	<p>Historie: <asp:Label id="lblHistory" runat="server" /></p>
	<asp:DataGrid id="grid" runat="server" />
</form>
</body>
</html>
