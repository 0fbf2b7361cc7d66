<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.shop.order_view"
    CodeBehind="order_view.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>订单详情</title>
</head>
<body>
    <form id="Form1" runat="server">
        <div>订单号：<%= orderInfo.Order_No %> 会员：<%= orderInfo.Member_Name %>
            状态：<%= PRINENOR.Modules.Shop.Core.Enums.Order.Converter.StatusConverter.Convert_Value_ToText(orderInfo.Order_Status, true) %>
            金额：<%= orderInfo.Order_Charges.ToString("F2") %> 支付：<%= orderInfo.PayType_Name %> <%= orderInfo.Is_Payed == "1" ? "已付款" : "未付款" %></div>
        <div>收货人：<%= orderInfo.ShipTo_Customer_Name %> <%= orderInfo.ShipTo_Customer_Mobile %> <%= orderInfo.ShipTo_Address %></div>
        <% if (isRefund) { %><div><a href="orderrefund_view.aspx?rid=<%= refundID %>">会员已申请退款/退货，点此处理</a></div><% } %>
        <asp:Repeater ID="rpOrderItems" runat="server"><ItemTemplate><div class="item"><%# Eval("Product_Name") %> <%# Eval("SKU_Content") %> ￥<%# Eval("Price", "{0:F2}") %> × <%# Eval("Quantity", "{0:0.##}") %></div></ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayLogs" runat="server"><ItemTemplate><div class="log"><%# Eval("Pay_Date", "{0:yyyy-MM-dd HH:mm}") %> <%# Eval("PayType_Name") %> <%# Eval("Pay_Amount", "{0:F2}") %></div></ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><ItemTemplate><div class="log"><%# Eval("Opr_Date", "{0:yyyy-MM-dd HH:mm}") %> <%# Eval("Operator_Name") %> <%# Eval("Opr_Desc") %></div></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <div><input type="button" value="配货" onclick="act('orderPrepare')" /></div>
        <div>发货：<asp:DropDownList ID="ddlExpressCompany" runat="server" /> 快递单号：<prn:TextBox ID="txtTrackingNo" runat="server" />
            <input type="button" value="发货" onclick="act('orderShip', { expressCompanyCode: document.getElementById('ddlExpressCompany').value, trackingNo: document.getElementById('txtTrackingNo').value })" /></div>
        <div>更新快递单号：<asp:DropDownList ID="ddlExpressCompany2" runat="server" /> <prn:TextBox ID="txtTrackingNo2" runat="server" />
            <input type="button" value="更新" onclick="act('updateExpressTrackingNo', { expressCompanyCode: document.getElementById('ddlExpressCompany2').value, trackingNo: document.getElementById('txtTrackingNo2').value })" /></div>
        <div><input type="button" value="签收" onclick="act('orderFinish')" /></div>
        <div>关闭：<asp:DropDownList ID="ddlReason" runat="server"><asp:ListItem>会员要求取消</asp:ListItem><asp:ListItem>缺货</asp:ListItem></asp:DropDownList>
            <input type="button" value="关闭订单" onclick="act('orderClose', { reason: document.getElementById('ddlReason').value })" /></div>
    </form>
    <script type="text/javascript">
        function act(name, extra) {
            var fd = new FormData(document.forms[0]); for (var k in (extra || {})) fd.append(k, extra[k]);
            var x = new XMLHttpRequest(); x.open("POST", location.pathname + "?act=" + name); x.onload = function () { alert(x.responseText); location.reload(); }; x.send(fd);
        }
    </script>
</body>
</html>
