<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Ads_TopX_List" CodeBehind="Ads_TopX_List.ascx.cs" %>
<asp:Repeater ID="rpMain" runat="server">
    <ItemTemplate><a href="/shop/ad_click.aspx?adID=<%# Eval("Ad_ID") %>" title="<%# Eval("Ad_Name") %>"><img src="/shop/images/ad/<%# Eval("Ad_Image") %>" alt="<%# Eval("Ad_Name") %>" /></a></ItemTemplate>
</asp:Repeater>
