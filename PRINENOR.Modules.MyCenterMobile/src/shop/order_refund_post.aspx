<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.shop.order_refund_post"
    CodeBehind="order_refund_post.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>申请退款/退货</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>订单：<%= orderInfo == null ? "" : orderInfo.Order_No %></div>
        <asp:Repeater ID="rpOrderItems" runat="server"><ItemTemplate><div class="item"><%# Eval("Product_Name") %> <%# Eval("SKU_Content") %> ￥<%# Eval("Price", "{0:F2}") %> × <%# Eval("Quantity", "{0:0.##}") %></div></ItemTemplate></asp:Repeater>
        <div>退单类型：<asp:RadioButtonList ID="rblRefundType" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Value="1">仅退款</asp:ListItem><asp:ListItem Value="2">退货退款</asp:ListItem></asp:RadioButtonList></div>
        <div>退单原因：<prn:TextBox ID="txtRefundReason" runat="server" TextMode="MultiLine" /></div>
        <div>申退金额：<prn:TextBox ID="txtExpectRefundAmount" runat="server" /></div>
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" value="提交申请" onclick="postAct('save')" />
    </form>
</body>
</html>
