<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.admin.tools.database_backup_config"
    CodeBehind="database_backup_config.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:RadioButtonList ID="rblBackupFolderType" runat="server"><asp:ListItem Value="1" Text="站内目录" /><asp:ListItem Value="2" Text="站外目录" /></asp:RadioButtonList>
        <asp:TextBox ID="txtBackupFolder" runat="server" />
    </form>
</body>
</html>
