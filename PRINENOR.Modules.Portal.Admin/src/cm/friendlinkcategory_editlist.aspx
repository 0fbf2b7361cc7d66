<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.friendlinkcategory_editlist"
    CodeBehind="friendlinkcategory_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>ID</th><th>名称</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Category_ID") %>" /></td><td><%# Eval("Category_ID") %></td><td><a href="friendlinkcategory_edit.aspx?categoryID=<%# Eval("Category_ID") %>"><%# Eval("Category_Name") %></a></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater></div>
        <input type="button" value="删除" onclick="return listAct('Del')" /> <a href="friendlinkcategory_edit.aspx">添加分类</a>
    </form>
</body>
</html>
