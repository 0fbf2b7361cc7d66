<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.memberinfo.member_bedonated_nav"
    CodeBehind="member_bedonated_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>受赠</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="member_chargeitem_bedonated_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">受赠项目</a> <a href="member_pointcard_chargebook_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">赠品划次</a>
    </form>
</body>
</html>
