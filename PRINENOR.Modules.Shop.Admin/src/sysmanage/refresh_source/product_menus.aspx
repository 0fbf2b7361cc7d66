<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.sysmanage.refresh_source.product_menus"
    CodeBehind="product_menus.aspx.cs" %>

<ul class="topestMenus"><asp:Repeater ID="rpTopestMenus" runat="server"><ItemTemplate><li><a href="/shop/product_list.aspx?categoryID=<%# Eval("Category_ID") %>"><%# Eval("Category_Name") %></a></li></ItemTemplate></asp:Repeater></ul>
<div class="subMenus"><asp:Repeater ID="rpTopestMenus2" runat="server" OnItemDataBound="rpTopestMenus2_ItemDataBound"><ItemTemplate><div class="menu"><a href="/shop/product_list.aspx?categoryID=<%# Eval("Category_ID") %>"><%# Eval("Category_Name") %></a><asp:Repeater ID="rpSubMenus" runat="server"><ItemTemplate> <a href="/shop/product_list.aspx?categoryID=<%# Eval("Category_ID") %>"><%# Eval("Category_Name") %></a></ItemTemplate></asp:Repeater></div></ItemTemplate></asp:Repeater></div>
