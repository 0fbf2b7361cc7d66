<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.shops2"
    CodeBehind="shops2.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        城市：<input type="text" id="city" name="city" /> <input type="button" value="查找门店" onclick="loadShops()" />
        <div id="divShops"></div>
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>门店</th><th>地址</th><th>电话</th><th>营业时间</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Shop_Name") %></td><td><%# Eval("City_Name") %><%# Eval("District_Name") %><%# Eval("Shop_Address") %></td><td><%# Eval("Shop_Phone") %></td><td><%# Eval("BusinessHours") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <script type="text/javascript">
            function loadShops() {
                var x = new XMLHttpRequest();
                x.open('POST', location.pathname + '?act=loadShops', true);
                x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                x.onload = function () { document.getElementById('divShops').innerHTML = x.responseText; };
                x.send('city=' + encodeURIComponent(document.getElementById('city').value));
            }
        </script>
    </form>
</body>
</html>
