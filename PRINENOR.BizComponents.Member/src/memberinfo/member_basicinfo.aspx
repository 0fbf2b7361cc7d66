<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.memberinfo.member_basicinfo"
    CodeBehind="member_basicinfo.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>状态 <asp:Label ID="lblStatus" runat="server" /></div>
        <div>姓名 <asp:Label ID="lblName" runat="server" /></div>
        <div>性别 <asp:Label ID="lblSex" runat="server" /></div>
        <div>出生日期 <asp:Label ID="lblBirthDate" runat="server" /></div>
        <div>身份证号 <asp:Label ID="lblIDCardNo" runat="server" /></div>
        <div>手机号 <asp:Label ID="lblMobileNo" runat="server" /></div>
        <div>微信号 <asp:Label ID="lblWeixinNo" runat="server" /></div>
        <div>邮箱 <asp:Label ID="lblEmail" runat="server" /></div>
        <div>联系地址 <asp:Label ID="lblContactAddress" runat="server" /></div>
        <div>会员卡号 <asp:Label ID="lblCardNo" runat="server" /></div>
        <div>会员级别 <asp:Label ID="lblLevelName" runat="server" /></div>
        <div>账户余额 <asp:Label ID="lblAccountBalance" runat="server" /></div>
        <div>积分 <asp:Label ID="lblPoints" runat="server" /></div>
        <div>累计充值 <asp:Label ID="lblTotalChargeAmount" runat="server" /></div>
        <div>累计提现 <asp:Label ID="lblTotalWithdrawAmount" runat="server" /></div>
        <div>累计消费 <asp:Label ID="lblTotalConsumeAmount" runat="server" /></div>
        <div>累计充次 <asp:Label ID="lblTotalPointCardChargeAmount" runat="server" /></div>
        <div>累计消次 <asp:Label ID="lblTotalPointCardConsumeAmount" runat="server" /></div>
        <div>累计受赠 <asp:Label ID="lblTotalBeDonatedAmount" runat="server" /></div>
        <div>累计赠送消费 <asp:Label ID="lblTotalDonatedConsumeAmount" runat="server" /></div>
        <div>办卡日期 <asp:Label ID="lblCreateDate" runat="server" /></div>
        <div>操作员 <asp:Label ID="lblOperatorName" runat="server" /></div>
        <div>推荐人 <asp:Label ID="lblIntroducerName" runat="server" /></div>
        <div>客户经理 <asp:Label ID="lblSalesmanName" runat="server" /></div>
        <div>办理门店 <asp:Label ID="lblShopName" runat="server" /></div>
        <div>备注 <asp:Label ID="lblRemark" runat="server" /></div>
    </form>
</body>
</html>
