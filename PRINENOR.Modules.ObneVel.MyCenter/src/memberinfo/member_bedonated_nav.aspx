<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.mycenter.memberinfo.member_bedonated_nav"
    CodeBehind="member_bedonated_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="member_chargeitem_list.aspx">受赠项目</a> <a href="member_chargeitem_bedonated_list.aspx">受赠记录</a>
    </form>
</body>
</html>
