<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenter._default"
    CodeBehind="default.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <h1><%= memberInfo == null ? "" : memberInfo.MemberName %></h1>
        <p>会员级别：<%= memberLevelName %> 卡号：<%= memberInfo == null ? "" : memberInfo.CardNo %>
            余额：<%= memberInfo == null ? "" : memberInfo.Account_Balance.ToString("F2") %> 积分：<%= memberInfo == null ? "" : memberInfo.Account_Points.ToString() %></p>
        <ul>
            <li><a href="memberinfo/member_basicinfo.aspx">会员资料</a></li>
            <li><a href="memberinfo/member_accountbook_list.aspx">账户流水</a> <a href="memberinfo/member_walletcharge_list.aspx">充值记录</a> <a href="memberinfo/member_walletwithdraw_list.aspx">提现记录</a></li>
            <li><a href="memberinfo/member_pointbook_list.aspx">积分记录</a> <a href="memberinfo/member_point_consume_list.aspx">积分消费</a></li>
            <li><a href="memberinfo/member_consume_nav.aspx">消费记录</a> <a href="memberinfo/member_pointcard_nav.aspx">计次卡</a> <a href="memberinfo/member_bedonated_nav.aspx">受赠项目</a> <a href="memberinfo/member_voucher_list.aspx">优惠券</a></li>
            <li><a href="giftshop/gift_list.aspx">礼品商城</a> <a href="giftshop/myorder_list.aspx">我的订单</a></li>
            <li><a href="activity/announcement_list.aspx">会员活动</a></li>
            <li><a href="change_password.aspx">修改密码</a> <a href="logout.aspx">退出</a></li>
        </ul>
    </form>
</body>
</html>
