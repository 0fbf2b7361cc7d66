<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.admin.query.orderstat_nav" CodeBehind="orderstat_nav.ascx.cs" %>

