<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.giftshop.settle_suc"
    CodeBehind="settle_suc.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <h3>礼品兑换订单已提交</h3>
        <a href="/mycenter/mobile/mainbiz/giftshop/myorder_list.aspx">我的兑换订单</a> <a href="/mycenter/mobile/mainbiz/giftshop/gift_list.aspx">继续兑换</a>
    </form>
</body>
</html>
