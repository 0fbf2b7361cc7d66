<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenter.giftshop.settle"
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
        <asp:Label ID="lblFormTitle" runat="server" Text="礼品结算" />
        <div id="divCart"></div>
        收货人：<prn:TextBox ID="txtName" runat="server" /><br />
        手机号：<prn:TextBox ID="txtMobileNo" runat="server" /> 固定电话：<prn:TextBox ID="txtPhone" runat="server" /><br />
        所属地区：<select name="province1"><option value="">省份</option></select> <select name="city1"><option value="">城市</option></select> <select name="zone1"><option value="">区县</option></select>
        <script type="text/javascript" src="/scripts/utils/citys.js"></script><script type="text/javascript">areaLists('<%= HttpUtility.JavaScriptStringEncode(memberInfo.Province_Code + "|" + memberInfo.Province_Name) %>', '<%= HttpUtility.JavaScriptStringEncode(memberInfo.City_Code + "|" + memberInfo.City_Name) %>', '<%= HttpUtility.JavaScriptStringEncode(memberInfo.District_Code + "|" + memberInfo.District_Name) %>');</script><br />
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
