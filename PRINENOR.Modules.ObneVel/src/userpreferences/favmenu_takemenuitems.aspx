<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.userpreferences.favmenu_takemenuitems"
    CodeBehind="favmenu_takemenuitems.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>添加常用菜单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        权限分类 <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        关键字 菜单名称 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>菜单名称</th><th>菜单全称</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("PrivilegeName")) %></td><td><%# HttpUtility.HtmlEncode(Eval("PrivilegeDesc")) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("PrivilegeID") %>" /></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <input type="hidden" name="keyString" id="keyString" />
        <input type="button" value="添加到常用菜单" onclick="document.getElementById('keyString').value = checkedIds(); return postAct('add')" />
        <a href="favmenu_editlist.aspx">常用菜单</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
