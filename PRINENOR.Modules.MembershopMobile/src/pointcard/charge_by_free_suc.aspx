<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.pointcard.charge_by_free_suc"
    CodeBehind="charge_by_free_suc.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>办理成功</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        办理成功！
        <a href="pointcard_charge_step1.aspx">继续办理</a> <a href="charge_by_free_editlist.aspx">计次卡办理记录（撤销）</a> <a href="charge_by_month_editlist.aspx">期限卡办理记录（撤销）</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
