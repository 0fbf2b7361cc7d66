<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenter.giftshop.gift_view"
    CodeBehind="gift_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品详情</title>
    <script type="text/javascript" src="/js/page.js"></script>
    <script type="text/javascript" src="/modules/mycenter/giftshop/cart.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <h1><%= giftDictInfo.Item_Name %></h1>
        <p><%= giftDictInfo.Item_Code %> <%= giftInfo.Cost_Points %> / <%= giftDictInfo.Unit %> 库存：<%= giftInfo.Stock_Count %></p>
        <div><%= giftDictInfo.Item_Desc %></div>
        <asp:Label ID="lblFormTitle" runat="server" />
        数量：<input type="text" id="txtQuantity" value="1" size="4" />
        <input type="button" value="加入购物车" onclick="cartAdd({ type: '<%= HttpUtility.JavaScriptStringEncode(giftDictInfo.Item_Type) %>', category: '<%= HttpUtility.JavaScriptStringEncode(giftDictInfo.Category_Code) %>', name: '<%= HttpUtility.JavaScriptStringEncode(giftDictInfo.Item_Name) %>', code: '<%= HttpUtility.JavaScriptStringEncode(giftInfo.Item_Code) %>', unit: '<%= HttpUtility.JavaScriptStringEncode(giftDictInfo.Unit) %>', price: <%= giftInfo.Cost_Points %>, pic: '<%= HttpUtility.JavaScriptStringEncode(giftDictInfo.Item_Pic) %>' }, document.getElementById('txtQuantity').value); showResult('已加入购物车')" />
        <a href="shoppingcart.aspx">购物车</a> <a href="gift_list.aspx">礼品商城</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
