<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.gift.gift_donate"
    CodeBehind="gift_donate.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:DropDownList ID="ddlDonateType" runat="server" />
        <prn:TextBox ID="txtBizNo" runat="server" />
        <asp:CheckBox ID="ckbIsFreeCustomer" runat="server" />
        <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>
