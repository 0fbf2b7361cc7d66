<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.shop.orderrefund_view"
    CodeBehind="orderrefund_view.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>退单申请</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>退单号：<%= orderRefundInfo.Refund_No %> 订单：<%= orderRefundInfo.Order_No %>
            状态：<%= PRINENOR.Modules.Shop.Core.Enums.Refund.RefundStatusConverter.Convert_Value_ToText(orderRefundInfo.Refund_Status, true) %>
            类型：<%= orderRefundInfo.Refund_Type == "2" ? "退货退款" : "仅退款" %> 申退金额：<%= orderRefundInfo.Expect_Refund_Amount.ToString("F2") %>
            实退金额：<%= orderRefundInfo.Actual_Refund_Amount.ToString("F2") %></div>
        <div>原因：<%= orderRefundInfo.Refund_Reason %></div>
        <asp:Repeater ID="rpOrderItems" runat="server"><ItemTemplate><div class="item"><%# Eval("Product_Name") %> <%# Eval("SKU_Content") %> ￥<%# Eval("Price", "{0:F2}") %> × <%# Eval("Quantity", "{0:0.##}") %></div></ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpOrderRefundImages" runat="server"><ItemTemplate><a href="/shop/images/orderrefund/l/<%# Eval("Image_URL") %>" target="_blank"><img src="/shop/images/orderrefund/s/<%# Eval("Image_URL") %>" /></a> </ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><ItemTemplate><div class="log"><%# Eval("Opr_Date", "{0:yyyy-MM-dd HH:mm}") %> <%# FormatOperatorType((string)Eval("Operator_Type")) %> <%# Eval("Opr_Desc") %></div></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <% if (orderRefundInfo.Refund_Status == "100" || orderRefundInfo.Refund_Status == "108") { %><a href="order_refund_repost.aspx?refundID=<%= orderRefundInfo.RID %>">修改申请</a><% } %>
        <% if (orderRefundInfo.Refund_Status == "100" || orderRefundInfo.Refund_Status == "1011" || orderRefundInfo.Refund_Status == "108") { %><input type="button" value="取消申请" onclick="act('cancel')" /><% } %>
        <% if (orderRefundInfo.Refund_Status == "1011") { %><div>寄回商品：<asp:DropDownList ID="ddlExpressCompany" runat="server" /> 快递单号：<prn:TextBox ID="txtTrackingNo" runat="server" />
            <input type="button" value="提交" onclick="act('ship')" /></div><% } %>
        <script type="text/javascript">
            function act(name) {
                var fd = new FormData(document.forms[0]);
                var e = document.getElementById("ddlExpressCompany"); if (e) { fd.append("expressCompanyCode", e.value); fd.append("trackingNo", document.getElementById("txtTrackingNo").value); }
                var x = new XMLHttpRequest(); x.open("POST", location.pathname + "?act=" + name); x.onload = function () { if (x.responseText == "ok") location.reload(); else showResult(x.responseText); }; x.send(fd);
            }
        </script>
    </form>
</body>
</html>
