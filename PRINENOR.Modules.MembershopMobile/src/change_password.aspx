<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.change_password"
    CodeBehind="change_password.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>修改密码</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        原密码 <prn:TextBox ID="txtOldPassword" runat="server" TextMode="Password" /><br />
        新密码 <prn:TextBox ID="txtNewPassword" runat="server" TextMode="Password" /><br />
        确认新密码 <prn:TextBox ID="txtNewPasswordConfirm" runat="server" TextMode="Password" /><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="修改密码" onclick="return postAct('changepwd')" />
        <a href="default.aspx">首页</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
