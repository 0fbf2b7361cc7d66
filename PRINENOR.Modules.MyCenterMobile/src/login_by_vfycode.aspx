<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.login_by_vfycode"
    CodeBehind="login_by_vfycode.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员登录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblCompanyName" runat="server" />
        手机号：<asp:TextBox ID="txtMobileNo" runat="server" />
        <asp:RequiredFieldValidator ID="rfvUserID" runat="server" ControlToValidate="txtMobileNo" ErrorMessage="请输入手机号" />
        <input type="button" value="获取短信验证码" onclick="var x=new XMLHttpRequest();x.open('POST',location.pathname+'?act=sendMobileVfyCode',true);x.setRequestHeader('Content-Type','application/x-www-form-urlencoded');x.onload=function(){{document.getElementById('vfymsg').innerHTML=x.responseText=='ok'?'验证码已发送':x.responseText;}};x.send('txtMobileNo='+encodeURIComponent(document.getElementById('txtMobileNo').value));" />
        <span id="vfymsg"></span>
        短信验证码：<asp:TextBox ID="txtMobileVerificationCode" runat="server" />
        <asp:RequiredFieldValidator ID="rfvVfyCode" runat="server" ControlToValidate="txtMobileVerificationCode" ErrorMessage="请输入短信验证码" />
        <asp:Button ID="btnSubmit" runat="server" Text="登录" OnClick="btnSubmit_Click" />
        <asp:Label ID="lblLoginInfo" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <a href="login.aspx">密码登录</a>
    </form>
</body>
</html>
