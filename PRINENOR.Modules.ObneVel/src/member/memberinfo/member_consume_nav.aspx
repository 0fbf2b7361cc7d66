<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.memberinfo.member_consume_nav"
    CodeBehind="member_consume_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>消费</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="member_chargebook_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">消费记录</a> <a href="member_chargeitem_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">消费项目</a>
    </form>
</body>
</html>
