<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.FX.Web.entry.member_login"
    CodeBehind="member_login.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblCompanyName" runat="server" />
        <asp:TextBox ID="txtMobileNo" runat="server" />
        <asp:RequiredFieldValidator ID="rfvUserID" runat="server" ControlToValidate="txtMobileNo" ErrorMessage="请输入手机号" />
        <asp:TextBox ID="txtMemberName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvPassword" runat="server" ControlToValidate="txtMemberName" ErrorMessage="请输入姓名" />
        <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <asp:Button ID="btnSubmit" runat="server" Text="登录" OnClick="btnSubmit_Click" />
        <asp:Label ID="lblLoginInfo" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
