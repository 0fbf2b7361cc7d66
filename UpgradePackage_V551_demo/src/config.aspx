<%@ Page Language="C#" AutoEventWireup="true" Inherits="UpgradePackage_V551_demo.config"
    CodeBehind="config.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>升级包配置</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        升级包 <%= HttpUtility.HtmlEncode(Request.QueryString["packageName"]) %>
        <asp:HiddenField ID="hfPackageName" runat="server" />
        <input type="button" value="保存" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
