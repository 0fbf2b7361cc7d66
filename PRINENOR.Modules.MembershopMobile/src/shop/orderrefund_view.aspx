<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.shop.orderrefund_view"
    CodeBehind="orderrefund_view.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>退单申请</title>
</head>
<body>
    <form id="Form1" runat="server">
        <div>退单号：<%= orderRefundInfo.Refund_No %> 订单：<a href="order_view.aspx?orderID=<%= orderRefundInfo.Order_ID %>"><%= orderRefundInfo.Order_No %></a>
            状态：<%= PRINENOR.Modules.Shop.Core.Enums.Refund.RefundStatusConverter.Convert_Value_ToText(orderRefundInfo.Refund_Status, true) %>
            类型：<%= orderRefundInfo.Refund_Type == "2" ? "退货退款" : "仅退款" %> 申退金额：<%= orderRefundInfo.Expect_Refund_Amount.ToString("F2") %>
            实退金额：<%= orderRefundInfo.Actual_Refund_Amount.ToString("F2") %></div>
        <div>原因：<%= orderRefundInfo.Refund_Reason %></div>
        <div>寄回物流：<%= orderRefundInfo.Express_Company_Name %> <%= orderRefundInfo.Express_TrackingNo %></div>
        <asp:Repeater ID="rpOrderItems" runat="server"><ItemTemplate><div class="item"><%# Eval("Product_Name") %> <%# Eval("SKU_Content") %> ￥<%# Eval("Price", "{0:F2}") %> × <%# Eval("Quantity", "{0:0.##}") %></div></ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpOrderRefundImages" runat="server"><ItemTemplate><a href="image_view.aspx?rid=<%# Eval("Refund_ID") %>"><img src="/shop/images/orderrefund/s/<%# Eval("Image_URL") %>" /></a> </ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><ItemTemplate><div class="log"><%# Eval("Opr_Date", "{0:yyyy-MM-dd HH:mm}") %> <%# Eval("Operator_Name") %> <%# Eval("Opr_Desc") %></div></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfSrcOrderPayTypeCode" runat="server" />
        <asp:HiddenField ID="hfPayTypeCode_Account" runat="server" />
        <% if (orderRefundInfo.Refund_Status == "100") { %>
        <div>审核：<select id="refundType"><option value="1">仅退款</option><option value="2">退货退款</option></select>
            <input type="button" value="批准" onclick="act('approve', { refundType: document.getElementById('refundType').value })" />
            拒绝原因：<asp:DropDownList ID="ddlReason" runat="server"><asp:ListItem Value="">（请选择）</asp:ListItem><asp:ListItem>商品已使用，不符合退货条件</asp:ListItem><asp:ListItem>超过退货期限</asp:ListItem></asp:DropDownList>
            <input type="button" value="拒绝" onclick="act('refuse', { reason: document.getElementById('ddlReason').value })" /></div>
        <% } %>
        <% if (orderRefundInfo.Refund_Status == "102") { %><input type="button" value="确认收货" onclick="act('takeProducts')" /><% } %>
        <% if (orderRefundInfo.Refund_Status == "1012" || orderRefundInfo.Refund_Status == "104" || orderRefundInfo.Refund_Status == "107" || orderRefundInfo.Refund_Status == "105") { %>
        <div>退款途径：<asp:RadioButtonList ID="rblRefundPath" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Value="1">退到会员账户</asp:ListItem><asp:ListItem Value="2">原路退回</asp:ListItem><asp:ListItem Value="9">其它</asp:ListItem></asp:RadioButtonList>
            备注：<prn:TextBox ID="txtRefundRemark" runat="server" />
            <input type="button" value="退款" onclick="refundPost()" /></div>
        <% if (orderRefundInfo.Refund_Path == "2") { %><div><a href="/shop/admin/sale/refund_money.aspx?refundID=<%= orderRefundInfo.RID %>" target="_blank">到支付平台退款</a>
            <input type="button" value="已在支付平台退款" onclick="act('refundPostSuccess', { refundID: '<%= orderRefundInfo.RID %>', isFirstTimeToPostRefund: '<%= orderRefundInfo.Refund_Status == "107" || orderRefundInfo.Refund_Status == "105" ? "0" : "1" %>' })" /></div><% } %>
        <% } %>
    </form>
    <script type="text/javascript">
        function act(name, extra) {
            var fd = new FormData(document.forms[0]); for (var k in (extra || {})) fd.append(k, extra[k]);
            var x = new XMLHttpRequest(); x.open("POST", location.pathname + "?act=" + name); x.onload = function () { alert(x.responseText); location.reload(); }; x.send(fd);
        }
        function refundPost() {
            var path = document.querySelector("input[name='rblRefundPath']:checked");
            act("refundPost", { refundID: document.getElementById("hfKey").value, refundPath: path ? path.value : "", refundRemark: document.getElementById("txtRefundRemark").value });
        }
    </script>
</body>
</html>
