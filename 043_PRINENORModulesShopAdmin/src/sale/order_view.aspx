<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.sale.order_view"
    CodeBehind="order_view.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Product_Name") %></td><td><%# Eval("SKU_Content") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity", "{0:0.##}") %></td><td><%# Eval("Charges", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayLogs" runat="server"><HeaderTemplate><table class="listTable"></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Pay_Date") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Pay_Amount", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><HeaderTemplate><table class="listTable"></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Opr_Date") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Opr_Desc") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:DropDownList ID="ddlExpressCompany" runat="server" />
        <prn:TextBox ID="txtTrackingNo" runat="server" />
        <asp:DropDownList ID="ddlExpressCompany2" runat="server" />
        <prn:TextBox ID="txtTrackingNo2" runat="server" />
        <asp:DropDownList ID="ddlReason" runat="server" />
    </form>
</body>
</html>
