using System;

using Welririx.Core;
using Welririx.Core.Classification;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;
using Welririx.UI.Web.DataProviders;
namespace Welririx.Cashiering
{
	/// <summary>
	/// Info viewer page for register transactions.
	/// </summary>
	public class RegTransactionViewer : InfoViewerPage
	{
    /// <summary>
    /// Controls declared here are bound by the markup through their ids, so a field renamed or
    /// removed must match the .aspx or it stays null at runtime.
    /// </summary>
    protected EditBox ebTransNum;
    protected EditBox ebTransType;
    protected TabPage tbgAssociated;
    protected TabPage tbgExtCharges;
    protected TabPage tbgPayments;
    protected TabPage tbgPaymentDist;
    protected TabPage tbgDrawerTrans;
    protected NavigationBar NavigationBar1;
    protected Button button1;
    protected TabPane tpTransInfo;
    protected Button button2;
    protected Button button3;
    protected Button button4;
    protected Button button5;
    protected Button button6;
    protected Button button7;
    protected Button button8;
    protected GroupBox gbTransInfo;

    /// <summary>
    /// The header title is set on every load, postbacks included, so the viewer keeps the same
    /// title across round trips.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
      HeaderTitle = "Register Transaction InfoViewer";
    }

    #region Web Form Designer generated code
    /// <summary>
    /// InitializeComponent must run before base.OnInit so the Load handler is wired before the page
    /// lifecycle raises Load.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      base.OnInit(e);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion
	}
}
