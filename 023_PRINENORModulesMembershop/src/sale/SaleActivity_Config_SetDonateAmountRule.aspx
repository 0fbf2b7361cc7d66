<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.saleactivity_config_setdonateamountrule"
    CodeBehind="SaleActivity_Config_SetDonateAmountRule.aspx.cs" %>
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
        <asp:Label ID="lblBizType" runat="server" />
        <asp:Label ID="lblStrategyName" runat="server" />
        <asp:RadioButtonList ID="rbnEnableRule" runat="server" />
        <prn:TextBox ID="txtCharges" runat="server" />
        <prn:TextBox ID="txtDonateAmount" runat="server" />
        <input type="button" id="Button1" runat="server" />
        <input type="button" id="btnUpdate" runat="server" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
