<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile._default"
    CodeBehind="default.aspx.cs" %>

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
                        <li><a href="query/bizlog/wallet_charge_editlist.aspx">充值记录</a></li>
            <li><a href="query/stat/sale_analysis_jingyingqushi_byday.aspx">经营趋势</a></li>
            <li><a href="query/bizlog/consume_charge_list.aspx">消费记录</a>、<a href="pointcard/charge_by_free_editlist.aspx">计次卡办理记录</a>、<a href="pointcard/charge_by_month_editlist.aspx">期限卡办理记录</a></li>
            <li><a href="gift/gift_in_editlist.aspx">礼品入库单</a>、<a href="gift/gift_out_editlist.aspx">礼品出库单</a>、<a href="goods/chargeitem_in_editlist.aspx">商品入库单</a>、<a href="goods/chargeitem_out_editlist.aspx">商品出库单</a>、<a href="goods/chargeitem_stock_list.aspx">商品库存</a></li>
            <li>查询：<a href="query/stat/sale_analysis_chongzhiqushi_byday.aspx">充值趋势</a>、<a href="query/stat/sale_analysis_huiyuanbanli_byday.aspx">会员办理</a>、<a href="query/stat/member_createtype_stat.aspx">会员办理方式</a>、<a href="query/stat/sale_analysis_xiaofeiqunti.aspx">消费群体</a>、<a href="query/stat/sale_analysis_xiaofeidangci.aspx">消费档次</a>、<a href="query/stat/sale_analysis_fenleixiaoshou.aspx">分类销售</a>、<a href="query/stat/sale_analysis_fukuanfangshi.aspx">消费付款方式</a>、<a href="query/stat/walletcharge_analysis_fukuanfangshi.aspx">充值付款方式</a>、<a href="query/stat/sale_analysis_itemsale_selectitem.aspx">项目销售</a>、<a href="query/stat/chargeitem_salerank_list.aspx">商品销售排行</a>、<a href="query/stat/chargeitem_stockinsum_list.aspx">入库汇总</a>、<a href="query/stat/chargeitem_stockoutsum_list.aspx">出库汇总</a>、<a href="query/stat/chargeitem_stockinsufficient_list.aspx">库存不足</a>、<a href="query/stat/chargeitem_supplier_providesummary.aspx">供应商供货汇总</a>、<a href="query/stat/chargeitem_supplier_provideitemsstat_step1.aspx">供应商供货统计</a>、<a href="query/stat/chargeitem_supplysource_selectitem.aspx">商品供货来源</a>、<a href="query/stock/chargeitem_stock_list.aspx">库存查询</a>、<a href="appointment/service-appointment-stat.aspx">预约统计</a></li>
            <li>商城查询：<a href="query/shop/ordercharges_stat_byday.aspx">订单金额</a>、<a href="query/shop/ordercount_stat_byday.aspx">订单数</a>、<a href="query/shop/product_salerank_list.aspx">商品销售排行</a></li>
            <li><a href="member/default.aspx">微信扫码</a></li>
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
