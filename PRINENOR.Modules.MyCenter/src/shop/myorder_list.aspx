<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.shop.myorder_list"
    CodeBehind="myorder_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>我的商城订单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlOrderStatus" runat="server" OnSelectedIndexChanged="ddlOrderStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1">订单号</asp:ListItem></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <asp:DropDownList ID="ddlReason" runat="server"><asp:ListItem>不想买了</asp:ListItem><asp:ListItem>信息填写错误</asp:ListItem></asp:DropDownList>
        <asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate>
            <div class="order"><a href="order_view.aspx?orderID=<%# Eval("Order_ID") %>"><%# Eval("Order_No") %></a>
                <%# Eval("Create_Date", "{0:yyyy-MM-dd HH:mm}") %> ￥<%# Eval("Order_Charges", "{0:F2}") %>
                <%# PRINENOR.Modules.Shop.Core.Enums.Order.Converter.StatusConverter.Convert_Value_ToText(Eval("Order_Status").ToString(), true) %>
                <%# ShowCancelButton(Eval("Order_ID").ToString(), Eval("Order_No").ToString(), Eval("Order_Status").ToString(), Eval("OrderTransaction_Type").ToString()) %>
                <%# ShowRefundButton(Eval("Order_ID").ToString(), Eval("Order_Status").ToString(), Eval("Is_Payed").ToString(), Eval("Is_Refund_Post").ToString(), Eval("Refund_No").ToString()) %>
            <asp:Repeater ID="rpItems" runat="server"><ItemTemplate><div class="item"><%# Eval("Product_Name") %> <%# Eval("SKU_Content") %> ￥<%# Eval("Price", "{0:F2}") %> × <%# Eval("Quantity", "{0:0.##}") %>
                <a href="product_review.aspx?orderID=<%# Eval("Order_ID") %>&productID=<%# Eval("Product_ID") %>">评论</a></div></ItemTemplate></asp:Repeater></div>
        </ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divMainData"></div>
        <script type="text/javascript">
            function refundPost(orderID) { location.href = 'order_refund_post.aspx?orderID=' + orderID; }
            function orderCancel(orderID, orderNo) {
                var fd = new FormData(); fd.append('hfKey', orderID); fd.append('reason', document.getElementById('ddlReason').value);
                var x = new XMLHttpRequest(); x.open('POST', location.pathname + '?act=orderCancel'); x.onload = function () { if (x.responseText != 'ok') showResult(x.responseText); ObvaLinPager_pageTo(listPage); }; x.send(fd);
            }
        </script>
    </form>
</body>
</html>
