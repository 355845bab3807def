/*
 * These tests check Util's helpers for list controls, DataGrids and client scripts under the Czech
 * culture. BoundGrid builds a bound grid of three rows with data keys 10, 20 and 30, whose
 * template column gives each row a check box "cb" and a radio button "rb". The last test runs
 * ScriptPage through the full page lifecycle inside a TestRequest and searches the written HTML
 * for each script the page registered while loading.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Xunit;

using cz.belletix.isor.Utils;

namespace Utils.Tests
{
	public class PageTests
	{
		/// <summary>
		/// A grid row's check box and radio button.
		/// </summary>
		class MarkTemplate : ITemplate
		{
			public void InstantiateIn( Control container )
			{
				container.Controls.Add( new CheckBox { ID = "cb" } );
				container.Controls.Add( new RadioButton { ID = "rb" } );
			}
		}

		static DataGrid BoundGrid()
		{
			DataTable dt = new DataTable();
			dt.Columns.Add( "ID", typeof( int ) );
			dt.Columns.Add( "NAME" );
			for( int i = 1; i <= 3; i++ )
				dt.Rows.Add( i * 10, "n" + i );
			DataGrid grid = new DataGrid { AutoGenerateColumns = false, DataKeyField = "ID", DataSource = dt };
			grid.Columns.Add( new BoundColumn { DataField = "NAME" } );
			grid.Columns.Add( new HyperLinkColumn { DataTextField = "ID" } );
			grid.Columns.Add( new TemplateColumn { ItemTemplate = new MarkTemplate() } );
			grid.DataBind();
			return grid;
		}

		[Fact]
		public void ListAndDropDownHelpersSelectItems()
		{
			TestRequest.Czech();
			RadioButtonList rbl = new RadioButtonList();
			rbl.Items.Add( new ListItem( "A", "1" ) );
			rbl.Items.Add( new ListItem( "B", "2" ) );
			Util.RblSelectItemByValue( rbl, "2" );
			Assert.Equal( "B", rbl.SelectedItem.Text );

			DropDownList cb = new DropDownList();
			// An empty list gives DBNull rather than throwing.
			Assert.Equal( DBNull.Value, Util.CbGetSelectedValue( cb ) );
			Assert.Equal( DBNull.Value, Util.CbGetSelectedIntValue( cb ) );
			cb.Items.Add( new ListItem( "", "" ) );
			cb.Items.Add( new ListItem( "Jedna", "1" ) );
			cb.Items.Add( new ListItem( "Dva", "9000000000" ) );
			// The selected item is the first one, whose value is empty, so the result is DBNull.
			Assert.Equal( DBNull.Value, Util.CbGetSelectedInt64Value( cb ) );
			Util.CbSelectItemByValue( cb, "1" );
			Assert.Equal( 1, Util.CbGetSelectedIntValue( cb ) );
			Util.CbSelectItemByText( cb, "Dva" );
			Assert.Equal( "9000000000", Util.CbGetSelectedValue( cb ) );
			Assert.Equal( 9000000000L, Util.CbGetSelectedInt64Value( cb ) );
			// An unknown value or text leaves the earlier selection, Dva, as it was.
			Util.SelectItemByValue( cb.Items, "none" );
			Util.SelectItemByText( cb.Items, "none" );
			Assert.Equal( "Dva", cb.SelectedItem.Text );
			Util.SelectItemByText( cb.Items, "Jedna" );
			Assert.Equal( 1, cb.SelectedIndex );

			Table table = new Table();
			// Each part of the split text becomes a table row.
			Util.ParseTextToTable( table, "a|b", '|' );
			Assert.Equal( 2, table.Rows.Count );
			Assert.Equal( "b", table.Rows[ 1 ].Cells[ 0 ].Text );
			Label label = new Label();
			Util.ParseTextToLabel( label, "a|b", '|' );
			// In a label, the parts are joined with <BR>.
			Assert.Equal( "a<BR>b", label.Text );
			ImageButton button = new ImageButton();
			Util.WaitText( button, "Čekejte'" );
			// The apostrophe is escaped with a backslash inside the f_wait call.
			Assert.Equal( "f_wait('Čekejte\\'');", button.Attributes[ "onclick" ] );
		}

		[Fact]
		public void DataGridHelpersFindMarkedRowsAndSetHeaders()
		{
			TestRequest.Czech();
			DataGrid grid = BoundGrid();
			( (CheckBox)grid.Items[ 0 ].FindControl( "cb" ) ).Checked = true;
			( (CheckBox)grid.Items[ 2 ].FindControl( "cb" ) ).Checked = true;
			// The data keys of the checked rows are joined with commas: rows 0 and 2 give "10,30".
			Assert.Equal( "10,30", Util.DgGetCheckedIdToString( grid, "cb" ) );
			Assert.Null( Util.DgGetRowMarkedWithRadioButton( grid, "rb" ) );
			( (RadioButton)grid.Items[ 1 ].FindControl( "rb" ) ).Checked = true;
			Assert.Same( grid.Items[ 1 ], Util.DgGetRowMarkedWithRadioButton( grid, "rb" ) );
			// Naming the check box where a radio button is expected throws ArgumentException.
			Assert.Throws<ArgumentException>( () => Util.DgGetRowMarkedWithRadioButton( grid, "cb" ) );
			// The key given as text is trimmed and matches 30; 40 matches no row and gives null,
			// and a null key throws.
			Assert.Same( grid.Items[ 2 ], Util.DgGetRowWithGivenPrimaryKey( grid, " 30 " ) );
			Assert.Null( Util.DgGetRowWithGivenPrimaryKey( grid, 40 ) );
			Assert.Throws<ArgumentNullException>( () => Util.DgGetRowWithGivenPrimaryKey( grid, null ) );

			// The arguments pair column data fields with resource keys, which give "Ano" and "Ne"
			// in Czech. This form also sets the navigate-URL format of the hyperlink column bound
			// to ID.
			Util.AssignDataGridHeaderTexts( "ID", "Detail.aspx?Id={0}", grid, "NAME", "Str_Yes", "ID", "Str_No" );
			Assert.Equal( "Ano", grid.Columns[ 0 ].HeaderText );
			Assert.Equal( "Ne", grid.Columns[ 1 ].HeaderText );
			Assert.Equal( "Detail.aspx?Id={0}", ( (HyperLinkColumn)grid.Columns[ 1 ] ).DataNavigateUrlFormatString );
			// This form changes only the header text and leaves the URL format as before.
			Util.AssignDataGridHeaderTexts( grid, "NAME", "Str_No", "ID", "Str_Yes" );
			Assert.Equal( "Ano", grid.Columns[ 1 ].HeaderText );
			Assert.Equal( "Detail.aspx?Id={0}", ( (HyperLinkColumn)grid.Columns[ 1 ] ).DataNavigateUrlFormatString );
			// A field with no resource key throws ArgumentException.
			Assert.Throws<ArgumentException>( () => Util.AssignDataGridHeaderTexts( grid, "NAME" ) );
			Assert.Throws<NotSupportedException>( () => Util.AssignDataGridHeaderTexts( grid, "NAME", "Str_Yes" ) );

			grid.AllowPaging = true;
			// The page index is taken from the text; text that is not a number sets it back to 0.
			Util.SetDataGridPage( grid, "2" );
			Assert.Equal( 2, grid.CurrentPageIndex );
			Util.SetDataGridPage( grid, "x" );
			Assert.Equal( 0, grid.CurrentPageIndex );
		}

		/// <summary>
		/// A page with a form, that registers the library's scripts as it loads.
		/// </summary>
		class ScriptPage : Page
		{
			protected override void OnInit( EventArgs e )
			{
				base.OnInit( e );
				// The form is added in OnInit because the page's registered scripts are written
				// out within the form.
				Controls.Add( new HtmlForm { ID = "form1" } );
			}

			protected override void OnLoad( EventArgs e )
			{
				base.OnLoad( e );
				Util.Alert( this, "Uloženo 'OK'" );
				Util.Confirm( this, "Smazat?", "hdnDelete", true );
				Util.SetCalendar( this );
				Util.Focus( this, "txtName" );
				Util.FocusControlOnPageLoad( this, "txtNote" );
				Util.WindowOpen( this, "Chyba", "Text" );
				Util.Jump( this, "bottom" );
			}
		}

		[Fact]
		public void ClientScriptsReachThePageOutput()
		{
			HttpContext context = TestRequest.Begin();
			new ScriptPage().ProcessRequest( context );
			context.Response.Flush();
			// The response is flushed first so that the HTML reaches the writer of TestRequest,
			// which is reached through the context as its HttpWorkerRequest.
			string html = ( (TestRequest)( (IServiceProvider)context ).GetService( typeof( HttpWorkerRequest ) ) ).Output.ToString();
			// The apostrophes in the message are escaped inside the script string.
			Assert.Contains( "var txt = 'Uloženo \\'OK\\'';", html );
			Assert.Contains( "var txtConfirmhdnDelete = 'Smazat?';", html );
			Assert.Contains( "if (bResul)document.forms[0].submit();", html );
			Assert.Contains( "function f_showcalendar(Id,ArrangeId)", html );
			Assert.Contains( "document.getElementById('txtName').focus()", html );
			Assert.Contains( "var el = document.getElementById('txtNote');", html );
			Assert.Contains( "var stWindowOpenTitle = 'Chyba';", html );
			Assert.Contains( "document.location.href='#bottom';", html );
		}
	}
}
