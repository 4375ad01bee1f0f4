/*
 * Code-behind for a search user control that holds the controls of a register transaction search
 * form: a navigation bar, buttons, a grid with its columns, drop-down items, a date search range,
 * edit boxes and a layout object. None of its own code reads or changes these fields. Its only
 * logic attaches an empty Load handler during initialization.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Search;
using Welririx.UI.Web.DataProviders;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;



namespace Welririx.Cashiering
{
	/// <summary>
	///		User control used for Register Transactions search.
	/// </summary>
	public class SearchRegTransactions : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbNavigation;
		protected Welririx.UI.Web.Controls.Button btnSearch;
		/// <summary>
		/// The grid and its columns are only declared here; no code in this class binds data to the
		/// grid or reads its rows.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid grdTrans;
		protected Welririx.UI.Web.Controls.GridColumn gcTransKey;
		protected Welririx.UI.Web.Controls.GridColumn gcRefTranNum;
		protected Welririx.UI.Web.Controls.GridColumn gcCashier;
		protected Welririx.UI.Web.Controls.GridColumn gcCashRegister;
		protected Welririx.UI.Web.Controls.GridColumn gcCashDrawer;
		protected Welririx.UI.Web.Controls.GridColumn gcTransAmount;
		protected Welririx.UI.Web.Controls.GridColumn gctransPayer;
		protected Welririx.UI.Web.Controls.GridColumn gcTransDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcTransType;
		protected Welririx.UI.Web.Controls.GridColumn gcVoidBy;
		protected Welririx.UI.Web.Controls.GridColumn gcVoidDateTime;
		protected Welririx.UI.Web.Controls.GridColumn gcVoidReason;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		/// <summary>
		/// These drop-down items, like dbTransType below, are declared without any code here that
		/// reads the selected value or builds a query from it.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownItem ddlTranAscend;
		protected Welririx.UI.Web.Controls.DropDownItem ddlTranDescend;
		protected Welririx.UI.Web.Controls.DropDownItem ddlType;
		protected Welririx.UI.Web.Controls.DropDownItem ddlRegister;
		protected Welririx.UI.Web.Controls.DropDownItem ddlCashier;
		protected Welririx.UI.Web.Controls.DropDownItem ddlTranDateAscend;
		protected Welririx.UI.Web.Controls.DropDownItem ddlTranDateDescend;
		protected Welririx.UI.Web.Controls.DropDownItem ddlStart;
		protected Welririx.UI.Web.Controls.DropDownItem ddlMatch;
		protected Welririx.UI.Web.Controls.DropDownItem ddlExact;
		protected Welririx.UI.Web.Controls.DropDownItem ddlAll;
		protected Welririx.UI.Web.Controls.DropDownItem ddlPayment;
		protected Welririx.UI.Web.Controls.DropDownItem ddlRefund;
		protected Welririx.UI.Web.Controls.DropDownItem ddlVoid;
		protected Welririx.UI.Web.Controls.Button button3;
    protected DropDownBox dbTransType;
    /// <summary>
    /// Declared as a SearchRange, unlike the single edit boxes that follow it.
    /// </summary>
    protected Welririx.UI.Web.Controls.SearchRange srchTransDate;
		protected Welririx.UI.Web.Controls.EditBox EditBox2;
		protected Welririx.UI.Web.Controls.EditBox ebRegisterID;
    protected Welririx.UI.Web.Controls.GroupBox gbRegTranSearch;
    /// <summary>
    /// A pair of edit boxes; no code here checks that the "from" value is below the "to" value.
    /// </summary>
    protected EditBox ebTransNumFrom;
    protected EditBox ebTransNumTo;
    protected SearchGridLayout SearchGridLayout1;

		/// <summary>
		/// Attached to Load but empty, so loading the control runs no code of this class.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached during
		/// initialization, before the Load event is raised.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
