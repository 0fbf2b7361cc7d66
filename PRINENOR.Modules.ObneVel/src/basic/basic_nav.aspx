<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.basic_nav"
    CodeBehind="basic_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>基础数据</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="memberlevel_editlist.aspx">会员级别</a> <a href="unit_editlist.aspx">计量单位</a> <a href="employee_editlist.aspx">员工</a> <a href="shop_editlist.aspx">门店</a> <a href="expresscompany_editlist.aspx">快递公司</a>
    </form>
</body>
</html>
