<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.activity.announcement_list"
    CodeBehind="announcement_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="searchBar" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>公告</th><th>发布日期</th><th>发布门店</th><th>浏览次数</th><th>状态</th></tr></HeaderTemplate><ItemTemplate><tr><td><a href="announcement_view.aspx?RID=<%# Eval("RID") %>"><%# Eval("Title") %></a></td><td><%# Eval("Release_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Release_Shop_Name") %></td><td><%# Eval("Hits") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.AnnouncementConverter.StatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
