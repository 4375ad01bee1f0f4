/*
 * Opens a receipt page for one register transaction: SetDefaultValues registers a
 * RegisterTransaction under the id "RegisterTransaction", and InitView fetches it, sets its
 * number, loads it and opens a 400 by 600 window.
 */
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.Cashiering
{
	/// <summary>
	/// Opens the receipt of a register transaction.
	/// </summary>
	public class PrintReceiptApplet : Applet
	{
		const string m_sRegisterTransaction = "RegisterTransaction";

		protected override string PageUrl
		{
			get { return PagePath + "/PrintReceipt.aspx"; }
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			CompList.Add("Welririx.Cashiering.RegisterTransaction", m_sRegisterTransaction);
			return result;
		}

		public Result InitView(int iRegisterTransactionNumber, bool bReprint, CashRegTranType eTransactionType)
		{
			IRegisterTransaction oRegTran = (IRegisterTransaction)CompList.GetByID(m_sRegisterTransaction);
			oRegTran.RegisterTransactionNumber = iRegisterTransactionNumber;
			Result result = oRegTran.LoadByKey();
			// The window opens whether or not the load found a row.
			result += OpenWindow(PageUrl, 400, 600);
			return result;
		}
	}
}
