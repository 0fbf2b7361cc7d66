<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.member.memberinfo.member_pointcard_nav"
    CodeBehind="member_pointcard_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>member_pointcard_nav</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="member_pointcard_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">计次卡</a> <a href="member_pointcardcharge_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">计次卡充值</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
