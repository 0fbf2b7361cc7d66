<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.entry.login"
    CodeBehind="login.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblCompanyName" runat="server" />
        账号 <asp:TextBox ID="txtUserID" runat="server" />
        <asp:RequiredFieldValidator ID="rfvUserID" runat="server" ControlToValidate="txtUserID" ErrorMessage="请输入账号" />
        <asp:RegularExpressionValidator ID="revUserID" runat="server" ControlToValidate="txtUserID" ValidationExpression="^[A-Za-z0-9_@.\-]{1,50}$" ErrorMessage="账号格式不正确" />
        密码 <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="rfvPassword" runat="server" ControlToValidate="txtPassword" ErrorMessage="请输入密码" />
        <asp:CheckBox ID="ckbKeepSession" runat="server" Text="保持登录" />
        <asp:Button ID="btnSubmit" runat="server" Text="登录" OnClick="btnSubmit_Click" />
        <asp:Label ID="lblLoginInfo" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
