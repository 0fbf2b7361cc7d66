<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.account.myaccount_nav" CodeBehind="myaccount_nav.ascx.cs" %>
<div class="nav">
    <a href="member_accountbook_list.aspx">账户流水</a> <a href="member_pointbook_list.aspx">积分流水</a> <a href="../entityshop/consume/member_chargebook_list.aspx">消费记录</a>
    <a href="member_walletcharge_list.aspx">充值记录</a> <a href="member_walletwithdraw_list.aspx">提现记录</a>
    <a href="member_pointcard_list.aspx">计次卡</a> <a href="member_voucher_list.aspx">优惠券</a>
    <a href="wallet_charge.aspx">在线充值</a> <a href="withdraw_request.aspx">申请提现</a> <a href="withdrawrequest_list.aspx">提现申请记录</a>
</div>
