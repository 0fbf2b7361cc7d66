<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.findpwd_step1"
    CodeBehind="findpwd_step1.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>找回密码</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="Div1" runat="server"></div>
        手机号：<asp:TextBox ID="txtMobileNo" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtMobileNo" ErrorMessage="手机号不能为空" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtMobileNo" ValidationExpression="^1\d{10}$" ErrorMessage="手机号格式错误" />
        <input type="button" value="获取短信验证码" onclick="return postAct('sendMobileVfyCode')" /><br />
        短信验证码：<asp:TextBox ID="txtMobileVerificationCode" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="下一步" onclick="return postAct('checkMobileVfycode', 'findpwd_step2.aspx?mobileno=' + encodeURIComponent(document.getElementById('txtMobileNo').value))" />
        <a href="login.aspx">返回登录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
