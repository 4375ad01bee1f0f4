<%@ Page Language="C#" Inherits="Welririx.UI.Web.Page" %>
<html><head><title>Receipt</title></head><body><form runat="server"><h1>Receipt</h1>
Number <w:EditBox ID="ebNumber" runat="server" ReadOnly="true" Bind="RegisterTransaction.RegisterTransactionNumber" /><br />
Date <w:EditBox ID="ebDate" runat="server" ReadOnly="true" Bind="RegisterTransaction.TransactionDate" /><br />
Payer <w:EditBox ID="ebPayer" runat="server" ReadOnly="true" Bind="RegisterTransaction.PayerName" /><br />
Amount <w:EditBox ID="ebAmount" runat="server" ReadOnly="true" Bind="RegisterTransaction.Amount" /><br />
Type <w:EditBox ID="ebType" runat="server" ReadOnly="true" Bind="RegisterTransaction.TransactionType" />
</form></body></html>
