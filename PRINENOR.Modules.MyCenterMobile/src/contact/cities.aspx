<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.contact.cities"
    CodeBehind="cities.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <% System.Collections.Generic.List<string> cities = new System.Collections.Generic.List<string>();
           foreach (PRINENOR.BizComponents.SystemBasic.Entities.Models.ShopInfo s in shopList) { if (cities.Contains(s.City_Code)) continue; cities.Add(s.City_Code); %>
        <div class="city"><a href="city_shops.aspx?cityCode=<%= s.City_Code %>"><%= s.City_Name %></a></div>
        <% } %>
    </form>
</body>
</html>
