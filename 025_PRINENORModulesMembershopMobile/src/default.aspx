<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile._default"
    CodeBehind="_default.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="stat"></div>
        <ul>
            <li><a href="member/member_create.aspx">会员办理</a></li>
            <li><a href="member/member_editlist.aspx">会员查询</a></li>
            <li><a href="walletcharge/step1.aspx">钱包充值</a></li>
            <li><a href="consume/consume_charge_step1.aspx">消费收银</a></li>
            <li><a href="pointcard/pointcard_charge_step1.aspx">计次卡/期限卡办理</a></li>
            <li><a href="gift/gift_in.aspx">礼品入库</a></li>
            <li><a href="gift/gift_out.aspx">礼品出库</a></li>
            <li><a href="gift/gift_stock_list.aspx">礼品库存</a></li>
            <li><a href="goods/chargeitem_in.aspx">商品入库</a></li>
            <li><a href="goods/chargeitem_out.aspx">商品出库</a></li>
            <li><a href="appointment/service-appointment-editlist.aspx">服务预约</a></li>
            <li><a href="shop/order_editlist.aspx">商城订单</a></li>
            <li><a href="shop/list.aspx">退单申请</a></li>
            <li><a href="query/bizlog/consume_charge_list.aspx">消费记录</a></li>
            <li><a href="query/bizlog/wallet_charge_editlist.aspx">充值记录</a></li>
            <li><a href="query/stat/sale_analysis_jingyingqushi_byday.aspx">经营趋势</a></li>
            <li><a href="change_password.aspx">修改密码</a></li>
            <li><a href="logout.aspx">退出</a></li>
        </ul>
    </form>
</body>
</html>
