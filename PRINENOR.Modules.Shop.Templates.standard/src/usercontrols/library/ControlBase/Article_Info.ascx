<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Article_Info" CodeBehind="Article_Info.ascx.cs" %>
<h1 class="articleTitle"><%= ArticleInfo.Title %></h1>
<div class="articleContent"><%= ArticleInfo.Content %></div>
