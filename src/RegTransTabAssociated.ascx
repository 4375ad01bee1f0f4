<%@ Control Language="C#" Inherits="Welririx.Cashiering.RegTransTabAssociated" %>
Number <w:EditBox ID="ebTransNum" runat="server" ReadOnly="true" Bind="RegisterTransaction.RegisterTransactionNumber" />
Date <w:EditBox ID="ebDate" runat="server" ReadOnly="true" Bind="RegisterTransaction.TransactionDate" /><br />
Register <w:EditBox ID="ebRegister" runat="server" ReadOnly="true" Bind="RegisterTransaction.CashRegister.RegisterID" />
Cashier <w:EditBox ID="ebCashier" runat="server" ReadOnly="true" Bind="RegisterTransaction.Cashier.EmployeeID" /><br />
Payer <w:EditBox ID="ebPayerName" runat="server" ReadOnly="true" Bind="RegisterTransaction.PayerName" />
Amount <w:EditBox ID="ebAmount" runat="server" ReadOnly="true" Bind="RegisterTransaction.Amount" /><br />
Voided by <w:EditBox ID="ebVoidBy" runat="server" ReadOnly="true" Bind="RegisterTransaction.VoidBy" />
Void date <w:EditBox ID="ebVoidDate" runat="server" ReadOnly="true" Bind="RegisterTransaction.VoidDate" />
Void reason <w:EditBox ID="ebVoidReason" runat="server" ReadOnly="true" Bind="RegisterTransaction.VoidReason.Code" />
