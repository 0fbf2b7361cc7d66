<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.consume.consume_charge_suc"
    CodeBehind="consume_charge_suc.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>收银成功</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        收银成功！
        <a href="consume_charge_step1.aspx">继续收银</a> <a href="consume_charge_editlist.aspx">消费记录（查看、撤销）</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
