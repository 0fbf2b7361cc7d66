<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.article_view"
    CodeBehind="article_view.aspx.cs" %>
<%@ Register Src="usercontrols/library/ControlBase/Article_TopX_List.ascx" TagName="Article_TopX_List" TagPrefix="uc" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title><%= articleInfo == null ? "" : articleInfo.Title %></title>
</head>
<body>
    <% if (articleInfo == null || articleInfo.Article_ID == 0) { %>
    <div class="note">该文章不存在或已经删除！</div>
    <% } else { %>
    <h1 class="articleTitle"><%= articleInfo.Title %></h1>
    <div class="articleInfo">作者：<%= articleInfo.Article_Author %> 来源：<%= articleInfo.Article_From %> 时间：<%= articleInfo.Create_Date.ToString("yyyy-MM-dd HH:mm") %></div>
    <div class="articleContent"><%= articleInfo.Content %></div>
    <% } %>
    <div class="newArticles">最新文章：<uc:Article_TopX_List ID="article_topx_list1" runat="server" Target="_self" /></div>
</body>
</html>
