<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.article_editlist"
    CodeBehind="article_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlCategories" runat="server" OnSelectedIndexChanged="ddlCategories_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字：<asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>ID</th><th>标题</th><th>栏目</th><th>状态</th><th>创建时间</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Article_ID") %>" /></td><td><%# Eval("Article_ID") %></td><td><a href="article_edit.aspx?articleID=<%# Eval("Article_ID") %>"><%# Eval("Title") %></a></td><td><%# Eval("Category_ID") %></td><td><%# PRINENOR.Modules.Portal.Core.Enums.Article.Converter.StatusConverter.Convert_Value_ToText(Eval("Status").ToString(), true) %></td><td><%# Eval("Create_Date") %></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="发布" onclick="return listAct('Release')" /> <input type="button" value="关闭" onclick="return listAct('Close')" /> <input type="button" value="锁定" onclick="return listAct('Lock')" /> <input type="button" value="解锁" onclick="return listAct('Unlock')" /> <input type="button" value="删除" onclick="return listAct('Del')" /> <a href="article_edit.aspx">添加文章</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // Act answers its actions in plain words (删除成功！, 操作完毕！...): shown, then the rows reloaded
            var listReloading = false;
            function receiveServerResult(r) {
                if (r.indexOf('ERROR|') == 0) { showResult(r.substring(6)); return; }
                var rows = r == '' || r.indexOf('<') >= 0;
                if (rows) document.getElementById('divMainData').innerHTML = r; else showResult(r);
                if (!rows && !listReloading) { listReloading = true; setTimeout(function () { ObvaLinPager_pageTo(listPage); }, 0); } else listReloading = false;
            }
        </script>
    </form>
</body>
</html>
