<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.charge.wallet_withdraw"
    CodeBehind="wallet_withdraw.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtWithdrawAmount" runat="server" />
        <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <asp:RadioButtonList ID="rblAccountType" runat="server" />
        <prn:TextBox ID="txtBankName" runat="server" />
        <prn:TextBox ID="txtAccountNo" runat="server" />
        <prn:TextBox ID="txtAccountName" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:TextBox ID="txtPassword" runat="server" />
    </form>
</body>
</html>
