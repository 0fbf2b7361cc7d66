<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.giftshop.shoppingcart"
    CodeBehind="shoppingcart.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>购物车</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><div class="row" id="item<%# Eval("RID") %>"><%# Eval("Item_Name") %> <%# Eval("Price", "{0:0}") %>积分 × <input type="text" size="3" value="<%# Eval("Quantity", "{0:0}") %>" onchange="cartAct('updateQuantity', <%# Eval("RID") %>, this.value)" /> = <%# Eval("Amount", "{0:0}") %>积分 <a href="javascript:cartAct('removeProduct', <%# Eval("RID") %>)">删除</a></div></ItemTemplate></asp:Repeater>
        <div class="total">共 <%= productCount %> 件，<%= totalProductCosts.ToString("0") %> 积分</div>
        <input type="button" value="清空购物车" onclick="cartAct('clearCart', 0)" /> <a href="settle.aspx">去结算</a> <a href="../mainbiz/giftshop/gift_list.aspx">继续挑选礼品</a>
        <script type="text/javascript">
            function cartAct(a, id, quantity) {
                var x = new XMLHttpRequest();
                x.open('POST', 'shoppingcart.aspx?act=' + a, true);
                x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                x.onload = function () { if (x.responseText == 'ok') location.reload(); else showResult(x.responseText); };
                x.send('carItemID=' + id + (quantity == null ? '' : '&quantity=' + encodeURIComponent(quantity)));
            }
        </script>
    </form>
</body>
</html>
