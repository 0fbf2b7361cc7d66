<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.consume.consume_charge_step2"
    CodeBehind="consume_charge_step2.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpCategories" runat="server"><ItemTemplate><tr><td><%# Eval("Category_Code") %></td><td><%# Eval("Category_Name") %></td></tr></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfMemberLevelCode" runat="server" />
        <asp:HiddenField ID="hfCustomerType" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <asp:DropDownList ID="ddlWaiters" runat="server" />
        <prn:TextBox ID="txtMerchant" runat="server" />
        <asp:HiddenField ID="txtMerchant_hiddenValue" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:TextBox ID="txtQuantity2" runat="server" />
        <prn:TextBox ID="txtPrice2" runat="server" />
        <asp:DropDownList ID="ddlSpecs" runat="server" />
        <prn:TextBox ID="txtQuantity3" runat="server" />
        <prn:TextBox ID="txtPrice3" runat="server" />
        <prn:TextBox ID="txtPriceEditor" runat="server" />
        <prn:TextBox ID="txtQuantityEditor" runat="server" />
        <prn:TextBox ID="txtPassword" runat="server" />
    </form>
</body>
</html>
