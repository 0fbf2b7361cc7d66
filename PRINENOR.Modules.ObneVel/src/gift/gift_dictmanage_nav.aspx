<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.gift.gift_dictmanage_nav"
    CodeBehind="gift_dictmanage_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品字典</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="gift_editlist.aspx">全局礼品字典</a> <a href="gift_editlist.aspx?range=1">本店礼品字典</a> <a href="gift_category_editlist.aspx">礼品分类</a>
    </form>
</body>
</html>
