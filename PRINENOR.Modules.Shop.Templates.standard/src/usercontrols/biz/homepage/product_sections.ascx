<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.biz.homepage.product_sections" CodeBehind="product_sections.ascx.cs" %>

<asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Label ID="lblHidden" runat="server" />
