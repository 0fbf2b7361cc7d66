<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.serviceexpire_notify_nav"
    CodeBehind="serviceexpire_notify_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>到期提醒</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="serviceexpire_notify_list_preview.aspx">到期服务卡</a> <a href="serviceexpire_notify_bycall.aspx">电话提醒</a> <a href="serviceexpire_notify_bysms.aspx">短信提醒</a> <a href="serviceexpire_notify_bycall_logs.aspx">电话提醒记录</a> <a href="serviceexpire_notify_bysms_logs.aspx">短信提醒记录</a> <a href="valexpire_notify_logs.aspx">提醒记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
