/*
 * Keeps a per-session stack of visited pages, where each entry holds a page URL used for matching
 * and a full URL with query string returned for redirects. GetNS is the only way to get an
 * instance from outside the class, and it stores the instance in the ASP.NET session on first use,
 * so all calls in one session share one stack. Push methods add entries, or overwrite the top
 * entry when it is the same page. The Pop and Find methods discard entries for the current page
 * and return the URL to go back to, throwing or falling back when nothing is left.
 */
using System;
using System.Collections;

using System.Web;
using System.Web.SessionState;

namespace cz.belletix.isor.Utils
{
	public class NavigationStack
	{
		/// <summary>
		/// Entry pairing the page URL used for matching with the full URL handed back to callers.
		/// </summary>
		public class UrlInfo
		{
			private string m_stPgUrl;
			private string m_stFullUrl;

			public string PgUrl
			{
				get { return m_stPgUrl; }
				set { m_stPgUrl = value; }
			}
			public string FullUrl
			{
				get { return m_stFullUrl; }
				set { m_stFullUrl = value; }
			}

			public UrlInfo(string stPgUrl, string stFullUrl)
			{
				m_stPgUrl = stPgUrl;
				m_stFullUrl = stFullUrl;

			}
			/// <summary>
			/// The full URL is Util.PgUrl, a question mark and the string from
			/// GetUrlParamString(false), while the page URL is the parameters' own PgUrl.
			/// </summary>
			public UrlInfo(AppUrlParameters auparams)
			{
				m_stPgUrl = auparams.PgUrl;
				m_stFullUrl = Util.PgUrl + "?" + auparams.GetUrlParamString(false);
			}
		}

		private const string sessionKeyNavigationStack = "NavigationStack";

		private Stack m_stack;

		public int NestingLevel
		{
			get{ return m_stack.Count; }
		}

		public bool IsEmpty
		{
			get{ return (m_stack.Count == 0); }
		}

		/// <summary>
		/// True for an empty stack or a single entry for pageUrl; the comparison is case-sensitive.
		/// </summary>
		public bool IsOnlyThisPage( string pageUrl )
		{
			return (m_stack.Count == 0 || ( m_stack.Count == 1 && ((UrlInfo)m_stack.Peek()).PgUrl == pageUrl ) );
		}

		/// <summary>
		/// Requires a session; the new stack is added to it, so later calls in the same session get
		/// the same instance and see its pushes.
		/// </summary>
		public static NavigationStack GetNS()
		{
			NavigationStack ns = null;
			HttpSessionState s = HttpContext.Current.Session;

			if( s[sessionKeyNavigationStack] != null )
			{
				ns = (NavigationStack)(s[sessionKeyNavigationStack]);
			}
			else
			{
				ns = new NavigationStack();
				s.Add(sessionKeyNavigationStack, ns);
			}

			return ns;
		}

		private NavigationStack()
		{
			m_stack = new Stack();
		}

		public int PushUrl(string stPgUrl, string stFullUrl)
		{
			m_stack.Push(new UrlInfo(stPgUrl, stFullUrl) );
			return(m_stack.Count);
		}

		public int PushUrl(AppUrlParameters auparams)
		{
			m_stack.Push( new UrlInfo( auparams ) );
			return(m_stack.Count);
		}

		public int PushOrSetTopUrl(string stPgUrl, string stFullUrl)
		{
			return PushOrSetTopUrl( new UrlInfo(stPgUrl, stFullUrl ) );
		}

		public int PushOrSetTopUrlWithParams(string stPgUrl, string stFullUrl)
		{
			return PushOrSetTopUrlWithParams( new UrlInfo(stPgUrl, stFullUrl ) );
		}

		public int PushOrSetTopUrl(AppUrlParameters auparams)
		{
			return PushOrSetTopUrl( new UrlInfo( auparams ) );
		}

		public int PushOrSetTopUrlWithParams(AppUrlParameters auparams)
		{
			return PushOrSetTopUrlWithParams( new UrlInfo( auparams ) );
		}

		/// <summary>
		/// Matches on PgUrl: if the top entry is the same page, only its FullUrl is replaced;
		/// otherwise a new entry is pushed. For example, with a.aspx?id=1 on top, setting
		/// a.aspx?id=2 keeps the count and changes the URL.
		/// </summary>
		public int PushOrSetTopUrl(UrlInfo uiUrlToSet)
		{

			if(m_stack.Count > 0 && ((UrlInfo)m_stack.Peek()).PgUrl == uiUrlToSet.PgUrl)
			{
				((UrlInfo)m_stack.Peek()).FullUrl = uiUrlToSet.FullUrl;
			}
			else
			{
				m_stack.Push(uiUrlToSet);
			}
			return(m_stack.Count);

		}

		/// <summary>
		/// Matches on FullUrl, and when they are equal the assignment leaves the value as it was,
		/// so the only effect is that an identical URL is not pushed twice.
		/// </summary>
		public int PushOrSetTopUrlWithParams(UrlInfo uiUrlToSet)
		{
			if(m_stack.Count > 0 && ((UrlInfo)m_stack.Peek()).FullUrl == uiUrlToSet.FullUrl)
			{
				((UrlInfo)m_stack.Peek()).FullUrl = uiUrlToSet.FullUrl;
			}
			else
			{
				m_stack.Push(uiUrlToSet);
			}
			return(m_stack.Count);
		}

		/// <summary>
		/// Peek throws InvalidOperationException on an empty stack; the same holds for the other
		/// top accessors, the SetTopUrl overloads and PopUrl().
		/// </summary>
		public string GetTopFullUrl()
		{
			return(((UrlInfo)m_stack.Peek()).FullUrl);
		}

		public string GetTopPgUrl()
		{
			return(((UrlInfo)m_stack.Peek()).PgUrl);
		}

		public UrlInfo GetTopUrlInfo()
		{
			return((UrlInfo)m_stack.Peek());
		}

		/// <summary>
		/// Unlike the other lookups, this compares case-insensitively and returns false instead of
		/// throwing on an empty stack.
		/// </summary>
		public bool OnTopIs(string stPgUrl)
		{
			return m_stack.Count > 0 && ((UrlInfo)m_stack.Peek()).PgUrl.ToLower() == stPgUrl.ToLower();
		}

		public void SetTopUrl(string stFullUrl)
		{
			((UrlInfo)m_stack.Peek()).FullUrl = stFullUrl;
		}

		public void SetTopUrl(string stPgUrl, string stFullUrl)
		{
			((UrlInfo)m_stack.Peek()).PgUrl = stPgUrl;
			((UrlInfo)m_stack.Peek()).FullUrl = stFullUrl;
		}

		public void SetTopUrl( AppUrlParameters auparams )
		{
			((UrlInfo)m_stack.Peek()).PgUrl = auparams.PgUrl;
			((UrlInfo)m_stack.Peek()).FullUrl = Util.PgUrl + "?" + auparams.GetUrlParamString( false );
		}

		public string PopUrl()
		{
			return(((UrlInfo)m_stack.Pop()).FullUrl);
		}

		public string PopUrl(string stCurrentPgUrl)
		{
			return PopUrl(stCurrentPgUrl, (string)null);
		}

		public string PopUrlFullUrl(string stCurrentPgUrl)
		{
			return PopUrlFullUrl(stCurrentPgUrl, (string)null);
		}

		/// <summary>
		/// aupAlternateUrlParams must not be null even when the stack has entries, because the
		/// fallback is built before anything is popped.
		/// </summary>
		public string PopUrl(string stCurrentPgUrl, AppUrlParameters aupAlternateUrlParams)
		{
			return PopUrl(stCurrentPgUrl, Util.PgUrl + "?" + aupAlternateUrlParams.GetUrlParamString(false));
		}

		/// <summary>
		/// Drops every top entry for the current page, then pops and returns the next one; for
		/// example, stack A,B,B with B on top and current B returns A's full URL and leaves the
		/// stack empty.
		/// </summary>
		public  string PopUrl(string stCurrentPgUrl, string stReturnUrlWhenStackIsEmpty)
		{
			string stReturnUrl = null;
			while(m_stack.Count > 0 && ((UrlInfo)m_stack.Peek()).PgUrl == stCurrentPgUrl)
			{
				m_stack.Pop();
			}
			if(m_stack.Count > 0)
			{
				stReturnUrl = ((UrlInfo)m_stack.Pop()).FullUrl;
			}
			else
			{
				// With nothing left, a non-blank fallback is returned and the stack stays empty; a
				// null or whitespace fallback throws instead.
				if(stReturnUrlWhenStackIsEmpty != null && stReturnUrlWhenStackIsEmpty.Trim().Length > 0)
				{
					stReturnUrl = stReturnUrlWhenStackIsEmpty;
				}
				else
				{
					throw new System.InvalidOperationException( "The URL-navigation stack is empty and no alternative has been given!" );
				}
			}
			return stReturnUrl;
		}

		/// <summary>
		/// Pops this page's entries whose full URL has the parameter name=value. This method
		/// has no fallback and throws on an empty stack.
		/// </summary>
		public string PopUrlWithParam( string aCurrentPgUrl, string aParamName, AppUrlParameters aParams )
		{
			string result = null;
			// Wrapping the URL with & on both sides and turning ? into & lets the first parameter
			// match like the rest; p.aspx?id=5&x=1 becomes &p.aspx&id=5&x=1& and contains &id=5&,
			// while a URL with id=50 does not match.
			string search = "&" + aParamName + "=" + aParams[ aParamName ].ToString() + "&";
			// Only top entries that are both this page and carry the parameter are discarded; the
			// first entry failing either test is popped and returned.
			while( m_stack.Count > 0
				&& ((UrlInfo) m_stack.Peek()).PgUrl == aCurrentPgUrl
				&& ( "&" + ((UrlInfo) m_stack.Peek()).FullUrl.Replace( '?', '&' ) + "&" ).IndexOf( search ) > -1 )
					m_stack.Pop();
			if( m_stack.Count > 0 )
				result = ((UrlInfo) m_stack.Pop()).FullUrl;
			else
				throw new System.InvalidOperationException( "The URL-navigation stack is empty and no alternative has been given!" );
			return result;
		}

		/// <summary>
		/// Same as PopUrl with a fallback, but matches the given value against each entry's FullUrl
		/// instead of its PgUrl.
		/// </summary>
		public  string PopUrlFullUrl(string stCurrentPgUrl, string stReturnUrlWhenStackIsEmpty)
		{
			string stReturnUrl = null;
			while(m_stack.Count > 0 && ((UrlInfo)m_stack.Peek()).FullUrl == stCurrentPgUrl)
			{
				m_stack.Pop();
			}
			if(m_stack.Count > 0)
			{
				stReturnUrl = ((UrlInfo)m_stack.Pop()).FullUrl;
			}
			else
			{
				if(stReturnUrlWhenStackIsEmpty != null && stReturnUrlWhenStackIsEmpty.Trim().Length > 0)
				{
					stReturnUrl = stReturnUrlWhenStackIsEmpty;
				}
				else
				{
					throw new System.InvalidOperationException( "The URL-navigation stack is empty and no alternative has been given!" );
				}
			}
			return stReturnUrl;
		}

		public string FindUrlPopItAndCutRest(string stPgUrl)
		{
			return FindUrlAndCutRest(stPgUrl, false);
		}

		public string FindUrlAndMakeItTop(string stPgUrl)
		{
			return FindUrlAndCutRest(stPgUrl, true);
		}


		/// <summary>
		/// Stack enumeration runs from top to bottom, so the topmost entry for stPgUrl is found;
		/// entries above it are popped, and it is then left on top or popped as well. When the page
		/// is absent nothing changes and null is returned.
		/// </summary>
		private string FindUrlAndCutRest(string stPgUrl, bool bKeepOnTop)
		{
			string stReturnUrl = null;
			foreach(UrlInfo ui in m_stack)
			{
				if(ui.PgUrl == stPgUrl)
				{
					stReturnUrl = ui.FullUrl;
					break;
				}
			}
			if(stReturnUrl != null)
			{
				while(m_stack.Count > 0 && ((UrlInfo)m_stack.Peek()).PgUrl != stPgUrl)
				{
					m_stack.Pop();
				}
				if(m_stack.Count > 0)
				{
					if(bKeepOnTop)
					{
						stReturnUrl = ((UrlInfo)m_stack.Peek()).FullUrl;
					}
					else
					{
						stReturnUrl = ((UrlInfo)m_stack.Pop()).FullUrl;
					}
				}
			}
			return stReturnUrl;
		}

		/// <summary>
		/// Keeps only the top entry; on an empty stack, Pop throws before anything is cleared.
		/// </summary>
		public void ClearWithoutLast()
		{
			object stackHeadObj = m_stack.Pop();
			m_stack.Clear();
			m_stack.Push(stackHeadObj);
		}

		public void Clear()
		{
			m_stack.Clear();
		}

	}
}
