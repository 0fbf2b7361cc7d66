<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.config"
    CodeBehind="config.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>账户信息</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <h1><%= memberInfo == null ? "" : memberInfo.MemberName %></h1>
        <p><%= memberLevelName %> <%= memberInfo == null ? "" : memberInfo.CardNo %>
            余额：<%= memberInfo == null ? "" : memberInfo.Account_Balance.ToString("F2") %> 积分：<%= memberInfo == null ? "" : memberInfo.Account_Points.ToString() %></p>
        <ul>
            <li><a href="memberinfo/member_basicinfo.aspx">会员资料</a> <a href="change_password.aspx">修改密码</a></li>
            <li><a href="memberinfo/member_accountbook_list.aspx">账户流水</a> <a href="memberinfo/wallet_charge_list.aspx">充值记录</a> <a href="memberinfo/member_withdraw_list.aspx">提现记录</a></li>
            <li><a href="memberinfo/member_pointbook_list.aspx">积分记录</a> <a href="memberinfo/member_consume_list.aspx">消费记录</a> <a href="memberinfo/member_pointcard_list.aspx">计次卡</a></li>
            <li><a href="memberinfo/member_chargeitem_list.aspx">受赠项目</a> <a href="memberinfo/member_chargeitem_bedonated_list.aspx">受赠记录</a> <a href="memberinfo/member_voucher_list.aspx">优惠券</a></li>
            <li><a href="../activity/announcement_list.aspx">会员活动</a></li>
            <li><a href="/modules/mycenter/giftshop/gift_list.aspx">礼品商城</a> <a href="../giftshop/shoppingcart.aspx">购物车</a> <a href="/modules/mycenter/giftshop/myorder_list.aspx">我的订单</a></li>
            <li><a href="../logout.aspx">退出</a></li>
        </ul>
    </form>
</body>
</html>
