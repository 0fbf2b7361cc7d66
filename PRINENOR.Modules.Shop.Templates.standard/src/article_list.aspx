<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.article_list"
    CodeBehind="article_list.aspx.cs" %>
<%@ Register Src="usercontrols/library/ControlBase/ArticleCategory_Info.ascx" TagName="ArticleCategory_Info" TagPrefix="uc" %>
<%@ Register Src="usercontrols/library/ControlBase/ArticleCategory_TopX_List.ascx" TagName="ArticleCategory_TopX_List" TagPrefix="uc" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>文章列表</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="categories"><uc:ArticleCategory_TopX_List ID="articleCategory_topx_list1" runat="server" Target="_self" /></div>
        <h1><uc:ArticleCategory_Info ID="articleCategory_info1" runat="server" /></h1>
        <asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><ul class="articleList"></HeaderTemplate>
            <ItemTemplate><li><a href="article_view.aspx?articleID=<%# Eval("Article_ID") %>"><%# Eval("Title") %></a> <span class="date"><%# Eval("Create_Date", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
            <FooterTemplate></ul></FooterTemplate>
        </asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <div class="pager"><%= PageInfo %></div>
    </form>
</body>
</html>
