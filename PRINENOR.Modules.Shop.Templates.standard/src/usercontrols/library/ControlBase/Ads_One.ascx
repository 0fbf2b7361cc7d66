<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Ads_One" CodeBehind="Ads_One.ascx.cs" %>

<% if (adInfo != null) { %><a href="/shop/ad_click.aspx?adID=<%= adInfo.Ad_ID %>" title="<%= adInfo.Ad_Name %>"><img src="/shop/images/ad/<%= adInfo.Ad_Image %>" alt="<%= adInfo.Ad_Name %>" /></a><% } %>
