<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.query.master_dayreport"
    CodeBehind="master_dayreport.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>日报</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        门店 <prn:TextBox ID="txtShop" runat="server" />
        <asp:HiddenField ID="txtShop_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtShop')"><option value="">门店</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict().GetDataList("", "Shop_Code ASC").Rows) { %><option value="<%= r["Shop_Code"] %>"><%= r["Shop_Name"] %></option><% } %></select>
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        充值赠送合计 <span id="span_czzstotal" runat="server" data-key="czzshj"></span>
        消费优惠合计 <span id="span_xfyhtotal" runat="server" data-key="xfyhhj"></span>
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="查询" onclick="loadDayReport('../consume/master_dayreport_getstatdata.aspx', document.getElementById('txtShop_hiddenValue').value)" />
        <table>
            <tr><td>充值收款笔数</td><td><span data-key="czskbs"></span></td><td>充值合计</td><td><span data-key="czhj"></span></td></tr>
            <tr><td>消费收款笔数</td><td><span data-key="xfskbs"></span></td><td>消费合计</td><td><span data-key="xfhj"></span></td></tr>
            <tr><td>计次卡销售收款笔数</td><td><span data-key="jckskbs"></span></td><td>计次卡销售合计</td><td><span data-key="jckhj"></span></td></tr>
            <tr><td>提现笔数</td><td><span data-key="txbs"></span></td><td>提现</td><td><span data-key="txhj"></span></td></tr>
            <tr><td>会员账户余额</td><td><span data-key="hyzhye"></span></td><td>新增会员</td><td><span data-key="xzhy"></span></td></tr>
        </table>
        <table>
            <tr><td>支付方式</td><td>充值</td><td>消费</td><td>计次卡</td><td>提现</td></tr>
            <tr><td>现金</td><td><span data-key="cz_cash"></span></td><td><span data-key="xf_cash"></span></td><td><span data-key="jck_cash"></span></td><td><span data-key="tx_cash"></span></td></tr>
            <tr><td>信用卡</td><td><span data-key="cz_mastercard"></span></td><td><span data-key="xf_mastercard"></span></td><td><span data-key="jck_mastercard"></span></td><td><span data-key="tx_mastercard"></span></td></tr>
            <tr><td>储蓄卡</td><td><span data-key="cz_debitcard"></span></td><td><span data-key="xf_debitcard"></span></td><td><span data-key="jck_debitcard"></span></td><td><span data-key="tx_debitcard"></span></td></tr>
            <tr><td>支付宝</td><td><span data-key="cz_zhifubao"></span></td><td><span data-key="xf_zhifubao"></span></td><td><span data-key="jck_zhifubao"></span></td><td><span data-key="tx_zhifubao"></span></td></tr>
            <tr><td>微信</td><td><span data-key="cz_weixin"></span></td><td><span data-key="xf_weixin"></span></td><td><span data-key="jck_weixin"></span></td><td><span data-key="tx_weixin"></span></td></tr>
            <tr><td>会员账户</td><td><span data-key="cz_wallet"></span></td><td><span data-key="xf_wallet"></span></td><td><span data-key="jck_wallet"></span></td><td><span data-key="tx_wallet"></span></td></tr>
            <tr><td>欠费记账</td><td><span data-key="cz_qianfeijizhang"></span></td><td><span data-key="xf_qianfeijizhang"></span></td><td><span data-key="jck_qianfeijizhang"></span></td><td><span data-key="tx_qianfeijizhang"></span></td></tr>
            <tr><td>计次卡</td><td><span data-key="cz_jck"></span></td><td><span data-key="xf_jck"></span></td><td><span data-key="jck_jck"></span></td><td><span data-key="tx_jck"></span></td></tr>
            <tr><td>代金券</td><td><span data-key="cz_voucher"></span></td><td><span data-key="xf_voucher"></span></td><td><span data-key="jck_voucher"></span></td><td><span data-key="tx_voucher"></span></td></tr>
            <tr><td>积分</td><td></td><td><span data-key="xf_point"></span></td><td></td><td></td></tr>
        </table>
        分类销售 <table id="tbReport"></table>
    </form>
</body>
</html>
