<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.corporateaffairs.announcement_editlist"
    CodeBehind="announcement_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>内部公告</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        状态 <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        标题 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>标题</th><th>门店</th><th>发布日期</th><th>状态</th><th>阅读</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Title") %></td><td><%# Eval("Release_Shop_Name") %></td><td><%# Eval("Release_Date") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.AnnouncementConverter.StatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><%# Eval("Hits") %></td><td><a href="announcement_edit.aspx?RID=<%# Eval("RID") %>">修改</a> <a href="announcement_view.aspx?RID=<%# Eval("RID") %>">查看</a> <a href="announcement_reader_list.aspx?rid=<%# Eval("RID") %>">阅读人</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="announcement_edit.aspx">新公告</a> <a href="announcement_list.aspx">公告阅读</a>
        <input type="button" value="发布" onclick="return listAct('Release')" /> <input type="button" value="关闭" onclick="return listAct('Close')" /> <input type="button" value="删除" onclick="return listAct('Del')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
