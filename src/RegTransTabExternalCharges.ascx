<%@ Control Language="C#" %>
<w:Grid ID="grdExtCharges" runat="server" FilterID="Charge.RegisterTransaction.RegisterTransactionNumber" FilterBind="RegisterTransaction.RegisterTransactionNumber">
<w:GridColumn runat="server" Text="Charge" CommonID="Charge.ChargeKey" Rule="OnZoomRecord" />
<w:GridColumn runat="server" Text="Description" CommonID="Charge.Description" Rule="OnZoomDetails" />
<w:GridColumn runat="server" Text="Amount" CommonID="Charge.Amount" />
</w:Grid>
