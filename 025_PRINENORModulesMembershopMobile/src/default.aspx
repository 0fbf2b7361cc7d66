<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile._default"
    CodeBehind="_default.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>门店首页</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table id="stat"></table>
        <div id="divResult"></div>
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
        <script type="text/javascript">
            // 经营概况：?act=getData 的今日、昨日、前日数字，生日会员、今日预约、待确认订单、库存不足商品、礼品待确认订单，近七天经营趋势
            (function () {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', 'default.aspx?act=getData', true);
                xhr.onload = function () {
                    var d;
                    try { d = JSON.parse(xhr.responseText); } catch (e) { showResult(xhr.responseText); return; }
                    var rows = [['', '今日', '昨日', '前日']], names = { xzhy: '新增会员', czsk: '充值收款', xfsk: '消费收款', ccsk: '计次卡收款', hytx: '会员提现', xyjy: '现金收款' };
                    for (var k in names) rows.push([names[k], d['jr_' + k], d['zr_' + k], d['qr_' + k]]);
                    rows.push(['今日生日会员', d.hysrsl], ['今日预约', d.yysqsl], ['待确认订单', d.xddsl], ['库存不足商品', d.kcbzspsl], ['礼品待确认订单', d.lpddsl]);
                    for (var i = 0; i < d.jingyingqushi.length; i++) rows.push(['经营趋势 ' + d.jingyingqushi[i].date, d.jingyingqushi[i].value]);
                    var html = '';
                    for (var i = 0; i < rows.length; i++) html += '<tr><td>' + rows[i].join('</td><td>') + '</td></tr>';
                    document.getElementById('stat').innerHTML = html;
                };
                xhr.send();
            })();
        </script>
    </form>
</body>
</html>
