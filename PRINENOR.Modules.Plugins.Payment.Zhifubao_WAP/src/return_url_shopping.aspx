<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.return_url"
    CodeBehind="return_url.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>支付结果</title>
</head>
<body>
    <% if (paymentplat_PayResult && localSystem_ProcessResult) { %>
    <h3>支付成功</h3>
    <% if (shoppingOrderNo != "") { %><p>商品订单：<%= shoppingOrderNo %></p><% } %>
    <% } else { %>
    <h3>支付未完成</h3>
    <p><%= paymentplat_PayFailedReason %><%= localSystem_ProcessFailedReason %><%= application_exceptionInfo %></p>
    <% } %>
    <a href="/mycenter/mobile/">返回会员中心</a>
</body>
</html>
