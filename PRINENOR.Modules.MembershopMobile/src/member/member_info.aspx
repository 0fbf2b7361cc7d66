<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.member.member_info"
    CodeBehind="member_info.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员信息</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        姓名 <asp:Label ID="lblName" runat="server" /><br />
        性别 <asp:Label ID="lblSex" runat="server" /><br />
        生日 <asp:Label ID="lblBirthDate" runat="server" /><br />
        身份证号 <asp:Label ID="lblIDCardNo" runat="server" /><br />
        手机号 <asp:Label ID="lblMobileNo" runat="server" /><br />
        微信号 <asp:Label ID="lblWeixinNo" runat="server" /><br />
        邮箱 <asp:Label ID="lblEmail" runat="server" /><br />
        地址 <asp:Label ID="lblContactAddress" runat="server" /><br />
        会员卡号 <asp:Label ID="lblCardNo" runat="server" /><br />
        会员级别 <asp:Label ID="lblLevelName" runat="server" /><br />
        钱包余额 <asp:Label ID="lblAccountBalance" runat="server" /><br />
        积分 <asp:Label ID="lblPoints" runat="server" /><br />
        累计充值 <asp:Label ID="lblTotalChargeAmount" runat="server" /><br />
        累计提现 <asp:Label ID="lblTotalWithdrawAmount" runat="server" /><br />
        累计消费 <asp:Label ID="lblTotalConsumeAmount" runat="server" /><br />
        累计计次卡充值 <asp:Label ID="lblTotalPointCardChargeAmount" runat="server" /><br />
        累计计次卡消费 <asp:Label ID="lblTotalPointCardConsumeAmount" runat="server" /><br />
        累计受赠 <asp:Label ID="lblTotalBeDonatedAmount" runat="server" /><br />
        累计赠送消费 <asp:Label ID="lblTotalDonatedConsumeAmount" runat="server" /><br />
        办理日期 <asp:Label ID="lblCreateDate" runat="server" /><br />
        办理人 <asp:Label ID="lblOperatorName" runat="server" /><br />
        介绍人 <asp:Label ID="lblIntroducerName" runat="server" /><br />
        业务员 <asp:Label ID="lblSalesmanName" runat="server" /><br />
        门店 <asp:Label ID="lblShopName" runat="server" /><br />
        状态 <asp:Label ID="lblStatus" runat="server" /><br />
        备注 <asp:Label ID="lblRemark" runat="server" /><br />
        <input type="hidden" name="hfMemberID" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["memberID"]) %>" />
        <input type="button" value="挂失" onclick="return postAct('freeze')" />
        <input type="button" value="解挂" onclick="return postAct('unfreeze')" />
        <div id="divResult"></div>
        <% string mid = HttpUtility.UrlEncode(Request.QueryString["memberID"]); %>
        <a href="member_modify.aspx?MemberID=<%= mid %>">修改资料</a>
        <a href="member_reset_password.aspx?MemberID=<%= mid %>">重置密码</a>
        <a href="../walletcharge/wallet_charge_step2.aspx?MemberID=<%= mid %>">钱包充值</a>
        <a href="../consume/consume_charge_step2.aspx?MemberID=<%= mid %>">消费收银</a>
        <a href="../pointcard/charge_by_free.aspx?MemberID=<%= mid %>">计次卡办理</a>
        <a href="../pointcard/charge_by_month.aspx?MemberID=<%= mid %>">期限卡办理</a>
        <a href="memberinfo/member_consume_list.aspx?memberid=<%= mid %>">消费记录</a>
        <a href="memberinfo/member_walletcharge_list.aspx?memberid=<%= mid %>">充值记录</a>
        <a href="member_editlist.aspx">会员查询</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
