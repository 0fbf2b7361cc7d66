<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.charge.wallet_withdraw"
    CodeBehind="wallet_withdraw.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员提现</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        提现金额 <prn:TextBox ID="txtWithdrawAmount" runat="server" />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" />
        账户类型 <asp:RadioButtonList ID="rblAccountType" runat="server" />
        开户银行 <prn:TextBox ID="txtBankName" runat="server" />
        账号 <prn:TextBox ID="txtAccountNo" runat="server" />
        户名 <prn:TextBox ID="txtAccountName" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        发送通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" />
        <input type="button" value="保存" onclick="return postAct('add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
