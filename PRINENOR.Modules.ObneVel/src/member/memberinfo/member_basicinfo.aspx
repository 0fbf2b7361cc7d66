<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.memberinfo.member_basicinfo"
    CodeBehind="member_basicinfo.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员资料</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <br />姓名 <asp:Label ID="lblName" runat="server" />
        <br />性别 <asp:Label ID="lblSex" runat="server" />
        <br />出生日期 <asp:Label ID="lblBirthDate" runat="server" />
        <br />身份证号 <asp:Label ID="lblIDCardNo" runat="server" />
        <br />手机号 <asp:Label ID="lblMobileNo" runat="server" />
        <br />微信号 <asp:Label ID="lblWeixinNo" runat="server" />
        <br />电子邮件 <asp:Label ID="lblEmail" runat="server" />
        <br />联系地址 <asp:Label ID="lblContactAddress" runat="server" />
        <br />会员卡号 <asp:Label ID="lblCardNo" runat="server" />
        <br />会员级别 <asp:Label ID="lblLevelName" runat="server" />
        <br />账户余额 <asp:Label ID="lblAccountBalance" runat="server" />
        <br />积分 <asp:Label ID="lblPoints" runat="server" />
        <br />累计充值 <asp:Label ID="lblTotalChargeAmount" runat="server" />
        <br />累计提现 <asp:Label ID="lblTotalWithdrawAmount" runat="server" />
        <br />累计消费 <asp:Label ID="lblTotalConsumeAmount" runat="server" />
        <br />累计充次 <asp:Label ID="lblTotalPointCardChargeAmount" runat="server" />
        <br />累计划次 <asp:Label ID="lblTotalPointCardConsumeAmount" runat="server" />
        <br />累计受赠 <asp:Label ID="lblTotalBeDonatedAmount" runat="server" />
        <br />赠品划次 <asp:Label ID="lblTotalDonatedConsumeAmount" runat="server" />
        <br />办卡日期 <asp:Label ID="lblCreateDate" runat="server" />
        <br />操作员 <asp:Label ID="lblOperatorName" runat="server" />
        <br />推荐人 <asp:Label ID="lblIntroducerName" runat="server" />
        <br />客户经理 <asp:Label ID="lblSalesmanName" runat="server" />
        <br />办理门店 <asp:Label ID="lblShopName" runat="server" />
        <br />状态 <asp:Label ID="lblStatus" runat="server" />
        <br />备注 <asp:Label ID="lblRemark" runat="server" />
        <br /><a href="member_accountbook_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">账户流水</a> <a href="member_pointbook_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">积分流水</a> <a href="member_walletcharge_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">充值记录</a> <a href="member_walletwithdraw_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">提现记录</a>
        <a href="member_chargebook_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">消费记录</a> <a href="member_chargeitem_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">消费项目</a> <a href="member_pointcard_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">计次卡</a> <a href="member_pointcardcharge_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">购卡记录</a>
        <a href="member_point_consume_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">计次卡消费</a> <a href="member_chargeitem_bedonated_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">受赠项目</a> <a href="member_pointcard_chargebook_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">赠品划次</a> <a href="member_voucher_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["MemberID"]) %>">代金券</a>
        <a href="../member_editlist.aspx">会员列表</a>
    </form>
</body>
</html>
