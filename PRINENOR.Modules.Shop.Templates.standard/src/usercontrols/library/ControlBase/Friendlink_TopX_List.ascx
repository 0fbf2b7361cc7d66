<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Friendlink_TopX_List" CodeBehind="Friendlink_TopX_List.ascx.cs" %>
<asp:Repeater ID="rpMain" runat="server">
    <ItemTemplate><a href="<%# Eval("LinkItem_Url") %>" target="_blank"><%# Eval("LinkItem_Name") %></a> </ItemTemplate>
</asp:Repeater>
