<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.admin.tools.database_backup_editlist"
    CodeBehind="database_backup_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>备份记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="操作员编号" /><asp:ListItem Value="2" Text="操作员姓名" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="备份日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        截止日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><table class="listTable"><tr><td></td><td>ID</td><td>备份文件</td><td>文件大小</td><td>备份日期</td><td>操作员</td><td>操作</td></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("RID") %></td><td><%# Eval("Backup_Name") %></td><td><%# Eval("Backup_Length") %></td><td><%# Eval("Backup_Date") %></td><td><%# Eval("Operator_Name") %></td><td><a href="database_backup_download.aspx?backupID=<%# Eval("RID") %>">下载</a> <a href="database_backup_downloadlogs.aspx?backupID=<%# Eval("RID") %>">下载日志</a></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <div id="divResult"></div>
        <a href="database_backup.aspx">备份数据库</a> <a href="database_backup_config.aspx">备份设置</a> <a href="database_backup_oprlogs.aspx">备份操作日志</a>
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
