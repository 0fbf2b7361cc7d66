<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.usercontrols.topx_announcements" CodeBehind="topx_announcements.ascx.cs" %>

