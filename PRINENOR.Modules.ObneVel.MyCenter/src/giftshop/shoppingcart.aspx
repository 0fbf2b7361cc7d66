<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenter.giftshop.shoppingcart"
    CodeBehind="shoppingcart.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>购物车</title>
    <script type="text/javascript" src="/js/page.js"></script>
    <script type="text/javascript" src="/modules/mycenter/giftshop/cart.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" Text="购物车" />
        <div id="divCart"></div>
        <a href="gift_list.aspx">继续挑选礼品</a> <a href="settle.aspx">去结算</a>
    </form>
    <script type="text/javascript">cartRender('divCart', false);</script>
</body>
</html>
