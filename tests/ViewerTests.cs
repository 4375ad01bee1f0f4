/*
 * Seeds one register with three transactions, three charges and a drawer transaction through
 * Browser.Sql, then opens the register transaction viewer applet in a new Browser keyed by a
 * transaction number. Every test goes through View, so the seed runs again before each page load,
 * and REPLACE INTO lets the same keys be written on every run. Tests follow links by their visible
 * text and read input values from the rendered page.
 */
using System;
using System.Globalization;
using Xunit;

namespace Welririx.Cashiering.Tests
{
	/// <summary>
	/// The register transaction viewer, tried through the web server as a user would.
	/// </summary>
	public class ViewerTests
	{
		const string m_sDetail = "Welririx.Cashiering.RegTransactionViewerApplet";

		/// <summary>
		/// Returns a browser already on the viewer page for iNo, with the seed written before the
		/// page is requested.
		/// </summary>
		static Browser View(int iNo)
		{
			// Charges 91 and 92 belong to transaction 901 and name the viewer applet with 902 and
			// 903, while charge 93 belongs to 902 and names no applet.
			Browser.Sql(SearchTests.Register(90, "R90", true) + SearchTests.Tran(901, 90, "P", 0, 1, "1, '2026-03-05 11:00', 'DUP'")
				+ SearchTests.Tran(902, 90) + SearchTests.Tran(903, 90)
				+ "REPLACE INTO CASHIERING.CHARGESETUP VALUES (1, 'Permit'), (2, 'EscrowAccount');"
				+ $"REPLACE INTO CASHIERING.CHARGE VALUES (91, 901, NULL, 1, 'Permit fee', 5, '{m_sDetail}', 902, 903), (92, 901, NULL, 2, 'Escrow deposit', 6, '{m_sDetail}', 902, 903),"
				+ " (93, 902, NULL, 1, 'Other fee', 7, NULL, 0, 0); REPLACE INTO CASHIERING.DRAWERTRANSACTION VALUES (95, 901, 0, 901.50, 'P');");
			Browser oBrowser = new Browser();
			oBrowser.Get("Default.aspx?applet=" + m_sDetail + "&key=" + iNo);
			return oBrowser;
		}

		[Fact]
		public void ViewerShowsTheTransactionAndItsAssociatedFields()
		{
			Browser oBrowser = View(901);
			Assert.Contains("<h1>Register Transaction InfoViewer</h1>", oBrowser.Html);
			Assert.Equal("901", oBrowser.Input("ebTransNum")["value"]);
			Assert.Equal("Payment", oBrowser.Input("ebTransType")["value"]);
			Assert.Equal("R90", oBrowser.Input("ucAssociated_ebRegister")["value"]);
			Assert.Equal("E001", oBrowser.Input("ucAssociated_ebCashier")["value"]);
			Assert.Equal("Payer 901", oBrowser.Input("ucAssociated_ebPayerName")["value"]);
			Assert.Equal("901.50", oBrowser.Input("ucAssociated_ebAmount")["value"]);
			Assert.Equal("cashier", oBrowser.Input("ucAssociated_ebVoidBy")["value"]);
			Assert.Equal("DUP", oBrowser.Input("ucAssociated_ebVoidReason")["value"]);
			// Parsing with the invariant culture keeps the comparison independent of the test
			// machine's culture.
			Assert.Equal(new DateTime(2026, 3, 5, 11, 0, 0), DateTime.Parse(oBrowser.Input("ucAssociated_ebVoidDate")["value"], CultureInfo.InvariantCulture));
			Assert.Equal(new DateTime(2026, 3, 4, 10, 0, 0), DateTime.Parse(oBrowser.Input("ucAssociated_ebDate")["value"], CultureInfo.InvariantCulture));
			Assert.Equal("901", oBrowser.Input("ucAssociated_ebTransNum")["value"]);
		}

		[Fact]
		public void ExternalChargesTabListsTheTransactionsCharges()
		{
			Browser oBrowser = View(901);
			oBrowser.Follow("External Charges");
			// Charge 93 is not listed because its row is tied to transaction 902, not 901.
			Assert.Equal(new[] { 91, 92 }, oBrowser.Keys("tbgExtChargesView$grdExtCharges"));
		}

		[Fact]
		public void ZoomRecordOpensTheDetailByParentOrEscrowByBackOfficeKey()
		{
			// Each pair holds a charge link and the transaction number the zoomed viewer should
			// then show: charge 91 leads to 902, and charge 92 leads to 903.
			foreach (string[] aChargeAndShown in new[] { new[] { "91", "902" }, new[] { "92", "903" } })
			{
				Browser oBrowser = View(901);
				oBrowser.Follow("External Charges");
				oBrowser.Follow(aChargeAndShown[0]);
				oBrowser.Follow("RegTransactionViewerApplet");
				Assert.Equal(aChargeAndShown[1], oBrowser.Input("ebTransNum")["value"]);
			}
		}

		[Fact]
		public void ZoomDetailsShowsTheCharge()
		{
			Browser oBrowser = View(901);
			oBrowser.Follow("External Charges");
			oBrowser.Follow("Escrow deposit");
			oBrowser.Follow("ExternalChargeViewerApplet");
			Assert.Equal("92", oBrowser.Input("ebChargeKey")["value"]);
			Assert.Equal("EscrowAccount", oBrowser.Input("ebChargeType")["value"]);
		}

		[Fact]
		public void ZoomDrawerTransactionShowsIt()
		{
			Browser oBrowser = View(901);
			// The link 95 is the drawer transaction row seeded for 901 with amount 901.50.
			oBrowser.Follow("95");
			oBrowser.Follow("DrawerTransactionViewerApplet");
			Assert.Equal("901.50", oBrowser.Input("ebAmount")["value"]);
			Assert.Equal("901", oBrowser.Input("ebRegTranNo")["value"]);
		}
	}
}
