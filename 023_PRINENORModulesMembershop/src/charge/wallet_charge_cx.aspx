<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.charge.wallet_charge_cx"
    CodeBehind="wallet_charge_cx.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>充值撤销</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        单号 <prn:TextBox ID="txtBizNo" runat="server" />
        <asp:Label ID="lblMemberName" runat="server" />
        <asp:Label ID="lblCardNo" runat="server" />
        <asp:Label ID="lblMobileNo" runat="server" />
        <asp:Label ID="lblMemberID" runat="server" />
        <asp:Label ID="lblChargeDate" runat="server" />
        <asp:Label ID="lblOperatorName" runat="server" />
        <asp:Label ID="lblPayAmount" runat="server" />
        <asp:Label ID="lblDonateAmount" runat="server" />
        <asp:Label ID="lblChargeAmount" runat="server" />
        <asp:Label ID="lblPayTypeName" runat="server" />
        <asp:Label ID="lblRemark" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server" />
        打印小票 <asp:CheckBox ID="ckbPrintBill" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfPayTypeCode" runat="server" />
        <asp:HiddenField ID="hfPayTypeName" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfOperatorCode" runat="server" />
        <asp:HiddenField ID="hfOperatorName" runat="server" />
        <asp:HiddenField ID="hfActType" runat="server" />
        操作员 <asp:DropDownList ID="ddlOperators" runat="server" />
        操作员密码 <prn:TextBox ID="txtOperatorPassword" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" />
        <asp:Label ID="lblRefundPayTypeName" runat="server" />
        <input type="button" value="撤销" onclick="return postAct('transCX')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
