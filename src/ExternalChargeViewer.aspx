<%@ Page Language="C#" Inherits="Welririx.UI.Web.Page" %>
<html><head><title>External Charge</title></head><body><form runat="server"><h1>External Charge</h1>
Charge <w:EditBox ID="ebChargeKey" runat="server" ReadOnly="true" Bind="Charge.ChargeKey" /><br />
Description <w:EditBox ID="ebDescription" runat="server" ReadOnly="true" Bind="Charge.Description" /><br />
Amount <w:EditBox ID="ebAmount" runat="server" ReadOnly="true" Bind="Charge.Amount" /><br />
Type <w:EditBox ID="ebChargeType" runat="server" ReadOnly="true" Bind="Charge.ChargeSetup.ChargeType" />
</form></body></html>
