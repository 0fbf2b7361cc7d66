<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.shops2"
    CodeBehind="Shops2.aspx.cs" %>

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
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><div class="row"><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem.ToString() %></div></ItemTemplate></asp:Repeater>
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
