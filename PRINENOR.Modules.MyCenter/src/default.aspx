<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter._default"
    CodeBehind="default.aspx.cs" MasterPageFile="~/mycenter/masterPage1.master" %>
<%@ Register Src="usercontrols/topx_announcements.ascx" TagName="topx_announcements" TagPrefix="uc" %>
<%@ Register Src="usercontrols/topx_appointment_logs.ascx" TagName="topx_appointment_logs" TagPrefix="uc" %>
<%@ Register Src="usercontrols/topx_consume_logs.ascx" TagName="topx_consume_logs" TagPrefix="uc" %>
<asp:Content ContentPlaceHolderID="pageTitle" runat="server">会员中心</asp:Content>
<asp:Content ContentPlaceHolderID="mainContent" runat="server">
    <div class="memberinfo">
        <span class="membername"><%= memberInfo.MemberName %></span>
        <span class="level"><%= memberLevelName %></span>
        余额：<span class="balance"><%= memberInfo.Account_Balance.ToString("F2") %></span>
        积分：<span class="points"><%= memberInfo.Account_Points %></span>
    </div>
    <uc:topx_announcements ID="topx_announcements1" runat="server" />
    <uc:topx_consume_logs ID="topx_consume_logs1" runat="server" />
    <uc:topx_appointment_logs ID="topx_appointment_logs1" runat="server" />
</asp:Content>
