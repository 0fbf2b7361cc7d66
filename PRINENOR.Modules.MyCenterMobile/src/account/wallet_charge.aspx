<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.account.wallet_charge"
    CodeBehind="wallet_charge.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        充值金额：<prn:TextBox ID="txtChargeAmount" runat="server" /> 元<br />
        支付方式：
        <asp:RadioButtonList ID="rblPayments" runat="server">
            <asp:ListItem Value="zhifubao_WAP">支付宝</asp:ListItem>
            <asp:ListItem Value="weixin_JSAPI">微信支付</asp:ListItem>
        </asp:RadioButtonList>
        <asp:Button ID="btnNext" runat="server" Text="下一步" OnClick="btnNext_Click" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:Label ID="lblErrorInfo" runat="server" />
    </form>
</body>
</html>
