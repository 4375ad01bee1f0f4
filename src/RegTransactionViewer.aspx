<%@ Page Language="C#" Inherits="Welririx.Cashiering.RegTransactionViewer" %>
<%@ Register TagPrefix="c" TagName="Associated" Src="RegTransTabAssociated.ascx" %>
<html><head><title>Register Transaction</title></head><body><form runat="server">
<w:NavigationBar ID="NavigationBar1" runat="server"><w:Button ID="button1" runat="server" Visible="false" /><w:Button ID="button2" runat="server" Visible="false" /><w:Button ID="button3" runat="server" Visible="false" /><w:Button ID="button4" runat="server" Visible="false" /><w:Button ID="button5" runat="server" Visible="false" /><w:Button ID="button6" runat="server" Visible="false" /><w:Button ID="button7" runat="server" Visible="false" /><w:Button ID="button8" runat="server" Visible="false" /></w:NavigationBar>
<w:GroupBox ID="gbTransInfo" runat="server" GroupingText="Transaction">
Number <w:EditBox ID="ebTransNum" runat="server" ReadOnly="true" Bind="RegisterTransaction.RegisterTransactionNumber" />
Type <w:EditBox ID="ebTransType" runat="server" ReadOnly="true" Bind="RegisterTransaction.TransactionType" />
</w:GroupBox>
<w:TabPane ID="tpTransInfo" runat="server">
<w:TabPage ID="tbgAssociated" runat="server" Text="Associated"><c:Associated ID="ucAssociated" runat="server" /></w:TabPage>
<w:TabPage ID="tbgExtCharges" runat="server" Text="External Charges" Rule="Rule_swpExternalCharges" />
<w:TabPage ID="tbgPayments" runat="server" Text="Payments" />
<w:TabPage ID="tbgPaymentDist" runat="server" Text="Payment Distribution" />
<w:TabPage ID="tbgDrawerTrans" runat="server" Text="Drawer Transactions">
<w:Grid ID="grdDrawerTrans" runat="server" FilterID="DrawerTransaction.RegisterTransaction.RegisterTransactionNumber" FilterBind="RegisterTransaction.RegisterTransactionNumber">
<w:GridColumn runat="server" Text="Drawer transaction" CommonID="DrawerTransaction.DrawerTransactionKey" Rule="OnZoomDrawerTransaction" />
<w:GridColumn runat="server" Text="Amount" CommonID="DrawerTransaction.TransactionAmount" />
<w:GridColumn runat="server" Text="Type" CommonID="DrawerTransaction.TransactionType" />
</w:Grid>
</w:TabPage>
</w:TabPane>
</form></body></html>
