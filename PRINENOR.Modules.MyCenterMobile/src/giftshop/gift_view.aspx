<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.giftshop.gift_view"
    CodeBehind="gift_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div class="gift">
            <h3 class="giftname"><%= giftDictInfo.Item_Name %></h3>
            <div class="points"><%= giftInfo.Cost_Points %> 积分</div>
            <div class="stock">库存：<%= giftInfo.Stock_Count.ToString("0") %></div>
            <div class="desc"><%= giftDictInfo.Item_Desc %></div>
            <input type="button" value="加入购物车" onclick="addToCart()" /> <a href="shoppingcart.aspx">购物车</a>
            <span id="actmsg"></span>
        </div>
        <script type="text/javascript">
            function addToCart() {
                var x = new XMLHttpRequest();
                x.open('POST', 'gift_addtocart.aspx', true);
                x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                x.onload = function () { document.getElementById('actmsg').innerHTML = x.responseText.indexOf('ok') == 0 ? '已加入购物车' : x.responseText; };
                x.send('productID=<%= giftInfo.RID %>&quantity=1');
            }
        </script>
    </form>
</body>
</html>
