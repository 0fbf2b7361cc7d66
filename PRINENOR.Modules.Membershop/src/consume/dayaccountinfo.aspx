<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.dayaccountinfo"
    CodeBehind="dayaccountinfo.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>dayaccountinfo</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>结账ID <span id="span_RID" runat="server"></span></div>
        <div>操作员 <span id="span_operatorName" runat="server"></span></div>
        <div>结账时间 <span id="span_settleAccountDateTime" runat="server"></span></div>
        <div>充值笔数 <span id="span_czskbs" runat="server"></span></div>
        <div>充值 <span id="span_czsk" runat="server"></span></div>
        <div>充值退款笔数 <span id="span_cztkbs" runat="server"></span></div>
        <div>充值退款 <span id="span_cztk" runat="server"></span></div>
        <div>充值合计 <span id="span_czhj" runat="server"></span></div>
        <div>充值总额 <span id="span_cztotal" runat="server"></span></div>
        <div>充值赠送 <span id="span_czzstotal" runat="server"></span></div>
        <div>消费笔数 <span id="span_xfskbs" runat="server"></span></div>
        <div>消费 <span id="span_xfsk" runat="server"></span></div>
        <div>消费退款笔数 <span id="span_xftkbs" runat="server"></span></div>
        <div>消费退款 <span id="span_xftk" runat="server"></span></div>
        <div>消费合计 <span id="span_xfhj" runat="server"></span></div>
        <div>消费总额 <span id="span_xftotal" runat="server"></span></div>
        <div>消费优惠 <span id="span_xfyhtotal" runat="server"></span></div>
        <div>计次卡销售笔数 <span id="span_jckskbs" runat="server"></span></div>
        <div>计次卡销售 <span id="span_jcksk" runat="server"></span></div>
        <div>计次卡退款笔数 <span id="span_jcktkbs" runat="server"></span></div>
        <div>计次卡退款 <span id="span_jcktk" runat="server"></span></div>
        <div>计次卡合计 <span id="span_jckhj" runat="server"></span></div>
        <div>计次卡总额 <span id="span_jcktotal" runat="server"></span></div>
        <div>提现笔数 <span id="span_txbs" runat="server"></span></div>
        <div>提现 <span id="span_txhj" runat="server"></span></div>
        <div>提现总额 <span id="span_txtotal" runat="server"></span></div>
        <div>积分 <span id="span_hj_point" runat="server"></span></div>
        <div>消耗积分 <span id="span_cost_points" runat="server"></span></div>
        <div>应交现金大写 <span id="span_yjxxdx" runat="server"></span></div>
        <table><tr><td></td><td>现金</td><td>信用卡</td><td>借记卡</td><td>支付宝</td><td>微信</td><td>欠费记账</td><td>储值</td><td>计次卡</td><td>代金券</td></tr><tr><td>充值</td><td><span id="span_cz_cash" runat="server"></span></td><td><span id="span_cz_mastercard" runat="server"></span></td><td><span id="span_cz_debitcard" runat="server"></span></td><td><span id="span_cz_zhifubao" runat="server"></span></td><td><span id="span_cz_weixin" runat="server"></span></td><td><span id="span_cz_qiafeijizhang" runat="server"></span></td><td><span id="span_cz_wallet" runat="server"></span></td><td><span id="span_cz_jck" runat="server"></span></td><td><span id="span_cz_voucher" runat="server"></span></td></tr><tr><td>消费</td><td><span id="span_xf_cash" runat="server"></span></td><td><span id="span_xf_mastercard" runat="server"></span></td><td><span id="span_xf_debitcard" runat="server"></span></td><td><span id="span_xf_zhifubao" runat="server"></span></td><td><span id="span_xf_weixin" runat="server"></span></td><td><span id="span_xf_qiafeijizhang" runat="server"></span></td><td><span id="span_xf_wallet" runat="server"></span></td><td><span id="span_xf_jck" runat="server"></span></td><td><span id="span_xf_voucher" runat="server"></span></td></tr><tr><td>计次卡销售</td><td><span id="span_jck_cash" runat="server"></span></td><td><span id="span_jck_mastercard" runat="server"></span></td><td><span id="span_jck_debitcard" runat="server"></span></td><td><span id="span_jck_zhifubao" runat="server"></span></td><td><span id="span_jck_weixin" runat="server"></span></td><td><span id="span_jck_qiafeijizhang" runat="server"></span></td><td><span id="span_jck_wallet" runat="server"></span></td><td><span id="span_jck_jck" runat="server"></span></td><td><span id="span_jck_voucher" runat="server"></span></td></tr><tr><td>提现</td><td><span id="span_tx_cash" runat="server"></span></td><td><span id="span_tx_mastercard" runat="server"></span></td><td><span id="span_tx_debitcard" runat="server"></span></td><td><span id="span_tx_zhifubao" runat="server"></span></td><td><span id="span_tx_weixin" runat="server"></span></td><td><span id="span_tx_qiafeijizhang" runat="server"></span></td><td><span id="span_tx_wallet" runat="server"></span></td><td><span id="span_tx_jck" runat="server"></span></td><td><span id="span_tx_voucher" runat="server"></span></td></tr><tr><td>合计</td><td><span id="span_skhj_cash" runat="server"></span></td><td><span id="span_skhj_mastercard" runat="server"></span></td><td><span id="span_skhj_debitcard" runat="server"></span></td><td><span id="span_skhj_zhifubao" runat="server"></span></td><td><span id="span_skhj_weixin" runat="server"></span></td><td><span id="span_skhj_qianfeijizhang" runat="server"></span></td><td><span id="span_skhj_wallet" runat="server"></span></td><td><span id="span_skhj_jck" runat="server"></span></td><td><span id="span_skhj_voucher" runat="server"></span></td></tr></table>
        <input type="hidden" id="hf_hj_point" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
