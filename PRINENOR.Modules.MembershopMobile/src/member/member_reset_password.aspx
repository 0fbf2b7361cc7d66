<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.member.member_reset_password"
    CodeBehind="member_reset_password.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>重置会员密码</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        新密码 <prn:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /><br />
        确认新密码 <prn:TextBox ID="txtNewPasswordConfirm" runat="server" TextMode="Password" /><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" value="保存" onclick="return postAct('save')" />
        <a href="member_info.aspx?memberID=<%= HttpUtility.UrlEncode(hfKey.Value) %>">会员信息</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
