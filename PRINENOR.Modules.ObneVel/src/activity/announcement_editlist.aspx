<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.activity.announcement_editlist"
    CodeBehind="announcement_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>活动公告</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        公告状态 <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键词 标题 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td></td><td>标题</td><td>状态</td><td>置顶</td><td>发布人</td><td>发布日期</td><td>阅读</td><td></td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Title") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.AnnouncementConverter.StatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.AnnouncementConverter.IsSetTopConverter.Convert_Value_ToText(Eval("Is_SetTop").ToString()) %></td><td><%# Eval("Release_Operator_Name") %></td><td><%# Eval("Release_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Hits") %></td><td><a href="announcement_edit.aspx?RID=<%# Eval("RID") %>">修改</a></td><td></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="发布" onclick="return listAct('Release')" /> <input type="button" value="停止发布" onclick="return listAct('StopRelease')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        <a href="announcement_edit.aspx">添加公告</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
