<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/plugins/payment/weixin/native/Master.Master" Inherits="PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.WebForm1" CodeBehind="WebForm1.aspx.cs" %>
<asp:Content ID="Content1" ContentPlaceHolderID="cpHead" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="cpMain" runat="server"></asp:Content>
