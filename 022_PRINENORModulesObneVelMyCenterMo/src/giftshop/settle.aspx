<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenterMobile.giftshop.settle"
    CodeBehind="settle.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品结算</title>
    <script type="text/javascript" src="/js/page.js"></script>
    <script type="text/javascript" src="/modules/mycenter/giftshop/cart.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        礼品结算
        <div id="divCart"></div>
        收货人：<prn:TextBox ID="txtName" runat="server" /><br />
        手机号：<prn:TextBox ID="txtMobileNo" runat="server" /> 固定电话：<prn:TextBox ID="txtPhone" runat="server" /><br />
        所属地区：<select name="province1"><option value="">省份</option><option value="110000|北京市">北京市</option><option value="310000|上海市">上海市</option><option value="320000|江苏省">江苏省</option><option value="440000|广东省">广东省</option></select>
        <select name="city1"><option value="">城市</option><option value="110100|北京市">北京市</option><option value="310100|上海市">上海市</option><option value="320100|南京市">南京市</option><option value="440100|广州市">广州市</option></select>
        <select name="zone1"><option value="">区/县</option><option value="110101|东城区">东城区</option><option value="310101|黄浦区">黄浦区</option><option value="320102|玄武区">玄武区</option><option value="440103|荔湾区">荔湾区</option></select><br />
        详细地址：<prn:TextBox ID="txtAddress" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="提交订单" onclick="return postAct('save', 'settle_suc.aspx')" />
        <a href="shoppingcart.aspx">返回购物车</a>
        <div id="divResult"></div>
    </form>
    <script type="text/javascript">cartRender('divCart', true);</script>
</body>
</html>
