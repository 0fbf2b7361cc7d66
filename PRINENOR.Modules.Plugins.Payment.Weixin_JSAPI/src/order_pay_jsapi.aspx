<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.order_pay_jsapi"
    CodeBehind="order_pay_jsapi.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>微信支付</title>
    <meta name="viewport" content="width=device-width, initial-scale=1" />
</head>
<body>
    <form id="Form1" runat="server">
        <p>支付金额：<asp:Label ID="lblTotalFee" runat="server" /> 元</p>
        <asp:HiddenField ID="hfOrderType" runat="server" />
        <asp:HiddenField ID="hfOutTradeNo" runat="server" />
        <input type="button" value="立即支付" onclick="callpay()" />
    </form>
    <script type="text/javascript">
        // 微信内置浏览器的 JS-SDK 支付；完成后到结果页查询订单
        function jsApiCall() {
            WeixinJSBridge.invoke('getBrandWCPayRequest', <%= wxJsApiParam %>, function (res) {
                window.location.href = "return_url.aspx?out_trade_no=" + encodeURIComponent(document.getElementById("hfOutTradeNo").value);
            });
        }
        function callpay() {
            if (typeof WeixinJSBridge == "undefined") {
                document.addEventListener('WeixinJSBridgeReady', jsApiCall, false);
            } else {
                jsApiCall();
            }
        }
    </script>
</body>
</html>
