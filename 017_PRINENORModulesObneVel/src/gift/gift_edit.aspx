<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.gift.gift_edit"
    CodeBehind="gift_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        <asp:RadioButtonList ID="rbnItemType" runat="server" />
        <prn:TextBox ID="txtItemCode" runat="server" />
        <prn:TextBox ID="txtItemName" runat="server" />
        <prn:TextBox ID="txtInputCode" runat="server" />
        <asp:DropDownList ID="ddlCategory" runat="server" />
        <prn:TextBox ID="txtUnit" runat="server" />
        <asp:HiddenField ID="txtUnit_hiddenValue" runat="server" />
        <prn:TextBox ID="txtCostPoints" runat="server" />
        <prn:TextBox ID="txtItemImage" runat="server" />
        <asp:DropDownList ID="ddlAutoStockManage" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="ddlAutoStockManage" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>
