<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.biz.shop_help" CodeBehind="shop_help.ascx.cs" %>
<asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate>
    <dl class="helpCategory"><dt><%# Eval("Category_Name") %></dt>
    <asp:Repeater ID="rpArticles" runat="server"><ItemTemplate><dd><a href="<%# Request.CurrentExecutionFilePath %>?parentID=<%# ParentID %>&articleID=<%# Eval("Article_ID") %>" target="<%# Target %>"><%# Eval("Title") %></a></dd></ItemTemplate></asp:Repeater>
    </dl>
</ItemTemplate></asp:Repeater>
<asp:Label ID="lblHidden" runat="server" />
