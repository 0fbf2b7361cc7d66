<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.charge.member_charge"
    CodeBehind="member_charge.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员充值</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        充值金额 <prn:TextBox ID="txtPayAmount" runat="server" />
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        赠送金额 <prn:TextBox ID="txtDonateAmount" runat="server" />
        实收金额 <prn:TextBox ID="txtChargeAmount" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        打印小票 <asp:CheckBox ID="ckbPrintBill" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" />
        <input type="button" value="保存" onclick="return postAct('add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
