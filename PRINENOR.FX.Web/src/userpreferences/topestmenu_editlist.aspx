<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.userpreferences.topestmenu_editlist"
    CodeBehind="topestmenu_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>顶部菜单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="searchBar" runat="server">菜单名称 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" /></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><table class="listTable"><tr><td></td><td>ID</td><td>菜单名称</td><td>菜单全称</td><td>页面</td><td>图标</td><td>排序</td></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("RID") %></td><td><%# Eval("MenuName") %></td><td><%# Eval("MenuFullName") %></td><td><%# Eval("DefaultPageURL") %></td><td><%# Eval("MenuIcon") %> <a href="javascript:void(0);" onclick="window.open('topestmenu_uploadprivilegeicon.aspx?menuID=<%# Eval("RID") %>&amp;menuName=<%# HttpUtility.UrlEncode(Eval("MenuName").ToString()) %>', 'uploadicon', 'width=420,height=240');">上传图标</a></td><td><input type="hidden" name="txtRID" value="<%# Eval("RID") %>" /><input type="text" name="txtSortIndex" value="<%# Eval("SortIndex") %>" size="3" /></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        </div>
        <input type="button" value="保存排序" onclick="return postAct('save')" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <input type="button" value="从全局复制" onclick="return postAct('copyFromGlobal')" />
        <input type="button" value="设置为全局" onclick="return postAct('setGlobal')" />
        <div id="divResult"></div>
        <a href="topestmenu_takemenuitems.aspx">添加菜单</a>
        <script type="text/javascript">
            // the Del answer is a message, not the rows: show it and load the rows again
            function receiveServerResult(r) {
                if (/^\s*</.test(r) || r == '') { document.getElementById('divMainData').innerHTML = r; return; }
                showResult(r); setTimeout(function () { doCallBack('CompletePageTo|$|' + listPage); }, 0);
            }
        </script>
    </form>
</body>
</html>
