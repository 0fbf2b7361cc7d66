<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.shop_view"
    CodeBehind="shop_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div class="shop">
            <h3 class="shopname"><%= shopInfo.Shop_Name %></h3>
            <div class="address"><%= shopInfo.Province_Name %><%= shopInfo.City_Name %><%= shopInfo.District_Name %><%= shopInfo.Shop_Address %></div>
            <div class="phone"><%= shopInfo.Shop_Phone %></div>
        </div>
    </form>
</body>
</html>
