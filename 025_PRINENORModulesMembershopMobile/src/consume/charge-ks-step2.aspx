<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.consume.consume_charge_ks_step2"
    CodeBehind="charge-ks-step2.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtTotalAmount" runat="server" />
        <prn:TextBox ID="txtChargeAmount" runat="server" />
        <prn:TextBox ID="txtDiscountAmount" runat="server" />
        <asp:DropDownList ID="ddlWaiters" runat="server" />
        <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfCustomerType" runat="server" />
        <prn:TextBox ID="txtPassword" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
    </form>
</body>
</html>
