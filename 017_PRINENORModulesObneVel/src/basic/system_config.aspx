<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.system_config"
    CodeBehind="system_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtCompanyName" runat="server" />
        <prn:TextBox ID="txtCompanyPhone" runat="server" />
        <prn:TextBox ID="txtCompanyAddress" runat="server" />
        <prn:TextBox ID="txtPointXSConsumeDonate" runat="server" />
        <prn:TextBox ID="txtPointXSEqualMoney" runat="server" />
        <asp:DropDownList ID="ddlChargeItem_Apply_StockManage" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <table><tr id="Tr1" runat="server"><td></td></tr></table>
        <asp:DropDownList ID="ddlGift_Apply_StockManage" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlPrintWalletChargeBill" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlPrintConsumeChargeBill" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlNotifyMemberWhenCharged" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlNotifyMemberWhenWithdrawed" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlNotifyMemberWhenConsumed" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <prn:TextBox ID="txtBillCustomInfo" runat="server" />
        <asp:DropDownList ID="ddlMyCenterEnabled" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
