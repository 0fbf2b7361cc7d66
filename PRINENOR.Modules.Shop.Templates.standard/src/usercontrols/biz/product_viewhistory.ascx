<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.usercontrols.biz.product_viewhistory" CodeBehind="product_viewhistory.ascx.cs" %>

