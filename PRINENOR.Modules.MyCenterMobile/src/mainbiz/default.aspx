<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.mainbiz._default"
    CodeBehind="default.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div class="memberinfo">
            <span class="membername"><%= memberInfo.MemberName %></span>
            <span class="level"><%= memberLevelName %></span>
            余额：<span class="balance"><%= memberInfo.Account_Balance.ToString("F2") %></span> <a href="/mycenter/mobile/account/wallet_charge.aspx">在线充值</a>
            积分：<span class="points"><%= memberInfo.Account_Points %></span>
        </div>
        <div class="nav">
            <a href="/mycenter/mobile/account/accountbook_list.aspx">账户流水</a> <a href="/mycenter/mobile/account/pointbook_list.aspx">积分流水</a>
            <a href="/mycenter/mobile/account/walletcharge_list.aspx">充值<%= GetWalletChargeData() %></a> <a href="/mycenter/mobile/entityshop/member_consume_list.aspx">消费<%= GetConsumeData() %></a>
            <a href="/mycenter/mobile/account/withdraw_list.aspx">提现<%= GetWithdrawData() %></a> <a href="/mycenter/mobile/account/pointcard_list.aspx">计次卡<%= GetPointCardData() %></a>
            <a href="/mycenter/mobile/account/voucher_list.aspx">优惠券<%= GetVoucherData() %></a>
            <a href="/mycenter/mobile/personal/personalinfo.aspx">个人资料</a> <a href="/mycenter/mobile/personal/addr_editlist.aspx">收货地址</a>
            <a href="/mycenter/mobile/personal/change_password.aspx">修改密码</a> <a href="/mycenter/mobile/mainbiz/giftshop/gift_list.aspx">礼品商城</a>
            <a href="/mycenter/mobile/appointment/item_list.aspx">服务预约</a> <a href="/mycenter/mobile/shop/myorder_list.aspx">商城订单</a> <a href="/mycenter/mobile/activity/announcement_list.aspx">活动公告</a>
            <a href="/mycenter/mobile/contact/default.aspx">联系我们</a> <a href="/mycenter/mobile/logout.aspx">退出</a>
        </div>
    </form>
</body>
</html>
