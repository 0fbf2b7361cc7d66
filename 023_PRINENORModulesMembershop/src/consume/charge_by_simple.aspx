<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_by_simple"
    CodeBehind="charge_by_simple.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:CheckBox ID="ckbIsFreeCustomer" runat="server" />
        <prn:TextBox ID="txtMerchant" runat="server" />
        <asp:HiddenField ID="txtMerchant_hiddenValue" runat="server" />
        <prn:TextBox ID="txtTotalAmount" runat="server" />
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        <prn:TextBox ID="txtDiscountAmount" runat="server" />
        <prn:TextBox ID="txtChargeAmount" runat="server" />
        <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfPointXSEqualMoney" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForMember" runat="server" />
        <asp:HiddenField ID="hfDefaultPayTypeCodeForFreeCustomer" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfSystemApplyMode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:TextBox ID="txtPassword" runat="server" />
    </form>
</body>
</html>
