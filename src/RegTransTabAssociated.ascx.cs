using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Cashiering
{
	/// <summary>
	///		Associated information tab of the register transaction viewer.
	/// </summary>
    public class RegTransTabAssociated : System.Web.UI.UserControl
    {
      /// <summary>
      /// Fields are matched to the controls in the tab markup by id; a name here must match the
      /// .ascx exactly.
      /// </summary>
      protected EditBox ebRegister;
      protected EditBox ebCashier;
      protected EditBox ebPayerName;
      protected EditBox ebVoidDate;
      protected EditBox ebAmount;
      protected EditBox ebVoidBy;
      protected EditBox ebVoidReason;
      protected EditBox ebTransNum;
      protected EditBox ebDate;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// The Load handler must be attached before base.OnInit so it takes part in this request's
		/// lifecycle.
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
