<%@ Page Language="C#" Inherits="Welririx.UI.Web.Page" %>
<html><head><title>Cashiering</title></head><body><form runat="server">
<p><a href="Default.aspx?applet=Welririx.Cashiering.SearchRegTransactionsApplet">Search register transactions</a></p>
</form></body></html>
