<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.ProductTags" CodeBehind="ProductTags.ascx.cs" %>
<asp:Repeater ID="rpMain" runat="server">
    <ItemTemplate><span class="tag"><%# Eval("Tag_Name") %></span> </ItemTemplate>
</asp:Repeater>
