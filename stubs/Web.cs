// Stand-in for the application framework (Welririx.UI.Web): the host page that serves every view, the
// views kept in the session, and the applet bases with their state, control values, commands and windows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public delegate Result EventDelegate(params object[] aArgs);

	/// <summary>
	/// The control that raised the current rule and the control values by ClientID.
	/// </summary>
	public class ViewContext
	{
		public string SourceID;
		public Hashtable ControlValues = new Hashtable();
		public Hashtable Enabled = new Hashtable();
		public Hashtable Visible = new Hashtable();
	}

	/// <summary>
	/// An applet shown on a page; a modal or child view names its parent.
	/// </summary>
	public class View
	{
		public int Id;
		public Applet Applet;
		public string PageUrl;
		public bool Loaded;
		public View Parent;
		public EventDelegate OnClose;
		public string Title;
		public Dictionary<string, string> Tabs = new Dictionary<string, string>();

		public string Url
		{
			get { return (PageUrl.EndsWith(".ascx") ? "Default.aspx" : PageUrl.Replace("~/", "")) + "?view=" + Id; }
		}

		static Dictionary<int, View> Views
		{
			get
			{
				Dictionary<int, View> oViews = HttpContext.Current.Session["Views"] as Dictionary<int, View>;
				if (oViews == null)
					HttpContext.Current.Session["Views"] = oViews = new Dictionary<int, View>();
				return oViews;
			}
		}

		public static View New(Applet oApplet, View oParent)
		{
			int iId = Converter.CastToInt(HttpContext.Current.Session["ViewSeq"]) + 1;
			HttpContext.Current.Session["ViewSeq"] = iId;
			return Views[iId] = new View { Id = iId, Applet = oApplet, Parent = oParent };
		}

		public static View Get(int iId)
		{
			View oView;
			return Views.TryGetValue(iId, out oView) ? oView : null;
		}

		public void Remove()
		{
			Views.Remove(Id);
		}
	}

	/// <summary>
	/// Host page. Default.aspx?applet=&lt;type&gt;[&amp;key=&lt;value&gt;] starts an applet in a new view;
	/// ?view=&lt;id&gt; shows a view: its values are kept by ClientID, InitialLoad runs on its first load, and a
	/// posted Button (or __rule, __src and __arg) raises a rule of the applet.
	/// </summary>
	public class Page : System.Web.UI.Page
	{
		readonly List<Command> m_Commands = new List<Command>();
		Result m_Result = Result.Success;
		readonly LiteralControl m_Head = new LiteralControl();
		public View View;

		public Applet Applet { get { return View == null ? null : View.Applet; } }
		public int ViewId { get { return View.Id; } }

		public Result AddCommand(Command oCommand)
		{
			if (oCommand is CmdSetViewTabTitle)
				View.Title = ((CmdSetViewTabTitle)oCommand).Title;
			m_Commands.Add(oCommand);
			return Result.Success;
		}

		public IEnumerable<Control> All(Control oParent = null)
		{
			foreach (Control c in (oParent ?? this).Controls)
			{
				yield return c;
				foreach (Control d in All(c))
					yield return d;
			}
		}

		public string RuleUrl(string sSource, string sRule, object oArg)
		{
			return "?view=" + ViewId + "&__src=" + sSource + "&__rule=" + sRule + "&__arg=" + HttpUtility.UrlEncode(Converter.CastToString(oArg));
		}

		public void LoadTab(string sTabID, string sUrl)
		{
			Control oView = LoadControl(sUrl);
			oView.ID = sTabID + "View";
			All().First(c => c.ID == sTabID).Controls.Add(oView);
		}

		/// <summary>The validation messages of the control.</summary>
		public string ValidationHtml(string sClientID)
		{
			return string.Concat(m_Commands.OfType<CmdSetValidationMsg>().Where(m => m.ControlID == sClientID).Select(m => m.Html));
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Form.Controls.AddAt(0, m_Head);
			string sApplet = Request.QueryString["applet"];
			if (sApplet != null)
			{
				object oKey = Request.QueryString["key"];
				int iKey;
				if (int.TryParse((string)oKey, out iKey))
					oKey = iKey;
				View oView = null;
				Run(() => Applet.Start(sApplet, null, null, oKey == null ? null : new[] { oKey }, out oView));
				if (m_Result.IsSuccess)
					Response.Redirect(oView.Url);
				return;
			}
			View = View.Get(Converter.CastToInt(Request.QueryString["view"]));
			if (View == null)
				return;
			Applet.Page = this;
			if (View.PageUrl.EndsWith(".ascx"))
			{
				Control oView = LoadControl(View.PageUrl);
				oView.ID = "applet";
				Form.Controls.Add(oView);
			}
			foreach (KeyValuePair<string, string> oTab in View.Tabs)
				LoadTab(oTab.Key, oTab.Value);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (View == null)
				return;
			foreach (Control c in All().Where(c => Applet.VContext.Visible[c.ClientID] is bool))
				c.Visible = (bool)Applet.VContext.Visible[c.ClientID];
			Collect(Request.HttpMethod == "POST");
			string sRule = Request["__rule"], sSource = Request["__src"];
			foreach (Button b in All().OfType<Button>().Where(b => Request.Form[b.UniqueID] != null))
			{
				sRule = b.Rule;
				sSource = b.ClientID;
			}
			if (!View.Loaded)
			{
				View.Loaded = true;
				Run(() => Applet.RunInitialLoad());
			}
			if (sRule != null)
			{
				Applet.VContext.SourceID = sSource;
				Run(() => Applet.Raise(sRule, Request["__arg"]));
			}
		}

		void Run(Func<Result> oStep)
		{
			try
			{
				m_Result += oStep();
			}
			catch (Exception ex)
			{
				m_Result += new Result(-1, ResultSeverity.ErrorFatal, (ex.InnerException ?? ex).Message);
			}
		}

		/// <summary>
		/// Takes posted values into the control values; a control seen for the first time starts with its
		/// bound value or its markup, a grid with its state.
		/// </summary>
		void Collect(bool bPosted)
		{
			Hashtable oValues = Applet.VContext.ControlValues;
			foreach (Control c in All())
			{
				string sPosted = bPosted ? Request.Form[c.UniqueID] : null;
				if (c is Grid)
				{
					if (oValues[c.ClientID] == null)
						oValues[c.ClientID] = ((Grid)c).NewState(Applet);
					if (bPosted)
						((GridState)oValues[c.ClientID]).Select(sPosted);
				}
				else if (c is EditBox || c is DropDownBox)
				{
					EditBox oEdit = c as EditBox;
					if (sPosted != null)
						oValues[c.ClientID] = sPosted;
					else if (!oValues.ContainsKey(c.ClientID))
						oValues[c.ClientID] = oEdit == null ? "" : oEdit.Bind == null ? oEdit.Text : Converter.CastToString(Applet.Eval(oEdit.Bind));
				}
			}
		}

		protected virtual string Heading
		{
			get { return ""; }
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			string sHead = Heading;
			if (View != null && Applet.Page == this)
			{
				Collect(false);
				foreach (Control c in All())
				{
					object oValue = Applet.VContext.ControlValues[c.ClientID];
					if (c is EditBox)
						((EditBox)c).Text = Converter.CastToString(oValue);
					if (c is DropDownBox)
						((DropDownBox)c).SelectedValue = Converter.CastToString(oValue);
					if (c is Grid)
						((Grid)c).State = (GridState)oValue;
					if (c.ID != null)
						Applet.VContext.Visible[c.ClientID] = c.Visible;
					if (Applet.VContext.Enabled[c.ClientID] is bool)
						((System.Web.UI.WebControls.WebControl)c).Enabled = (bool)Applet.VContext.Enabled[c.ClientID];
				}
				if (View.Title != null)
					sHead += "<h2 class=\"title\">" + HttpUtility.HtmlEncode(View.Title) + "</h2>";
			}
			sHead += string.Concat(m_Commands.Where(c => !(c is CmdSetValidationMsg)).Select(c => c.Html));
			if (!m_Result.IsSuccess)
				sHead += "<p class=\"error\">" + HttpUtility.HtmlEncode(m_Result.Message) + "</p>";
			m_Head.Text = sHead;
		}
	}

	public class InfoViewerPage : Page
	{
		public string HeaderTitle { get; set; }

		protected override string Heading
		{
			get { return "<h1>" + HttpUtility.HtmlEncode(HeaderTitle) + "</h1>"; }
		}
	}

	/// <summary>
	/// Base of the applets: state values, components, control values, commands, windows and child applets.
	/// </summary>
	public abstract class Applet
	{
		readonly Hashtable m_State = new Hashtable();
		IAccessUser m_User;
		public Page Page;
		public View View;
		public ViewContext VContext = new ViewContext();
		public CompList CompList = new CompList(null);

		public IAccessUser CurrentUser
		{
			get { return m_User; }
			set
			{
				m_User = value;
				CompList = new CompList(value);
			}
		}

		protected string PagePath
		{
			get { return "~"; }
		}

		protected abstract string PageUrl { get; }

		/// <summary>Last part of the applet's namespace: the module of its common IDs and strings.</summary>
		public string Module
		{
			get { return GetType().Namespace.Substring(GetType().Namespace.LastIndexOf('.') + 1); }
		}

		/// <summary>
		/// Creates the named applet in a new view: SetDefaultValues, then the InitView that fits the arguments.
		/// </summary>
		public static Result Start(string sName, View oParent, EventDelegate oOnClose, object[] aArgs, out View oView)
		{
			oView = null;
			Applet oApplet = ServerApplication.NewComponent(sName) as Applet;
			if (oApplet == null)
				return new Result(-1, ResultSeverity.Error, "The applet " + sName + " is not part of this program.");
			oApplet.CurrentUser = oParent == null ? ServerApplication.SignIn() : oParent.Applet.CurrentUser;
			oView = oApplet.View = View.New(oApplet, oParent);
			oView.OnClose = oOnClose;
			aArgs = aArgs ?? new object[0];
			Result result = oApplet.SetDefaultValues();
			MethodInfo oInit = oApplet.GetType().GetMethod("InitView", aArgs.Select(a => a == null ? typeof(object) : a.GetType()).ToArray());
			result += (Result)oInit.Invoke(oApplet, aArgs);
			return result;
		}

		/// <summary>Calls the public rule method of that name with the argument, if any.</summary>
		public Result Raise(string sRule, object oArg)
		{
			MethodInfo oRule = GetType().GetMethod(sRule);
			if (oRule == null)
				return new Result(-1, ResultSeverity.Error, "Unknown rule " + sRule);
			return (Result)oRule.Invoke(this, oRule.GetParameters().Length == 0 ? null : new object[] { oArg == null ? new object[0] : new[] { oArg } });
		}

		/// <summary>Value of a property path whose first part is a component id of CompList.</summary>
		public object Eval(string sPath)
		{
			string[] aParts = sPath.Split('.');
			object o = CompList.GetByID(aParts[0]);
			for (int i = 1; i < aParts.Length && o != null; i++)
				o = o.GetType().GetProperty(aParts[i]).GetValue(o, null);
			return o;
		}

		protected virtual Result SetDefaultValues()
		{
			return Result.Success;
		}

		public virtual Result InitView()
		{
			return Result.Success;
		}

		public virtual Result InitView(object oKey)
		{
			return InitView();
		}

		protected virtual Result InitialLoad()
		{
			return Result.Success;
		}

		internal Result RunInitialLoad()
		{
			return InitialLoad();
		}

		protected virtual void CleanUpStateSettings()
		{
		}

		protected object GetStateValue(string sKey)
		{
			return m_State[sKey];
		}

		protected void SaveStateValue(string sKey, object oValue)
		{
			m_State[sKey] = oValue;
		}

		protected void ClearStateValue(string sKey)
		{
			m_State.Remove(sKey);
		}

		protected object NewComponent(string sTypeName, IAccessUser oUser = null)
		{
			return ServerApplication.NewComponent(sTypeName, oUser ?? CurrentUser);
		}

		protected Control FindControl(string sID)
		{
			return Page.All().FirstOrDefault(c => c.ID == sID);
		}

		string KeyContaining(string sPart)
		{
			return VContext.ControlValues.Keys.Cast<string>().FirstOrDefault(k => sPart != null && k.Contains(sPart));
		}

		protected object GetControlValue(string sID)
		{
			return VContext.ControlValues[sID];
		}

		protected object GetControlValueContaining(string sPart)
		{
			string sKey = KeyContaining(sPart);
			return sKey == null ? null : VContext.ControlValues[sKey];
		}

		protected object GetControlValContaining(string sPart)
		{
			return GetControlValueContaining(sPart);
		}

		protected Result SetControlValue(string sID, object oValue)
		{
			VContext.ControlValues[sID] = oValue;
			return Result.Success;
		}

		protected Result SetControlValueContaining(string sPart, object oValue)
		{
			return SetControlValue(KeyContaining(sPart) ?? sPart, oValue);
		}

		protected Result EnableControl(string sID, bool bEnabled)
		{
			VContext.Enabled[sID] = bEnabled;
			return Result.Success;
		}

		/// <summary>The ClientID of the control whose id is sID.</summary>
		protected string GetDecoratedName(string sID)
		{
			return VContext.ControlValues.Keys.Cast<string>().FirstOrDefault(k => k == sID || k.EndsWith("_" + sID)) ?? sID;
		}

		/// <summary>Replaces sValue by the module's string of that key (&lt;Module&gt;.strings), if there is one.</summary>
		protected Result LoadLocalString(ref string sValue, string sKey)
		{
			string sText;
			if (DataDictionary.Entries(Module + ".strings").TryGetValue(sKey, out sText))
				sValue = sText;
			return Result.Success;
		}

		protected Result OpenMessageBox(string sMessage)
		{
			return Page.AddCommand(new CmdShowMessageBox(sMessage));
		}

		protected Result OpenMessageBox(string sMessage, CmdShowMessageBox.MessageBoxType eType, object oCallback, CmdShowMessageBox.MessageBoxButton eDefault)
		{
			return Page.AddCommand(new CmdShowMessageBox(sMessage));
		}

		/// <summary>Shows the page as this applet's view.</summary>
		protected Result OpenWindow(string sUrl, int iWidth, int iHeight)
		{
			View.PageUrl = sUrl;
			return Result.Success;
		}

		protected Result OpenModalWindow(string sUrl, int iWidth, int iHeight, string sTitle)
		{
			View oModal = View.New(this, View);
			oModal.PageUrl = sUrl;
			return Page.AddCommand(new CmdOpenWindow(oModal.Url, sTitle));
		}

		/// <summary>Closes the modal view shown and raises the rule on this applet's own view.</summary>
		protected Result CloseModalView(string sRule, object oArg)
		{
			Page.View.Remove();
			Page.Response.Redirect(View.Url, false);
			return Raise(sRule, oArg);
		}

		protected Result CallChildApplet(string sName, EventDelegate oOnClose, params object[] aArgs)
		{
			View oChild;
			Result result = Start(sName, View, oOnClose, aArgs, out oChild);
			if (oChild != null)
			{
				oChild.Applet.Page = Page;
				result += Page.AddCommand(new CmdOpenWindow(oChild.Url, sName.Substring(sName.LastIndexOf('.') + 1)));
			}
			return result;
		}

		/// <summary>Closes this view, handing the result to the parent's close delegate.</summary>
		protected Result CloseView(params object[] aResult)
		{
			CleanUpStateSettings();
			View.Remove();
			Page.Response.Redirect(View.Parent == null ? "Default.aspx" : View.Parent.Url, false);
			return View.OnClose == null ? Result.Success : View.OnClose(aResult);
		}

		/// <summary>Checks that every required EditBox of the page has a value.</summary>
		protected bool ValidatePageControls()
		{
			bool bValid = true;
			foreach (EditBox oEdit in Page.All().OfType<EditBox>().Where(c => c.Required && Converter.CastToString(GetControlValue(c.ClientID)) == ""))
			{
				Page.AddCommand(new CmdSetValidationMsg(oEdit.ClientID, "A value is required."));
				bValid = false;
			}
			return bValid;
		}
	}

	public abstract class InfoViewerApplet : Applet
	{
		protected int ViewerWidth
		{
			get { return 800; }
		}

		protected int ViewerHeight
		{
			get { return 600; }
		}

		protected Result InitInfoViewer(int iKey, string sComponentID)
		{
			SaveStateValue("InfoViewerKey", iKey);
			SaveStateValue("InfoViewerComponent", sComponentID);
			return Result.Success;
		}

		/// <summary>Loads the user control into the tab, now and on every later request of the view.</summary>
		protected Result FillTab(string sTabPaneID, string sTabID, string sUrl)
		{
			if (!View.Tabs.ContainsKey(sTabID))
			{
				View.Tabs[sTabID] = sUrl;
				Page.LoadTab(sTabID, sUrl);
			}
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Events
{
	public abstract class Command
	{
		public abstract string Html { get; }
	}

	public class CmdSetViewTabTitle : Command
	{
		public readonly string Title;

		public CmdSetViewTabTitle(string sTitle, int iViewId)
		{
			Title = sTitle;
		}

		public override string Html
		{
			get { return ""; }
		}
	}

	public class CmdSetValidationMsg : Command
	{
		public readonly string ControlID, Message;

		public CmdSetValidationMsg(string sControlID, string sMessage)
		{
			ControlID = sControlID;
			Message = sMessage;
		}

		public override string Html
		{
			get { return "<span class=\"validation\">" + HttpUtility.HtmlEncode(Message) + "</span>"; }
		}
	}

	public class CmdShowMessageBox : Command
	{
		public enum MessageBoxType { ok, yesno }
		public enum MessageBoxButton { ok }
		readonly string m_sMessage;

		public CmdShowMessageBox(string sMessage)
		{
			m_sMessage = sMessage;
		}

		public override string Html
		{
			get { return "<p class=\"message\">" + HttpUtility.HtmlEncode(m_sMessage) + "</p>"; }
		}
	}

	/// <summary>A window or child view opened: shown as a link.</summary>
	public class CmdOpenWindow : Command
	{
		readonly string m_sUrl, m_sTitle;

		public CmdOpenWindow(string sUrl, string sTitle)
		{
			m_sUrl = sUrl;
			m_sTitle = sTitle;
		}

		public override string Html
		{
			get { return "<p class=\"window\"><a href=\"" + m_sUrl + "\">" + HttpUtility.HtmlEncode(m_sTitle) + "</a></p>"; }
		}
	}
}

namespace Welririx.Search
{
	using Welririx.UI.Web;

	/// <summary>
	/// Applet whose view holds a grid of search results: the search selects the grid's common IDs.
	/// </summary>
	public abstract class SearchApplet : Applet
	{
		public Result InitView(bool bOpenWindow, string sPageUrl)
		{
			return OpenWindow(sPageUrl, 0, 0);
		}

		public virtual Result PerformSearch()
		{
			return PerformSearchAddingWhereOps(new DBOperativeCollection());
		}

		public Result PerformSearchAddingWhereOps(DBOperativeCollection oWhere)
		{
			GridState oGrid = VContext.ControlValues.Values.OfType<GridState>().First();
			SqlBuilder oBuilder = new SqlBuilder { Module = Module, Columns = oGrid.Columns, WhereOperatives = oWhere };
			ArrayList aComponents = null;
			Result result = AddWhereCriteria(oBuilder, ref aComponents);
			oGrid.Fill(oBuilder.Execute());
			return result;
		}

		protected virtual Result AddWhereCriteria(SqlBuilder builder, ref ArrayList componentCollection)
		{
			return Result.Success;
		}
	}
}
