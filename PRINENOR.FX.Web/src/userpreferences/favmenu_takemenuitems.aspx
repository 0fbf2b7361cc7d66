<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.userpreferences.favmenu_takemenuitems"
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
        <asp:DropDownList ID="ddlCategory" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" />
        菜单名称 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><table class="listTable"><tr><td></td><td>ID</td><td>菜单名称</td><td>菜单全称</td><td>页面</td></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="keyString" value="<%# Eval("PrivilegeID") %>" /></td><td><%# Eval("PrivilegeID") %></td><td><%# Eval("PrivilegeName") %></td><td><%# Eval("PrivilegeDesc") %></td><td><%# Eval("DefaultPageURL") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        </div>
        <input type="button" value="全选" onclick="return selectAll()" />
        <input type="button" value="添加" onclick="return postAct('add')" />
        <div id="divResult"></div>
        <a href="favmenu_editlist.aspx">返回</a>
        <script type="text/javascript">
            // act=get answers the IDs of all the menu items the user may take: tick those
            function selectAll() {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', location.pathname + '?act=get', true);
                xhr.onload = function () {
                    var ids = ',' + xhr.responseText + ',', boxes = document.getElementsByName('keyString');
                    for (var i = 0; i < boxes.length; i++) boxes[i].checked = ids.indexOf(',' + boxes[i].value + ',') >= 0;
                };
                xhr.send();
                return false;
            }
        </script>
    </form>
</body>
</html>
