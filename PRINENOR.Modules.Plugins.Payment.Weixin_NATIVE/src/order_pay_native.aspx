<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.order_pay_native"
    CodeBehind="order_pay_native.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>微信扫码支付</title>
</head>
<body>
    <form id="Form1" runat="server">
        <p>支付金额：<asp:Label ID="lblTotalFee" runat="server" /> 元</p>
        <p>请使用微信扫一扫，扫描二维码支付：</p>
        <asp:Image ID="imgQRCode" runat="server" />
        <asp:HiddenField ID="hfOutTradeNo" runat="server" />
        <asp:HiddenField ID="hfOrderType" runat="server" />
    </form>
    <script type="text/javascript">
        // 查询订单是否已支付，支付后转到结果页
        function queryOrder() {
            var no = document.getElementById("hfOutTradeNo").value;
            var xhr = new XMLHttpRequest();
            xhr.open("GET", "order_pay_native.aspx?act=queryOrder&out_trade_no=" + encodeURIComponent(no) + "&t=" + new Date().getTime(), true);
            xhr.onreadystatechange = function () {
                if (xhr.readyState != 4) return;
                if (xhr.status == 200 && xhr.responseText.indexOf("ok|") == 0) {
                    window.location.href = "return_url.aspx?weixin_trade_no=" + encodeURIComponent(xhr.responseText.substring(3));
                } else {
                    setTimeout(queryOrder, 3000);
                }
            };
            xhr.send(null);
        }
        setTimeout(queryOrder, 3000);
    </script>
</body>
</html>
