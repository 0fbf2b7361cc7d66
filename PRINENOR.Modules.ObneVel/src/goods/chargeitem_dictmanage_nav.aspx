<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.goods.chargeitem_dictmanage_nav"
    CodeBehind="chargeitem_dictmanage_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目字典</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="chargeitem_editlist.aspx">全局项目字典</a> <a href="chargeitem_editlist.aspx?range=1">本店项目字典</a> <a href="chargeitem_category_editlist.aspx">项目分类</a>
    </form>
</body>
</html>
