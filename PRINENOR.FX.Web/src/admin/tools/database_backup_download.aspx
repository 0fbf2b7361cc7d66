<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.admin.tools.database_backup_download"
    CodeBehind="database_backup_download.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>备份下载</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        备份ID <asp:Label ID="lblBackupID" runat="server" />
        备份日期 <asp:Label ID="lblBackupDate" runat="server" />
        文件大小 <asp:Label ID="lblBackupLength" runat="server" />
        <asp:Button ID="btnDownload" runat="server" OnClick="btnDownload_Click" Text="下载" />
        <a href="database_backup_downloadlogs.aspx?backupID=<%= Request.QueryString["backupID"] == null ? "" : HttpUtility.UrlEncode(Request.QueryString["backupID"]) %>">下载日志</a>
    </form>
</body>
</html>
