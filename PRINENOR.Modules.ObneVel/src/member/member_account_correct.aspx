<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_account_correct"
    CodeBehind="member_account_correct.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>账户校正</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="hidden" name="hfMemberID" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["memberid"]) %>" />
        <input type="button" value="校正账户" onclick="return postAct('save')" />
        <a href="member_editlist.aspx">会员列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
