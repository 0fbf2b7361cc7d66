<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.giftshop.order_view"
    CodeBehind="order_view.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity", "{0:F2}") %></td><td><%# Eval("Amount", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayLogs" runat="server"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# string.Join("</td><td>", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, v => HttpUtility.HtmlEncode(System.Convert.ToString(v)))) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# string.Join("</td><td>", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, v => HttpUtility.HtmlEncode(System.Convert.ToString(v)))) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:DropDownList ID="ddlExpressCompany" runat="server" />
        <prn:TextBox ID="txtTrackingNo" runat="server" />
        <asp:DropDownList ID="ddlReason" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>
