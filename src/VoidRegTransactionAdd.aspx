<%@ Page Language="C#" Inherits="Welririx.UI.Web.Page" %>
<html><head><title>Void Register Transaction</title></head><body><form runat="server">
User name <w:EditBox ID="ebUserName" runat="server" /><br />
Password <w:EditBox ID="ebPassword" runat="server" /><br />
Void reason code <w:EditBox ID="ebVoidReason" runat="server" Required="true" /><br />
<w:Button ID="btnVoid" runat="server" Text="Void" Rule="OnVoidComplete" /><w:Button ID="btnClose" runat="server" Text="Cancel" Rule="OnVoidClose" />
</form></body></html>
