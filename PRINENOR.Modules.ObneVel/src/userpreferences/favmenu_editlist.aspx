<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.userpreferences.favmenu_editlist"
    CodeBehind="favmenu_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>常用菜单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        关键字 菜单名称 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>菜单全称</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("MenuFullName")) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /> <input type="hidden" name="txtRID" value="<%# Eval("RID") %>" />排序 <input type="text" name="txtSortIndex" value="<%# Eval("SortIndex") %>" /> 分组 <input type="text" name="txtGroupNum" value="<%# Eval("GroupNum") %>" /> <a href="<%# Eval("DefaultPageURL") %>"><%# Eval("MenuName") %></a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <input type="button" value="保存排序" onclick="return postAct('save')" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <a href="favmenu_takemenuitems.aspx">添加常用菜单</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
