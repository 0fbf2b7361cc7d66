<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.sysmanage.refresh_source.site_navmenu"
    CodeBehind="site_navmenu.aspx.cs" %>

<ul class="navMenu"><asp:Repeater ID="rpHeaderNavMenuItems" runat="server"><ItemTemplate><li><a href="<%# Eval("Item_Link") %>"<%# Eval("Open_Type").ToString() == "1" ? " target=\"_blank\"" : "" %>><%# Eval("Item_Name") %></a></li></ItemTemplate></asp:Repeater></ul>
