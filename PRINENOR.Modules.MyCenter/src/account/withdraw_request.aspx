<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.account.withdraw_request"
    CodeBehind="withdraw_request.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>提现申请</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" Text="提现申请" /><br />
        <div><%= memberWithdrawGuide %></div>
        账户余额：<asp:Label ID="lblAccountBalance" runat="server" /><br />
        提现金额：<prn:TextBox ID="txtWithdrawAmount" runat="server" /><br />
        账户类型：<asp:RadioButtonList ID="rblAccountType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="银行卡账户" /><asp:ListItem Value="2" Text="支付宝账户" /></asp:RadioButtonList><br />
        开户行：<prn:TextBox ID="txtBankName" runat="server" /><br />
        收款账户：<prn:TextBox ID="txtAccountNo" runat="server" /><br />
        账户名：<prn:TextBox ID="txtAccountName" runat="server" /><br />
        <asp:HiddenField ID="hfMobileNo" runat="server" />
        短信验证码：<prn:TextBox ID="txtMobileVerificationCode" runat="server" /> <input type="button" value="获取短信验证码" onclick="return postAct('sendmobilevfycode')" /><br />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="提交申请" onclick="return postAct('add')" /> <a href="withdrawrequest_list.aspx">提现申请记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
