<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.settle_suc"
    CodeBehind="settle_suc.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>订单提交成功</title>
</head>
<body>
    <form id="Form1" runat="server">
        <% if (orderInfo != null) { %>
        <div class="suc">订单提交成功！订单号：<span id="orderNo"><%= orderInfo.Order_No %></span>，应付金额：￥<%= orderInfo.Order_Charges.ToString("F2") %>，支付方式：<%= orderInfo.PayType_Name %>，
            订单状态：<%= PRINENOR.Modules.Shop.Core.Enums.Order.Converter.StatusConverter.Convert_Value_ToText(orderInfo.Order_Status, false) %>（<%= orderInfo.Is_Payed == "1" ? "已支付" : "未支付" %>）</div>
        <% } %>
        <asp:Panel ID="pnlPay" runat="server">
            <asp:Button ID="btnPay" runat="server" Text="立即支付" OnClick="btnPay_Click" />
        </asp:Panel>
        <a href="default.aspx">继续购物</a>
    </form>
</body>
</html>
