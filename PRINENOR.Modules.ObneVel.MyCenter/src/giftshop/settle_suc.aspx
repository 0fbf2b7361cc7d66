<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenter.giftshop.settle_suc"
    CodeBehind="settle_suc.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>兑换成功</title>
    <script type="text/javascript" src="/js/page.js"></script>
    <script type="text/javascript" src="/modules/mycenter/giftshop/cart.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        礼品兑换订单已提交。<a href="myorder_list.aspx">我的订单</a> <a href="gift_list.aspx">礼品商城</a>
    </form>
    <script type="text/javascript">cartClear();</script>
</body>
</html>
