<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.systemconfig_nav"
    CodeBehind="systemconfig_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>系统设置</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="system_config.aspx">系统参数</a> <a href="system_biztransaction_notify_template_edit.aspx">业务通知模板</a> <a href="config.memerplat_config.aspx">会员中心设置</a> <a href="system.logo.change.aspx">更换系统标志</a>
    </form>
</body>
</html>
