<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.salestrategy_config_nav"
    CodeBehind="salestrategy_config_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>营销策略规则</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        策略 <asp:Label ID="lblStrategyName" runat="server" />
        业务类型 <asp:Label ID="lblBizType" runat="server" />
        <table><tr id="tr_DonateAmount" runat="server"><td><a href="salestrategy_config_setdonateamountrule.aspx?strategycode=<%= HttpUtility.UrlEncode(Request.QueryString["strategycode"]) %>">充值送金额</a></td></tr></table>
        <table><tr id="tr_DonateVoucher" runat="server"><td><a href="salestrategy_config_setdonatevoucherrule.aspx?strategycode=<%= HttpUtility.UrlEncode(Request.QueryString["strategycode"]) %>">送代金券</a></td></tr></table>
        <table><tr id="tr_DiscountAmount" runat="server"><td><a href="salestrategy_config_setdiscountamountrule.aspx?strategycode=<%= HttpUtility.UrlEncode(Request.QueryString["strategycode"]) %>">满额减免</a></td></tr></table>
        充值送金额 <asp:CheckBox ID="ckbDonateAmount" runat="server" />
        送代金券 <asp:CheckBox ID="ckbDonateVoucher" runat="server" />
        满额减免 <asp:CheckBox ID="ckbDiscountAmount" runat="server" />
        <a href="salestrategy_editlist.aspx">营销策略</a>
    </form>
</body>
</html>
