<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.shop.order_view"
    CodeBehind="order_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>订单详情</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>订单号：<%= orderInfo.Order_No %> 状态：<%= PRINENOR.Modules.Shop.Core.Enums.Order.Converter.StatusConverter.Convert_Value_ToText(orderInfo.Order_Status, true) %>
            金额：<%= orderInfo.Order_Charges.ToString("F2") %> 支付：<%= orderInfo.PayType_Name %> <%= orderInfo.Is_Payed == "1" ? "已付款" : "未付款" %>
            物流：<%= orderInfo.Express_Company_Name %> <%= orderInfo.Express_TrackingNo %></div>
        <div>收货人：<%= orderInfo.ShipTo_Customer_Name %> <%= orderInfo.ShipTo_Customer_Mobile %> <%= orderInfo.ShipTo_Province_Name %><%= orderInfo.ShipTo_City_Name %><%= orderInfo.ShipTo_District_Name %><%= orderInfo.ShipTo_Address %></div>
        <asp:Repeater ID="rpOrderItems" runat="server"><ItemTemplate><div class="item"><%# Eval("Product_Name") %> <%# Eval("SKU_Content") %> ￥<%# Eval("Price", "{0:F2}") %> × <%# Eval("Quantity", "{0:0.##}") %>
            <a href="/mycenter/shop/product_review.aspx?orderID=<%# Eval("Order_ID") %>&productID=<%# Eval("Product_ID") %>">评论</a></div></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:DropDownList ID="ddlReason" runat="server"><asp:ListItem>不想买了</asp:ListItem><asp:ListItem>信息填写错误</asp:ListItem></asp:DropDownList>
        <% if (orderInfo.Order_Status == "103" || orderInfo.Order_Status == "107") { %><input type="button" value="取消订单" onclick="cancelOrder()" /><% } %>
        <% if (orderInfo.Is_Refund_Post == "1") { %><a href="orderrefund_view.aspx?refundNo=<%= orderInfo.Refund_No %>">查看退单申请</a>
        <% } else if (orderInfo.Order_Status != "203") { %><a href="order_refund_post.aspx?orderID=<%= orderInfo.Order_ID %>">退款/退货</a><% } %>
        <% if (orderInfo.Order_Status == "113") { %><input type="button" value="确认收货" onclick="postAct('orderFinish', location.href)" /><% } %>
    </form>
    <script type="text/javascript">
        function cancelOrder() { var fd = new FormData(document.forms[0]); fd.append('reason', document.getElementById('ddlReason').value); var x = new XMLHttpRequest(); x.open('POST', location.pathname + '?act=orderCancel'); x.onload = function () { if (x.responseText == 'ok') location.reload(); else showResult(x.responseText); }; x.send(fd); }
    </script>
</body>
</html>
