<%@ Page Language="C#" Inherits="Welririx.UI.Web.Page" %>
<html><head><title>Drawer Transaction</title></head><body><form runat="server"><h1>Drawer Transaction</h1>
Drawer transaction <w:EditBox ID="ebKey" runat="server" ReadOnly="true" Bind="DrawerTransaction.DrawerTransactionKey" /><br />
Amount <w:EditBox ID="ebAmount" runat="server" ReadOnly="true" Bind="DrawerTransaction.TransactionAmount" /><br />
Type <w:EditBox ID="ebType" runat="server" ReadOnly="true" Bind="DrawerTransaction.TransactionType" /><br />
Register transaction <w:EditBox ID="ebRegTranNo" runat="server" ReadOnly="true" Bind="DrawerTransaction.RegisterTransaction.RegisterTransactionNumber" />
</form></body></html>
