<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.findpwd_step2"
    CodeBehind="findpwd_step2.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>找回密码：设置新密码</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="Div1" runat="server"></div>
        <input type="hidden" id="hfMobileNo" name="hfMobileNo" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["mobileno"]) %>" />
        新密码：<asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtPassword" ErrorMessage="新密码不能为空" />
        <asp:RegularExpressionValidator ID="RegularExpressionValidator4" runat="server" ControlToValidate="txtPassword" ValidationExpression="^\S{6,20}$" ErrorMessage="密码不符合要求" />
        确认新密码：<asp:TextBox ID="txtPasswordConfirm" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtPasswordConfirm" ErrorMessage="请再次输入新密码" />
        <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtPasswordConfirm" ControlToCompare="txtPassword" ErrorMessage="两次输入的密码不一致" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="确定" onclick="return postAct('setPassword', 'login.aspx')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
