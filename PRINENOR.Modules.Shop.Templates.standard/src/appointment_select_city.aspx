<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.appointment_select_city"
    CodeBehind="appointment_select_city.aspx.cs" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>预约：选择城市</title>
</head>
<body>
    <ul class="cityList">
    <% var cities = new System.Collections.Generic.List<string>();
       foreach (var shop in shopList) {
           if (cities.Contains(shop.City_Code)) continue;
           cities.Add(shop.City_Code); %>
        <li><a href="appointment_select_shop.aspx?cityCode=<%= Server.UrlEncode(shop.City_Code) %>" onclick="toCity('<%= shop.Province_Code %>','<%= shop.Province_Name %>','<%= shop.City_Code %>','<%= shop.City_Name %>');"><%= shop.City_Name %></a></li>
    <% } %>
    </ul>
    <script type="text/javascript">
        function toCity(provinceCode, provinceName, cityCode, cityName) {
            var xhr = new XMLHttpRequest();
            xhr.open("POST", "appointment_select_city.aspx?act=tocity", false);
            xhr.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            xhr.send("provinceCode=" + encodeURIComponent(provinceCode) + "&provinceName=" + encodeURIComponent(provinceName) + "&cityCode=" + encodeURIComponent(cityCode) + "&cityName=" + encodeURIComponent(cityName));
        }
    </script>
</body>
</html>
