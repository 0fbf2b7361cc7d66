<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.ArticleCategory_TopX_List" CodeBehind="ArticleCategory_TopX_List.ascx.cs" %>
<asp:Repeater ID="rpMain" runat="server">
    <HeaderTemplate><ul class="categoryList"></HeaderTemplate>
    <ItemTemplate><li><a href="<%# DetailPage %>?categoryID=<%# Eval("Category_ID") %>" target="<%# Target %>"><%# Eval("Category_Name") %></a></li></ItemTemplate>
    <FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
