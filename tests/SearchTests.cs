/*
 * Exercises the register transaction search screen through the web server. Most tests seed rows
 * with the Register and Tran SQL builders, open the applet in a Browser, and then check the grid
 * keys, input values and messages in the returned HTML, or the database itself. All tests share
 * one database, including its cashiering setup row, so parallel runs are turned off for the
 * assembly. Each test keeps its rows in its own key range, such as the 20s, 70s or 80s, so that
 * another test's number-range search does not pick them up. One test calls the applet object
 * directly instead of going over HTTP.
 */
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Cashiering.Tests
{
	/// <summary>
	/// The search screen, tried through the web server as a user would.
	/// </summary>
	public class SearchTests
	{
		/// <summary>
		/// This is the grid's posted name (UniqueID), which uses $ as the separator. Input lookups
		/// by id use the ClientID form, with _ in its place.
		/// </summary>
		const string m_sGrid = "applet$grdTrans";

		/// <summary>Register group, cash register and drawer of one key; the signed-in user has access to the group if bAccess.</summary>
		internal static string Register(int iKey, string sRegisterID, bool bAccess)
		{
			// Group, register and drawer all reuse iKey. The group is named G plus the key, which
			// is the name the void-right paths below refer to. REPLACE lets a test be rerun on the
			// same rows. The access row for user 1 is always deleted first, so it exists
			// afterwards only when bAccess is set.
			return $"REPLACE INTO CASHIERING.REGISTERGROUPSETUP VALUES ({iKey}, 'G{iKey}', {iKey}); REPLACE INTO CASHIERING.CASHREGISTER VALUES ({iKey}, '{sRegisterID}', {iKey});"
				+ $"REPLACE INTO CASHIERING.CASHDRAWER VALUES ({iKey}, {iKey}); DELETE FROM ACCESSCONTROL.USERACCESS WHERE ACCESSID = {iKey};"
				+ (bAccess ? $"INSERT INTO ACCESSCONTROL.USERACCESS VALUES (1, {iKey});" : "");
		}

		internal static string Tran(int iNo, int iRegister, string sType = "P", int iDrawer = 0, int iEmployee = 1, string sVoid = "NULL, NULL, NULL", int iReference = 0)
		{
			// The amount is the number plus .50 and the payer is "Payer" plus the number, so
			// Tran(202, 20) shows 202.50 and Payer 202. sVoid is raw SQL for the last three
			// columns, which are null unless a test passes a voiding user, a time and a reason
			// code. iReference lets a reversal point at the payment it reverses.
			return $"REPLACE INTO CASHIERING.REGISTERTRANSACTION VALUES ({iNo}, {iReference}, {iEmployee}, {iRegister}, {iDrawer}, {iNo}.50, 'Payer {iNo}', '2026-03-04 10:00', '{sType}', {sVoid});";
		}

		static Browser Open(string sKey = null)
		{
			Browser oBrowser = new Browser();
			// The key becomes the applet's start argument; the drawer tests pass a cash drawer
			// number here.
			oBrowser.Get("Default.aspx?applet=Welririx.Cashiering.SearchRegTransactionsApplet" + (sKey == null ? "" : "&key=" + sKey));
			return oBrowser;
		}

		static Browser Search(string sFrom, string sTo, params string[] aFields)
		{
			Browser oBrowser = Open();
			// Posts the from and to boxes and the Search button to the freshly opened view. Any
			// extra name/value pairs are appended to the same post.
			oBrowser.Post(new[] { "applet$ebTransNumFrom", sFrom, "applet$ebTransNumTo", sTo, "applet$btnSearch", "Search" }.Concat(aFields).ToArray());
			return oBrowser;
		}

		[Fact]
		public void SearchScreenOpensWithLicensedFieldsHidden()
		{
			Browser oBrowser = new Browser();
			oBrowser.Get("Default.aspx");
			string sHtml = oBrowser.Follow("Search register transactions");
			// The title heading and the number box must be present, while the three search fields
			// checked below must not be rendered at all.
			Assert.Contains("<h2 class=\"title\">Lookup Register Transactions</h2>", sHtml);
			Assert.Contains("applet_ebTransNumFrom", sHtml);
			Assert.DoesNotContain("SearchEdit_edbAPNO", sHtml);
			Assert.DoesNotContain("SearchCombo_ddbCDRFamily", sHtml);
			Assert.DoesNotContain("SearchEdit_ebAccountNumber", sHtml);
			Assert.DoesNotContain("class=\"error\"", sHtml);
		}

		[Fact]
		public void SearchByNumberRangeShowsTransactionsFromTo()
		{
			Browser.Sql(Register(20, "R20", true) + Tran(201, 20) + Tran(202, 20) + Tran(203, 20) + Tran(204, 20));
			// Both bounds are inclusive: of rows 201 to 204, the range 202 to 203 returns exactly
			// 202 and 203.
			Browser oBrowser = Search("202", "203");
			Assert.Equal(new[] { 202, 203 }, oBrowser.Keys(m_sGrid));
			Assert.Contains("<td>R20</td><td>0</td><td>202.50</td><td>Payer 202</td>", oBrowser.Html);
		}

		[Fact]
		public void Search_BoundsAndRegisterGroupAccess()
		{
			Browser.Sql(Register(21, "R21", true) + Register(22, "R22", false) + Tran(211, 21) + Tran(212, 22) + Tran(213, 21));
			// Row 212 sits on register 22, whose group the user cannot access, so it is left out.
			// The 0–212 search can include rows of other tests below 210, so only keys above 210
			// are checked. A non-numeric bound gives an empty grid with no error. Once access to
			// group 22 is granted, 212 appears.
			Assert.Equal(new[] { 211, 213 }, Search("210", "214").Keys(m_sGrid));
			Assert.Equal(new[] { 211 }, Search("0", "212").Keys(m_sGrid).Where(k => k > 210).ToArray());
			Browser oBrowser = Search("abc", "214");
			Assert.Empty(oBrowser.Keys(m_sGrid));
			Assert.DoesNotContain("class=\"error\"", oBrowser.Html);
			Browser.Sql("INSERT INTO ACCESSCONTROL.USERACCESS VALUES (1, 22)");
			Assert.Equal(new[] { 211, 212, 213 }, Search("210", "214").Keys(m_sGrid));
		}

		[Fact]
		public void ApplicationNumberOfAFamilyFindsTheTransactionsOfItsCharges()
		{
			Browser.Sql(Register(30, "R30", true) + Tran(301, 30) + Tran(302, 30) + Tran(303, 30)
				+ "REPLACE INTO CDR.AP VALUES (31), (32); REPLACE INTO CDR_BUILDING.BLDGAPPL VALUES (31, 'B-31'), (32, 'B-32');"
				+ "REPLACE INTO CASHIERING.INTERNALCHARGE VALUES (31, 31, NULL), (32, 32, NULL);"
				+ "REPLACE INTO CASHIERING.CHARGE (CHARGEKEY, REGTRANNO, INTERNALCHARGE, AMOUNT) VALUES (31, 301, 31, 1), (32, 302, 32, 1);");
			// Charges tie 301 to application B-31 and 302 to B-32. Searching "b-31" in lower case
			// together with family 7 finds 301 alone.
			Assert.Equal(new[] { 301 }, Search("300", "304", "applet$SearchEdit_edbAPNO", "b-31", "applet$SearchCombo_ddbCDRFamily", "7").Keys(m_sGrid));
		}

		[Fact]
		public void SearchOfASharedDrawerFillsTheRegisterAndLeavesOutTypeN()
		{
			Browser.Sql("UPDATE CASHIERING.CASHIERINGSETUP SET CASHDRAWERSTYLE = 'S';" + Register(40, "R40", true) + Register(41, "R41", true)
				+ "REPLACE INTO CASHIERING.CASHDRAWER VALUES (1040, 40);"
				+ Tran(401, 40, "P", 1040) + Tran(402, 40, "N", 1040) + Tran(403, 40, "P", 1041) + Tran(404, 41, "P", 1040));
			// With drawer style S, opening the applet on drawer 1040 fills and disables the
			// register and drawer boxes. Only 401 is shown: 402 has type N, 403 uses another
			// drawer, and 404 belongs to register 41.
			Browser oBrowser = Open("1040");
			Assert.Equal("R40", oBrowser.Input("applet_SearchEdit_ebRegisterID")["value"]);
			Assert.True(oBrowser.Input("applet_SearchEdit_ebRegisterID").ContainsKey("disabled"));
			Assert.Equal("1040", oBrowser.Input("applet_SearchEdit_ebCashDrawerNum")["value"]);
			Assert.True(oBrowser.Input("applet_SearchEdit_ebCashDrawerNum").ContainsKey("disabled"));
			Assert.Equal(new[] { 401 }, oBrowser.Keys(m_sGrid));
		}

		[Fact]
		public void DrawerSearch_OtherStyleFillsTheCashierAndKeysUpTo999FillNothing()
		{
			Browser.Sql("UPDATE CASHIERING.CASHIERINGSETUP SET CASHDRAWERSTYLE = 'I';" + Register(42, "R42", true)
				+ "REPLACE INTO CASHIERING.CASHDRAWER VALUES (1042, 42), (999, 42); REPLACE INTO EMPLOYEE.EMPLOYEE VALUES (2, 'E002');"
				+ Tran(421, 42, "P", 1042) + Tran(422, 42, "P", 1042, 2) + Tran(423, 42, "P", 999));
			try
			{
				// With style I, drawer 1042 fills the cashier box with employee 1's number instead
				// of the register. 422, entered by employee 2, is left out. Drawer 999 fills
				// nothing and shows an empty grid.
				Browser oBrowser = Open("1042");
				Assert.Equal("E001", oBrowser.Input("applet_SearchEdit_ebCashier")["value"]);
				Assert.True(oBrowser.Input("applet_SearchEdit_ebCashier").ContainsKey("disabled"));
				Assert.False(oBrowser.Input("applet_SearchEdit_ebRegisterID").ContainsKey("value"));
				Assert.Equal(new[] { 421 }, oBrowser.Keys(m_sGrid));
				oBrowser = Open("999");
				Assert.False(oBrowser.Input("applet_SearchEdit_ebCashDrawerNum").ContainsKey("value"));
				Assert.Empty(oBrowser.Keys(m_sGrid));
			}
			finally
			{
				// The shared setup row is set back to S even when an assertion above fails.
				Browser.Sql("UPDATE CASHIERING.CASHIERINGSETUP SET CASHDRAWERSTYLE = 'S'");
			}
		}

		[Fact]
		public void RegisterLookupFillsTheRegisterID()
		{
			Browser.Sql(Register(50, "R2", true));
			Browser oBrowser = Open();
			// The "..." button opens the register lookup as a child view link. Following that link
			// and then the R2 row returns to the search view with the register filled.
			oBrowser.Post("applet$button3", "...");
			oBrowser.Follow("RegisterSearchApplet");
			oBrowser.Follow("R2");
			Assert.Equal("R2", oBrowser.Input("applet_SearchEdit_ebRegisterID")["value"]);
		}

		[Fact]
		public void AccountNumberPopupIsNotHereAndItsResultFillsTheField()
		{
			// The applet is built without any page or view, and the control that raised the popup
			// is simulated through SourceID and its value.
			SearchRegTransactionsApplet oApplet = (SearchRegTransactionsApplet)ServerApplication.NewComponent("Welririx.Cashiering.SearchRegTransactionsApplet");
			oApplet.VContext.SourceID = "applet_SearchEdit_ebAccountNumber";
			oApplet.VContext.ControlValues[oApplet.VContext.SourceID] = "A-1";
			Result result = oApplet.OnAccountNumberCustomPopupClick();
			// Opening the popup fails, and the message names the popup applet type.
			Assert.False(result.IsSuccess);
			Assert.Contains("Welririx.Billing.AccountNumberPopupApplet", result.Message);
			GridState oAccounts = new GridState();
			oAccounts.Rows.Add(new GridState.GridRow { Key = 7, Cells = { { "Account.Number", new GridState.GridCell { Value = "A-100" } } } });
			oAccounts.Selected.Add(7);
			// The close handler copies the Account.Number cell of the selected row, key 7, into
			// the control named by SourceID.
			Assert.True(oApplet.OnAccountNumberPopupClosed(oAccounts).IsSuccess);
			Assert.Equal("A-100", oApplet.VContext.ControlValues[oApplet.VContext.SourceID]);
		}

		const string m_sVoidRight = "/Cash Register/Void Register Transaction";

		[Fact]
		public void VoidSelectedPaymentsBySignedInUserWithTheRight()
		{
			// The right is granted to user 1 for group G70 by joining the group path with
			// m_sVoidRight.
			Browser.Sql(Register(70, "R70", true) + Tran(701, 70) + Tran(702, 70) + Tran(703, 70)
				+ "REPLACE INTO CASHIERING.VOIDREASON VALUES ('DUP', 'Duplicate');"
				+ $"REPLACE INTO ACCESSCONTROL.USERRIGHT VALUES (1, 'Cashiering/Register Groups/G70{m_sVoidRight}');");
			Browser oBrowser = Search("700", "704");
			// Repeating the grid name selects 701 and 702 in one post.
			oBrowser.Post(m_sGrid, "701", m_sGrid, "702", "applet$button1", "Void");
			oBrowser.Follow("Void Register Transaction #70[12]");
			// The void view shows the signed-in user with a masked password and a locked user
			// name, because that user holds the right.
			Assert.Equal("cashier", oBrowser.Input("ebUserName")["value"]);
			Assert.Equal("******", oBrowser.Input("ebPassword")["value"]);
			Assert.True(oBrowser.Input("ebUserName").ContainsKey("disabled"));
			oBrowser.Post("ebVoidReason", "DUP", "btnVoid", "Void");
			// All three rows stay in the grid. The two voided rows show the user and the DUP
			// reason, and the database holds exactly two void marks.
			Assert.Equal(new[] { 701, 702, 703 }, oBrowser.Keys(m_sGrid));
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(oBrowser.Html, "<td>cashier</td><td>[^<]+</td><td>DUP</td>").Count);
			Assert.Equal(2L, Browser.Scalar("SELECT COUNT(*) FROM CASHIERING.REGISTERTRANSACTION WHERE REGTRANNO IN (701, 702, 703) AND VOIDBY = 1 AND VOIDREASON = 'DUP'"));
		}

		[Fact]
		public void Void_RefusalsAndAnotherUsersCredentials()
		{
			// 711 is a payment, 712 is a reversal, and 713 is already voided. Only user 2 holds
			// the void right for G71, because user 1's G71 rights are deleted.
			Browser.Sql(Register(71, "R71", true) + Tran(711, 71) + Tran(712, 71, "R") + Tran(713, 71, "P", 0, 1, "1, '2026-03-05', 'DUP'")
				+ "REPLACE INTO CASHIERING.VOIDREASON VALUES ('DUP', 'Duplicate'); REPLACE INTO ACCESSCONTROL.USERS VALUES (2, 'supervisor', 'secret', 2);"
				+ $"DELETE FROM ACCESSCONTROL.USERRIGHT WHERE ACCESSRIGHT LIKE '%/G71/%'; REPLACE INTO ACCESSCONTROL.USERRIGHT VALUES (2, 'Cashiering/Register Groups/G71{m_sVoidRight}');");
			Browser oBrowser = Search("710", "714");
			Assert.Contains("Select at least 1 transaction to void.", oBrowser.Post("applet$button1", "Void"));
			Assert.Contains("Only payments can be voided.", oBrowser.Post(m_sGrid, "712", "applet$button1", "Void"));
			Assert.Contains("The transaction has already been voided.", oBrowser.Post(m_sGrid, "713", "applet$button1", "Void"));
			oBrowser.Post(m_sGrid, "711", "applet$button1", "Void");
			oBrowser.Follow("Void Register Transaction #711");
			// The signed-in user lacks the right here, so the user name box is left editable.
			Assert.False(oBrowser.Input("ebUserName").ContainsKey("disabled"));
			Assert.Contains("nobodyis not a valid user name.", oBrowser.Post("ebUserName", "nobody", "ebPassword", "x", "ebVoidReason", "DUP", "btnVoid", "Void"));
			// Each post re-sends the values the previous response echoed back, so the reason and
			// user name carry over. That is also how the final post below voids as user 2 with
			// only the reason given.
			Assert.Contains("Password entered is not valid.", oBrowser.Post("ebUserName", "supervisor", "ebPassword", "wrong", "btnVoid", "Void"));
			Assert.Contains("does not have sufficient access", oBrowser.Post("ebUserName", "cashier", "ebPassword", "cashier", "btnVoid", "Void"));
			Assert.Contains("Invalid Void Reason Code.", oBrowser.Post("ebUserName", "supervisor", "ebPassword", "secret", "ebVoidReason", "XX", "btnVoid", "Void"));
			// Four refused attempts leave the row unvoided.
			Assert.Equal(System.DBNull.Value, Browser.Scalar("SELECT VOIDBY FROM CASHIERING.REGISTERTRANSACTION WHERE REGTRANNO = 711"));
			oBrowser.Post("ebVoidReason", "DUP", "btnVoid", "Void");
			Assert.Equal(2, Browser.Scalar("SELECT VOIDBY FROM CASHIERING.REGISTERTRANSACTION WHERE REGTRANNO = 711"));
		}

		[Fact]
		public void PrintReceiptOfAPaymentAndOfTheOneAReversalReverses()
		{
			// 802 is a reversal whose reference points at 801.
			Browser.Sql(Register(80, "R80", true) + Tran(801, 80) + Tran(802, 80, "R", 0, 1, "NULL, NULL, NULL", 801));
			Browser oBrowser = Search("800", "803", m_sGrid, "801");
			oBrowser.Post(m_sGrid, "801", "applet$button2", "Print receipt");
			// Printing a payment opens a receipt with its payer and the type Payment.
			Assert.Contains("Payer 801", oBrowser.Follow("PrintReceiptApplet"));
			Assert.Equal("Payment", oBrowser.Input("ebType")["value"]);
			oBrowser = Search("800", "803");
			oBrowser.Post(m_sGrid, "802", "applet$button2", "Print receipt");
			oBrowser.Follow("PrintReceiptApplet");
			// Printing the reversal opens the receipt of the payment it reverses, 801.
			Assert.Equal("801", oBrowser.Input("ebNumber")["value"]);
		}

		[Fact]
		public void PrintReceipt_OtherTypesAndNoSelectionOpenNothing()
		{
			Browser.Sql(Register(81, "R81", true) + Tran(811, 81, "F"));
			Browser oBrowser = Search("810", "812");
			// With no row selected, neither a receipt link nor a message box appears.
			Assert.DoesNotContain("PrintReceiptApplet", oBrowser.Post("applet$button2", "Print receipt"));
			Assert.DoesNotContain("class=\"message\"", oBrowser.Html);
			oBrowser.Post(m_sGrid, "811", "applet$button2", "Print receipt");
			// A type F row gets a refusal message instead of a receipt.
			Assert.Contains("Receipts can be printed for payments and reversals only.", oBrowser.Html);
			Assert.DoesNotContain("PrintReceiptApplet", oBrowser.Html);
		}
	}
}
