<%@ Control Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.usercontrols.topx_announcements" CodeBehind="topx_announcements.ascx.cs" %>

<asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>公告</th><th>发布日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Title") %></td><td><%# Eval("Release_Date", "{0:yyyy-MM-dd HH:mm}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
<asp:Label ID="lblHidden" runat="server" />
