<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.switch_city"
    CodeBehind="switch_city.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>切换城市</title>
</head>
<body>
    <% if (shopList != null) foreach (var shop in shopList) { %>
    <div class="city"><a href="javascript:toCity('<%= shop.Province_Code %>','<%= HttpUtility.JavaScriptStringEncode(shop.Province_Name) %>','<%= shop.City_Code %>','<%= HttpUtility.JavaScriptStringEncode(shop.City_Name) %>')"><%= shop.City_Name %></a> <%= shop.Shop_Name %></div>
    <% } %>
    <script type="text/javascript">
        function toCity(pc, pn, cc, cn) {
            var xhr = new XMLHttpRequest();
            xhr.open('POST', 'switch_city.aspx?act=tocity', false);
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.send('provinceCode=' + pc + '&provinceName=' + encodeURIComponent(pn) + '&cityCode=' + cc + '&cityName=' + encodeURIComponent(cn));
            location.href = 'shops.aspx';
        }
    </script>
</body>
</html>
