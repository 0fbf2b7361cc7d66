<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.pointcard.pointcard_edit"
    CodeBehind="pointcard_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:RadioButtonList ID="rbnCardType" runat="server" />
        <prn:TextBox ID="txtCardName" runat="server" />
        <table><tr id="tr_ValidTerm" runat="server"><td></td></tr></table>
        <prn:TextBox ID="txtValidTermNumber" runat="server" />
        <asp:DropDownList ID="ddlValidTermUnit" runat="server" />
        <asp:DropDownList ID="ddlEnableRule" runat="server" />
        <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        <prn:TextBox ID="txtSrvCount" runat="server" />
        <asp:Label ID="lblCardPrice" runat="server" />
        <asp:HiddenField ID="hfCardPrice" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:RadioButtonList ID="rbnStatus" runat="server" />
        <input type="button" id="btnUpdate" runat="server" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <prn:TextBox ID="txtPriceEditor" runat="server" />
        <prn:TextBox ID="txtQuantityEditor" runat="server" />
    </form>
</body>
</html>
