<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume._dayaccount"
    CodeBehind="_dayaccount.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>日结</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        上次结账时间 <asp:Label ID="lblLastDayAccountInfo" runat="server" />
        <div>本次结账预览（未结账的单据）</div>
        <table id="tbStat">
            <tr><td></td><td>笔数</td><td>金额</td></tr>
            <tr><td>充值收款</td><td><span data-key="czskbs"></span></td><td><span data-key="czsk"></span></td></tr>
            <tr><td>充值退款</td><td><span data-key="cztkbs"></span></td><td><span data-key="cztk"></span></td></tr>
            <tr><td>充值合计</td><td></td><td><span data-key="czhj"></span></td></tr>
            <tr><td>消费收款</td><td><span data-key="xfskbs"></span></td><td><span data-key="xfsk"></span></td></tr>
            <tr><td>消费退款</td><td><span data-key="xftkbs"></span></td><td><span data-key="xftk"></span></td></tr>
            <tr><td>消费合计</td><td></td><td><span data-key="xfhj"></span></td></tr>
            <tr><td>计次卡销售收款</td><td><span data-key="jckskbs"></span></td><td><span data-key="jcksk"></span></td></tr>
            <tr><td>计次卡销售退款</td><td><span data-key="jcktkbs"></span></td><td><span data-key="jcktk"></span></td></tr>
            <tr><td>计次卡销售合计</td><td></td><td><span data-key="jckhj"></span></td></tr>
            <tr><td>提现</td><td><span data-key="txbs"></span></td><td><span data-key="txhj"></span></td></tr>
            <tr><td>消耗积分</td><td></td><td><span data-key="cost_points"></span></td></tr>
        </table>
        <table>
            <tr><td>支付方式</td><td>充值</td><td>消费</td><td>计次卡</td><td>提现</td><td>应交</td></tr>
            <tr><td>现金</td><td><span data-key="cz_cash"></span></td><td><span data-key="xf_cash"></span></td><td><span data-key="jck_cash"></span></td><td><span data-key="tx_cash"></span></td><td><span data-key="hj_cash"></span></td></tr>
            <tr><td>信用卡</td><td><span data-key="cz_mastercard"></span></td><td><span data-key="xf_mastercard"></span></td><td><span data-key="jck_mastercard"></span></td><td><span data-key="tx_mastercard"></span></td><td><span data-key="hj_mastercard"></span></td></tr>
            <tr><td>储蓄卡</td><td><span data-key="cz_debitcard"></span></td><td><span data-key="xf_debitcard"></span></td><td><span data-key="jck_debitcard"></span></td><td><span data-key="tx_debitcard"></span></td><td><span data-key="hj_debitcard"></span></td></tr>
            <tr><td>支付宝</td><td><span data-key="cz_zhifubao"></span></td><td><span data-key="xf_zhifubao"></span></td><td><span data-key="jck_zhifubao"></span></td><td><span data-key="tx_zhifubao"></span></td><td><span data-key="hj_zhifubao"></span></td></tr>
            <tr><td>微信</td><td><span data-key="cz_weixin"></span></td><td><span data-key="xf_weixin"></span></td><td><span data-key="jck_weixin"></span></td><td><span data-key="tx_weixin"></span></td><td><span data-key="hj_weixin"></span></td></tr>
            <tr><td>会员账户</td><td><span data-key="cz_wallet"></span></td><td><span data-key="xf_wallet"></span></td><td><span data-key="jck_wallet"></span></td><td><span data-key="tx_wallet"></span></td><td><span data-key="hj_wallet"></span></td></tr>
            <tr><td>欠费记账</td><td><span data-key="cz_qianfeijizhang"></span></td><td><span data-key="xf_qianfeijizhang"></span></td><td><span data-key="jck_qianfeijizhang"></span></td><td><span data-key="tx_qianfeijizhang"></span></td><td><span data-key="hj_qianfeijizhang"></span></td></tr>
            <tr><td>计次卡</td><td><span data-key="cz_jck"></span></td><td><span data-key="xf_jck"></span></td><td><span data-key="jck_jck"></span></td><td><span data-key="tx_jck"></span></td><td><span data-key="hj_jck"></span></td></tr>
            <tr><td>代金券</td><td><span data-key="cz_voucher"></span></td><td><span data-key="xf_voucher"></span></td><td><span data-key="jck_voucher"></span></td><td><span data-key="tx_voucher"></span></td><td><span data-key="hj_voucher"></span></td></tr>
        </table>
        充值赠送合计 <span id="span_czzstotal" runat="server"></span>
        消费优惠合计 <span id="span_xfyhtotal" runat="server"></span> 应交现金大写 <span data-key="hj_cash_dx"></span>
        <br /><input type="button" value="结账" onclick="return postAct('add', '_dayaccount.aspx')" />
        <div id="divResult"></div>
        <script type="text/javascript">
            // The figures of the bills not yet settled (get_dayaccount_statdata.aspx), which the settlement counts.
            window.addEventListener('load', function () {
                var xhr = new XMLHttpRequest(), d = null;
                xhr.open('GET', 'get_dayaccount_statdata.aspx', false);
                xhr.send();
                try { d = JSON.parse(xhr.responseText); } catch (e) { showResult(xhr.responseText); return; }
                var spans = document.querySelectorAll('[data-key]');
                for (var i = 0; i < spans.length; i++) spans[i].innerHTML = d[spans[i].getAttribute('data-key')];
                document.getElementById('span_czzstotal').innerHTML = d.czzshj;
                document.getElementById('span_xfyhtotal').innerHTML = d.xfyhhj;
            });
        </script>
    </form>
</body>
</html>
