<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.giftshop.order_view"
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
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayLogs" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:DropDownList ID="ddlExpressCompany" runat="server" />
        <prn:TextBox ID="txtTrackingNo" runat="server" />
        <asp:DropDownList ID="ddlReason" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>
