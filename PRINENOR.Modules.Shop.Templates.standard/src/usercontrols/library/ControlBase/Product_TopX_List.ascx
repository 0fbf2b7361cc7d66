<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Product_TopX_List" CodeBehind="Product_TopX_List.ascx.cs" %>
<asp:Label ID="lblHidden" runat="server" />
<asp:Repeater ID="rpMain" runat="server">
    <HeaderTemplate><ul class="productList"></HeaderTemplate>
    <ItemTemplate><li><a href="<%# DetailPage %>?productID=<%# Eval("Product_ID") %>" target="<%# Target %>"><%# Eval("Product_Name") %></a> <span class="price">￥<%# Eval("Price", "{0:F2}") %></span></li></ItemTemplate>
    <FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
