<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.shop.order_view"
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
            <a href="product_review.aspx?orderID=<%# Eval("Order_ID") %>&productID=<%# Eval("Product_ID") %>">评论</a></div></ItemTemplate></asp:Repeater>
        <input type="hidden" id="hfKey" name="hfKey" value="<%= orderInfo.Order_ID %>" />
        <% if (orderInfo.Is_Refund_Post == "1") { %><a href="orderrefund_view.aspx?refundNo=<%= orderInfo.Refund_No %>">查看退单申请</a>
        <% } else if (orderInfo.Order_Status != "203") { %><a href="order_refund_post.aspx?orderID=<%= orderInfo.Order_ID %>">退款/退货</a><% } %>
        <% if (orderInfo.Order_Status == "103" || orderInfo.Order_Status == "107") { %>取消原因：<select name="reason"><option>不想买了</option><option>信息填写错误</option></select> <input type="button" value="取消订单" onclick="postAct('orderCancel', location.href)" /><% } %>
        <a href="myorder_list.aspx">我的订单</a>
        <% if (orderInfo.Order_Status == "113") { %><input type="button" value="确认收货" onclick="postAct('orderFinish', location.href)" /><% } %>
    </form>
</body>
</html>
