<%@ Application Language="C#" %>
<script runat="server">
	// Each session keeps its page history.
	void Session_Start( object sender, EventArgs e )
	{
		Session[ cz.belletix.isor.Utils.History.KEY_HISTORY ] = new cz.belletix.isor.Utils.History();
	}
</script>
