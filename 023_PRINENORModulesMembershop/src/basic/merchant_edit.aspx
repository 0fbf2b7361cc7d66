<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.merchant_edit"
    CodeBehind="merchant_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <prn:TextBox ID="txtMerchantCode" runat="server" />
        <prn:TextBox ID="txtMerchantName" runat="server" />
        <prn:TextBox ID="txtInputCode" runat="server" />
        <asp:DropDownList ID="ddlCategory" runat="server" />
        <prn:TextBox ID="txtMerchantAddress" runat="server" />
        <prn:TextBox ID="txtMerchantManager" runat="server" />
        <prn:TextBox ID="txtMerchantPhone" runat="server" />
        <prn:TextBox ID="txtBusinessHours" runat="server" />
        <prn:TextBox ID="txtShopPhoto" runat="server" />
        <prn:TextBox ID="txtAPIKey" runat="server" />
        <asp:CheckBox ID="ckbPrivRead" runat="server" />
        <asp:CheckBox ID="ckbPrivWrite" runat="server" />
        <asp:RadioButtonList ID="rblAPIStatus" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
