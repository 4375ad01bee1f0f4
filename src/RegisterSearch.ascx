<%@ Control Language="C#" %>
<w:Grid ID="grdRegisters" runat="server">
<w:GridColumn runat="server" Text="Key" CommonID="CashRegister.CashRegisterKey" />
<w:GridColumn runat="server" Text="Register ID" CommonID="CashRegister.RegisterID" Rule="OnRegisterSelected" />
<w:GridColumn runat="server" Text="Register group" CommonID="CashRegister.RegisterGroupSetupKey.RegisterGroup" />
</w:Grid>
