<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.goods.chargeitem_in"
    CodeBehind="chargeitem_in.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpCategories" runat="server"><ItemTemplate><tr><td><%# Eval("Category_Code") %></td><td><%# Eval("Category_Name") %></td></tr></ItemTemplate></asp:Repeater>
        <asp:DropDownList ID="ddlInClass" runat="server" />
        <input type="hidden" id="hfTradingObjectType" runat="server" />
        <asp:Label ID="lblInitText" runat="server" />
        <asp:DropDownList ID="ddlTradingObject" runat="server" />
        <prn:TextBox ID="txtTradingObject" runat="server" />
        <asp:HiddenField ID="txtTradingObject_hiddenValue" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <prn:TextBox ID="txtQuantity2" runat="server" />
        <prn:TextBox ID="txtPrice2" runat="server" />
        <asp:DropDownList ID="ddlSpecs" runat="server" />
        <prn:TextBox ID="txtQuantity3" runat="server" />
        <prn:TextBox ID="txtPrice3" runat="server" />
        <prn:TextBox ID="txtPriceEditor" runat="server" />
        <prn:TextBox ID="txtQuantityEditor" runat="server" />
    </form>
</body>
</html>
