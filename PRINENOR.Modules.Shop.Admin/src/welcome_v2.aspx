<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.welcome_v2"
    CodeBehind="welcome_v2.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商城首页</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <table>
            <tr><td>前日订单数</td><td id="qr_orderCount"></td><td>前日销售额</td><td id="qr_orderAmount"></td></tr>
            <tr><td>昨日订单数</td><td id="zr_orderCount"></td><td>昨日销售额</td><td id="zr_orderAmount"></td></tr>
            <tr><td><a href="sale/order_editlist.aspx?status=107&issearch=1">待确认订单</a></td><td id="order_dqr"></td><td><a href="sale/order_editlist.aspx?status=110&issearch=1">配货中订单</a></td><td id="order_phz"></td></tr>
            <tr><td>退单待审核</td><td id="orderRefund_dsh"></td><td>审核通过待退款</td><td id="orderRefund_shtgdtk"></td></tr>
            <tr><td>已审核待退款</td><td id="orderRefund_yshdtk"></td><td>退款失败</td><td id="orderRefund_tksb"></td></tr>
        </table>
        <h4>近七日订单数</h4><table id="orderCount_qushi"></table>
        <h4>近七日销售额</h4><table id="orderAmount_qushi"></table>
        <div id="divResult"></div>
        <script type="text/javascript">
            // the home figures: the page's ?act=getStatData answers them as JSON
            window.addEventListener('load', function () {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', location.pathname + '?act=getStatData', true);
                xhr.onload = function () {
                    var d;
                    try { d = JSON.parse(xhr.responseText); } catch (e) { showResult(xhr.responseText); return; }
                    for (var k in d) {
                        var el = document.getElementById(k);
                        if (!el) continue;
                        if (d[k] instanceof Array) {
                            var html = '';
                            for (var i = 0; i < d[k].length; i++) html += '<tr><td>' + d[k][i].date + '</td><td>' + d[k][i].value + '</td></tr>';
                            el.innerHTML = html;
                        } else el.innerHTML = d[k];
                    }
                };
                xhr.send();
            });
        </script>
    </form>
</body>
</html>
