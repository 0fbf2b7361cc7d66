<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.shop_view"
    CodeBehind="shop_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>门店详情</title>
</head>
<body>
    <% if (shopInfo != null) { %>
    <h1><%= shopInfo.Shop_Name %></h1>
    <div>地址：<%= shopInfo.Province_Name %><%= shopInfo.City_Name %><%= shopInfo.District_Name %><%= shopInfo.Shop_Address %></div>
    <div>电话：<%= shopInfo.Shop_Phone %> 营业时间：<%= shopInfo.BusinessHours %></div>
    <% } %>
</body>
</html>
