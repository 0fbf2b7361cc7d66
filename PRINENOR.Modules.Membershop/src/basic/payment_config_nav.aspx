<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.payment_config_nav"
    CodeBehind="payment_config_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>支付设置</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="payment_editlist.aspx">支付方式</a> <a href="payoccasion_editlist.aspx">支付场合</a> <a href="payment_factory_editlist.aspx">支付平台</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
