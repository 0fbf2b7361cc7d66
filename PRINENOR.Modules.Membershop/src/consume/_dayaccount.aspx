<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume._dayaccount"
    CodeBehind="_dayaccount.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>_dayaccount</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        上次结账 <asp:Label ID="lblLastDayAccountInfo" runat="server" />
        <span id="span_czzstotal" runat="server"></span> <span id="span_xfyhtotal" runat="server"></span>
        <div>充值 <span id="czsk"></span>（<span id="czskbs"></span>笔） 充值退款 <span id="cztk"></span>（<span id="cztkbs"></span>笔） 充值合计 <span id="czhj"></span> 充值赠送 <span id="czzshj"></span></div>
        <div>消费 <span id="xfsk"></span>（<span id="xfskbs"></span>笔） 消费退款 <span id="xftk"></span>（<span id="xftkbs"></span>笔） 消费合计 <span id="xfhj"></span> 消费优惠 <span id="xfyhhj"></span> 积分 <span id="hj_point"></span> 消耗积分 <span id="cost_points"></span></div>
        <div>计次卡销售 <span id="jcksk"></span>（<span id="jckskbs"></span>笔） 退款 <span id="jcktk"></span>（<span id="jcktkbs"></span>笔） 合计 <span id="jckhj"></span> 提现 <span id="txhj"></span>（<span id="txbs"></span>笔） 现金合计大写 <span id="hj_cash_dx"></span></div>
        <table><tr><td></td><td>现金</td><td>信用卡</td><td>借记卡</td><td>支付宝</td><td>微信</td><td>欠费记账</td><td>储值</td><td>计次卡</td><td>代金券</td></tr><tr><td>充值</td><td><span id="cz_cash"></span></td><td><span id="cz_mastercard"></span></td><td><span id="cz_debitcard"></span></td><td><span id="cz_zhifubao"></span></td><td><span id="cz_weixin"></span></td><td><span id="cz_qianfeijizhang"></span></td><td><span id="cz_wallet"></span></td><td><span id="cz_jck"></span></td><td><span id="cz_voucher"></span></td></tr><tr><td>消费</td><td><span id="xf_cash"></span></td><td><span id="xf_mastercard"></span></td><td><span id="xf_debitcard"></span></td><td><span id="xf_zhifubao"></span></td><td><span id="xf_weixin"></span></td><td><span id="xf_qianfeijizhang"></span></td><td><span id="xf_wallet"></span></td><td><span id="xf_jck"></span></td><td><span id="xf_voucher"></span></td></tr><tr><td>计次卡销售</td><td><span id="jck_cash"></span></td><td><span id="jck_mastercard"></span></td><td><span id="jck_debitcard"></span></td><td><span id="jck_zhifubao"></span></td><td><span id="jck_weixin"></span></td><td><span id="jck_qianfeijizhang"></span></td><td><span id="jck_wallet"></span></td><td><span id="jck_jck"></span></td><td><span id="jck_voucher"></span></td></tr><tr><td>提现</td><td><span id="tx_cash"></span></td><td><span id="tx_mastercard"></span></td><td><span id="tx_debitcard"></span></td><td><span id="tx_zhifubao"></span></td><td><span id="tx_weixin"></span></td><td><span id="tx_qianfeijizhang"></span></td><td><span id="tx_wallet"></span></td><td><span id="tx_jck"></span></td><td><span id="tx_voucher"></span></td></tr><tr><td>合计</td><td><span id="hj_cash"></span></td><td><span id="hj_mastercard"></span></td><td><span id="hj_debitcard"></span></td><td><span id="hj_zhifubao"></span></td><td><span id="hj_weixin"></span></td><td><span id="hj_qianfeijizhang"></span></td><td><span id="hj_wallet"></span></td><td><span id="hj_jck"></span></td><td><span id="hj_voucher"></span></td></tr></table>
        <input type="button" value="结账" onclick="return postAct('add')" /> <a href="my_dayaccount_editlist.aspx">我的日结</a>
        <script type="text/javascript">
            // the figures of this operator's unsettled records (get_dayaccount_statdata.aspx)
            window.addEventListener('load', function () {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', 'get_dayaccount_statdata.aspx', true);
                xhr.onload = function () {
                    var d = null; try { d = JSON.parse(xhr.responseText); } catch (e) { showResult(xhr.responseText); return; }
                    for (var k in d) { var el = document.getElementById(k); if (el) el.innerHTML = d[k]; }
                };
                xhr.send();
            });
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>
