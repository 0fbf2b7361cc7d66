<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.systemconfig_nav"
    CodeBehind="system_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>系统设置</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="system_biztransaction_notify_template_edit.aspx">业务通知模板</a> <a href="sms_interface_config.aspx">短信接口</a> <a href="system_maintenance_config.aspx">系统维护</a> <a href="system_iplimit_config.aspx">IP访问限制</a> <a href="memerplat_config.aspx">会员平台设置</a> <a href="member_commission_config.aspx">会员分佣设置</a> <a href="system_logo_change.aspx">更换Logo</a> <a href="system_logo_change_mobile.aspx">更换手机端Logo</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
