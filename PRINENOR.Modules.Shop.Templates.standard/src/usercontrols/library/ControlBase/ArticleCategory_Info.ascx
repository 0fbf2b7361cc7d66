<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.ArticleCategory_Info" CodeBehind="ArticleCategory_Info.ascx.cs" %>
<%= CategoryInfo.Category_Name %>
