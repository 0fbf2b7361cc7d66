<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.personal.change_mobileno"
    CodeBehind="change_mobileno.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>更换手机号</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        新手机号：<prn:TextBox ID="txtNewMobileNo" runat="server" /> <input type="button" value="获取短信验证码" onclick="return postAct('sendmobilevfycode')" /><br />
        短信验证码：<prn:TextBox ID="txtMobileVerificationCode" runat="server" /><br />
        登录密码：<prn:TextBox ID="txtPassword" runat="server" TextMode="Password" /><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="确定" onclick="return postAct('update')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
