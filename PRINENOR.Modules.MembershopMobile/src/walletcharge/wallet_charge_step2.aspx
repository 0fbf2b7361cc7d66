<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.walletcharge.wallet_charge_step2"
    CodeBehind="wallet_charge_step2.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>钱包充值</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        充值金额 <prn:TextBox ID="txtPayAmount" runat="server" /><br />
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        赠送金额 <prn:TextBox ID="txtDonateAmount" runat="server" Text="0" /><br />
        到账金额 <prn:TextBox ID="txtChargeAmount" runat="server" /><br />
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" /><br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        <asp:CheckBox ID="ckbNotify" runat="server" Text="短信通知会员" /><br />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <input type="hidden" name="memberID" value="<%= HttpUtility.HtmlAttributeEncode(hfMemberID.Value) %>" />
        <input type="hidden" name="chargeAmount" id="chargeAmount" />
        <input type="button" value="查看充值优惠" onclick="document.getElementById('chargeAmount').value = document.getElementById('txtPayAmount').value; return postAct('tryApplySaleActivity')" />
        <input type="button" value="充值" onclick="return postAct('add', 'wallet_charge_suc.aspx')" />
        <a href="step1.aspx">上一步</a> <a href="../member/member_info.aspx?memberID=<%= HttpUtility.UrlEncode(hfMemberID.Value) %>">会员信息</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
