<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Article_TopX_List" CodeBehind="Article_TopX_List.ascx.cs" %>
<asp:Repeater ID="rpMain" runat="server">
    <HeaderTemplate><ul class="articleList"></HeaderTemplate>
    <ItemTemplate><li><a href="<%# DetailPage %>?articleID=<%# Eval("Article_ID") %>" target="<%# Target %>"><%# Eval("Title") %></a></li></ItemTemplate>
    <FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
