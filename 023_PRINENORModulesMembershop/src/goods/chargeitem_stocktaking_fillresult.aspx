<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stocktaking_fillresult"
    CodeBehind="chargeitem_stocktaking_fillresult.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"></HeaderTemplate><ItemTemplate><tr><td><%# Container.ItemIndex + 1 %><input type="hidden" name="txtKeyID" value="<%# Eval("RID") %>" /><input type="hidden" name="txtRowNo" value="<%# Container.ItemIndex + 1 %>" /></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Item_Spec") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Account_Quantity") %></td><td><input type="text" name="txtRealQuantity" value="<%# Eval("Real_Quantity") %>" /></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfStockBillID" runat="server" />
    </form>
</body>
</html>
