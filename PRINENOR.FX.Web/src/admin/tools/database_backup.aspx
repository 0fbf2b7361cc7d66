<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.admin.tools.database_backup"
    CodeBehind="database_backup.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>数据库备份</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div>最后一次备份：<% if (lastBackupInfo != null) { %><%= lastBackupInfo.Backup_Name %>（<%= lastBackupInfo.Backup_Length %>，<%= lastBackupInfo.Backup_Date.ToString("yyyy-MM-dd HH:mm") %>，<%= lastBackupInfo.Operator_Name %>）<% } else { %>无<% } %></div>
        <input type="button" value="备份数据库" onclick="return postAct('backupDatabase')" />
        <div id="divResult"></div>
        <a href="database_backup_editlist.aspx">备份记录</a> <a href="database_backup_config.aspx">备份设置</a>
    </form>
</body>
</html>
