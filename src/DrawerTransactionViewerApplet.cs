/*
 * Shows one drawer transaction: SetDefaultValues registers a DrawerTransaction under the id
 * "DrawerTransaction", and InitView later fetches it by that id, sets its key, loads it and opens
 * the viewer page.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Cashiering
{
	/// <summary>
	/// Shows a drawer transaction loaded by its key.
	/// </summary>
	public class DrawerTransactionViewerApplet : InfoViewerApplet
	{
		const string m_sDrawerTransaction = "DrawerTransaction";

		protected override string PageUrl
		{
			get { return PagePath + "/DrawerTransactionViewer.aspx"; }
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			CompList.Add("Welririx.Cashiering.DrawerTransaction", m_sDrawerTransaction);
			return result;
		}

		public Result InitView(int iDrawerTransactionKey)
		{
			DrawerTransaction oDrawerTran = (DrawerTransaction)CompList.GetByID(m_sDrawerTransaction);
			oDrawerTran.DrawerTransactionKey = iDrawerTransactionKey;
			Result result = oDrawerTran.LoadByKey();
			// The window is opened whether or not the load found a row; both results are combined
			// into the one returned.
			result += OpenWindow(PageUrl, ViewerWidth, ViewerHeight);
			return result;
		}
	}
}
