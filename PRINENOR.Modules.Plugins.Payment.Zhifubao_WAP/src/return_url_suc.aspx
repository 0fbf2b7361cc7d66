<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.return_url_suc"
    CodeBehind="return_url_suc.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>支付成功</title>
</head>
<body>
    <% if (unifiedOrderInfo != null && unifiedOrderInfo.RID != 0) { %>
    <h3>支付成功</h3>
    <p>订单号：<%= unifiedOrderInfo.Order_No %></p>
    <p>支付金额：<%= unifiedOrderInfo.Payed_Amount.ToString("F2") %> 元</p>
    <p>支付方式：<%= unifiedOrderInfo.Payment_Interface_Name %></p>
    <p>支付时间：<%= unifiedOrderInfo.Payed_Date.ToString("yyyy-MM-dd HH:mm:ss") %></p>
    <% } else { %>
    <h3>未找到该支付订单</h3>
    <% } %>
    <a href="/mycenter/mobile/">返回会员中心</a>
</body>
</html>
