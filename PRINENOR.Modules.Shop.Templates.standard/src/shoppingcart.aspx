<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.shoppingcart"
    CodeBehind="shoppingcart.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>购物车</title>
</head>
<body>
    <form id="form1" runat="server">
        <table class="cart">
            <tr><th>商品</th><th>规格</th><th>单价</th><th>数量</th><th>小计</th><th></th></tr>
            <asp:Repeater ID="rpMain" runat="server">
                <ItemTemplate>
                    <tr><td><a href="product_view.aspx?productID=<%# Eval("Product_ID") %>"><%# Eval("Product_Name") %></a></td><td><%# Eval("SKU_Content") %></td>
                        <td>￥<%# Eval("Price", "{0:F2}") %></td>
                        <td><input type="text" size="4" value="<%# Eval("Quantity", "{0:0.##}") %>" onchange="cartAct('updateQuantity', <%# Eval("RID") %>, this.value)" /></td>
                        <td>￥<%# Eval("Charges", "{0:F2}") %></td>
                        <td><a href="javascript:cartAct('removeProduct', <%# Eval("RID") %>)">删除</a></td></tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <div>共 <%= productCount %> 种商品，合计：<span class="total">￥<%= totalProductCosts.ToString("F2") %></span>
            <a href="javascript:cartAct('clearCart', 0)">清空购物车</a> <a href="settle.aspx">去结算</a></div>
    </form>
    <script type="text/javascript">
        function cartAct(act, id, quantity) {
            var xhr = new XMLHttpRequest();
            xhr.open('POST', 'shoppingcart.aspx?act=' + act, false);
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.send('carItemID=' + id + '&quantity=' + encodeURIComponent(quantity || ''));
            if (xhr.responseText == 'ok') location.reload();
            else showResult(xhr.responseText);
        }
    </script>
</body>
</html>
