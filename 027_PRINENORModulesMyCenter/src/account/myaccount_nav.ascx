<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.account.myaccount_nav" CodeBehind="myaccount_nav.ascx.cs" %>

