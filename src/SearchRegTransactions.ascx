<%@ Control Language="C#" Inherits="Welririx.Cashiering.SearchRegTransactions" %>
<w:NavigationBar ID="nbNavigation" runat="server" />
<w:GroupBox ID="gbRegTranSearch" runat="server" GroupingText="Search">
Transaction number from <w:EditBox ID="ebTransNumFrom" runat="server" /> to <w:EditBox ID="ebTransNumTo" runat="server" /><br />
<w:EditBox ID="SearchEdit_ebRegisterID" runat="server" placeholder="Register ID" /><w:Button ID="button3" runat="server" Text="..." Rule="OnRegisterIdClicked" />
<w:EditBox ID="SearchEdit_ebCashier" runat="server" placeholder="Cashier" />
<w:EditBox ID="SearchEdit_ebCashDrawerNum" runat="server" placeholder="Drawer" /><br />
<w:EditBox ID="SearchEdit_edbAPNO" runat="server" placeholder="Application number" /><w:DropDownBox ID="SearchCombo_ddbCDRFamily" runat="server" />
<w:EditBox ID="SearchEdit_ebAccountNumber" runat="server" placeholder="Account number" Visible="false" />
<w:EditBox ID="ebRegisterID" runat="server" Visible="false" /><w:EditBox ID="EditBox2" runat="server" Visible="false" />
<w:SearchRange ID="srchTransDate" runat="server" Visible="false" />
<w:DropDownBox ID="dbTransType" runat="server" Visible="false"><w:DropDownItem ID="ddlAll" runat="server" Text="All" Value="" /><w:DropDownItem ID="ddlPayment" runat="server" Text="Payment" Value="P" /><w:DropDownItem ID="ddlRefund" runat="server" Text="Refund" Value="F" /><w:DropDownItem ID="ddlVoid" runat="server" Text="Void" Value="V" /></w:DropDownBox>
<w:SearchGridLayout ID="SearchGridLayout1" runat="server" Visible="false">
<w:DropDownBox runat="server"><w:DropDownItem ID="ddlTranAscend" runat="server" Text="Ascending" /><w:DropDownItem ID="ddlTranDescend" runat="server" Text="Descending" /></w:DropDownBox>
<w:DropDownBox runat="server"><w:DropDownItem ID="ddlType" runat="server" Text="Type" /><w:DropDownItem ID="ddlRegister" runat="server" Text="Register" /><w:DropDownItem ID="ddlCashier" runat="server" Text="Cashier" /><w:DropDownItem ID="ddlTranDateAscend" runat="server" Text="Date ascending" /><w:DropDownItem ID="ddlTranDateDescend" runat="server" Text="Date descending" /></w:DropDownBox>
<w:DropDownBox runat="server"><w:DropDownItem ID="ddlStart" runat="server" Text="Starts with" /><w:DropDownItem ID="ddlMatch" runat="server" Text="Contains" /><w:DropDownItem ID="ddlExact" runat="server" Text="Exact" /></w:DropDownBox>
</w:SearchGridLayout>
<w:Button ID="btnSearch" runat="server" Text="Search" Rule="PerformSearch" />
</w:GroupBox>
<w:Button ID="button1" runat="server" Text="Void" Rule="OnVoidTransaction" /><w:Button ID="button2" runat="server" Text="Print receipt" Rule="OnReceiptPrint" />
<w:Grid ID="grdTrans" runat="server">
<w:GridColumn ID="gcTransKey" runat="server" Text="Number" CommonID="RegisterTransaction.RegisterTransactionNumber" NavigateUrl="Default.aspx?applet=Welririx.Cashiering.RegTransactionViewerApplet&key={0}" />
<w:GridColumn ID="gcRefTranNum" runat="server" Text="Reference" CommonID="RegisterTransaction.ReferenceTransactionNumber.RegisterTransactionNumber" />
<w:GridColumn ID="gcCashier" runat="server" Text="Cashier" CommonID="RegisterTransaction.Cashier.EmployeeID" />
<w:GridColumn ID="gcCashRegister" runat="server" Text="Register" CommonID="RegisterTransaction.CashRegister.RegisterID" />
<w:GridColumn ID="gcCashDrawer" runat="server" Text="Drawer" CommonID="RegisterTransaction.CashDrawer.CashDrawerKey" />
<w:GridColumn ID="gcTransAmount" runat="server" Text="Amount" CommonID="RegisterTransaction.Amount" />
<w:GridColumn ID="gctransPayer" runat="server" Text="Payer" CommonID="RegisterTransaction.PayerName" />
<w:GridColumn ID="gcTransDateTime" runat="server" Text="Date" CommonID="RegisterTransaction.TransactionDate" />
<w:GridColumn ID="gcTransType" runat="server" Text="Type" CommonID="RegisterTransaction.TransactionType" />
<w:GridColumn ID="gcVoidBy" runat="server" Text="Voided by" CommonID="RegisterTransaction.VoidBy" />
<w:GridColumn ID="gcVoidDateTime" runat="server" Text="Void date" CommonID="RegisterTransaction.VoidDate" />
<w:GridColumn ID="gcVoidReason" runat="server" Text="Void reason" CommonID="RegisterTransaction.VoidReason.Code" />
</w:Grid>
