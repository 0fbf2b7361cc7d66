<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.admin.tools.tools_nav"
    CodeBehind="toolsNav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>系统工具</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="database_backup.aspx">数据库备份</a> <a href="database_backup_editlist.aspx">备份记录</a> <a href="database_backup_oprlogs.aspx">备份操作日志</a> <a href="database_backup_config.aspx">备份设置</a> <a href="qrcode.aspx">二维码生成</a>
    </form>
</body>
</html>
