<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.giftshop.nav"
    CodeBehind="nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="gift_editlist.aspx">商城礼品</a> <a href="order_editlist.aspx">商城订单</a> <a href="gift_orderstat_list.aspx">礼品订购统计</a>
    </form>
</body>
</html>
