<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.saleactivity_config_nav"
    CodeBehind="saleactivity_config_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>活动规则</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        活动类型 <asp:Label ID="lblBizType" runat="server" />
        活动 <asp:Label ID="lblStrategyName" runat="server" />
        <table><tr id="tr_DonateAmount" runat="server"><td><a href="SaleActivity_Config_SetDonateAmountRule.aspx?activitycode=<%= Request.QueryString["activitycode"] %>">充值赠送金额规则</a></td></tr></table>
        已启用 <asp:CheckBox ID="ckbDonateAmount" runat="server" />
        <table><tr id="tr_DiscountAmount" runat="server"><td><a href="SaleActivity_Config_SetDiscountAmountRule.aspx?activitycode=<%= Request.QueryString["activitycode"] %>">消费满额优惠规则</a></td></tr></table>
        已启用 <asp:CheckBox ID="ckbDiscountAmount" runat="server" />
        <table><tr id="tr_DonateVoucher" runat="server"><td>赠送代金券</td></tr></table>
        已启用 <asp:CheckBox ID="ckbDonateVoucher" runat="server" />
        <a href="SaleActivity_Config_SetDonatePointRule.aspx?activitycode=<%= Request.QueryString["activitycode"] %>">赠送积分规则</a> <a href="SaleActivity_EditList.aspx">活动列表</a>
    </form>
</body>
</html>
