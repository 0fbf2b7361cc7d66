<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.shops"
    CodeBehind="shops.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>门店</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>共 <%= shopCount %> 家门店。<%= firstShopProvince %> <%= firstShopAddress %></div>
        <asp:Repeater ID="rpMain" runat="server">
            <ItemTemplate><div class="shop"><a href="shop_view.aspx?shopcode=<%# Eval("Shop_Code") %>"><%# Eval("Shop_Name") %></a> <%# Eval("City_Name") %><%# Eval("District_Name") %><%# Eval("Shop_Address") %> <%# Eval("Shop_Phone") %></div></ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
