<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.admin.tools.database_backup_config"
    CodeBehind="database_backup_config.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>备份设置</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        备份目录类型 <asp:RadioButtonList ID="rblBackupFolderType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="站内目录" /><asp:ListItem Value="2" Text="站外目录" /></asp:RadioButtonList>
        备份目录 <asp:TextBox ID="txtBackupFolder" runat="server" />
        <input type="button" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
