<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Product_HotKeywords" CodeBehind="Product_HotKeywords.ascx.cs" %>
<asp:Repeater ID="rpMain" runat="server">
    <ItemTemplate><a href="product_searchtrans.aspx?keywords=<%# HttpUtility.UrlEncode(Eval("Keywords_Content").ToString()) %>"><%# Eval("Keywords_Content") %></a> </ItemTemplate>
</asp:Repeater>
