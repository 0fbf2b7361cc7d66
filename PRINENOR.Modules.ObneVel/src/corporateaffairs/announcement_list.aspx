<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.corporateaffairs.announcement_list"
    CodeBehind="announcement_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>公告阅读</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="发布日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        关键词 标题 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td>标题</td><td>发布人</td><td>门店</td><td>发布日期</td><td>阅读</td></tr></HeaderTemplate><ItemTemplate><tr><td><a href="announcement_view.aspx?RID=<%# Eval("RID") %>"><%# Eval("Title") %></a></td><td><%# Eval("Release_Operator_Name") %></td><td><%# Eval("Release_Shop_Name") %></td><td><%# Eval("Release_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Hits") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
