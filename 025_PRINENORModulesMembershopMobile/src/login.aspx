<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.login"
    CodeBehind="login.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblCompanyName" runat="server" />
        <img src="login_vfyimage.aspx" alt="" />
        <asp:TextBox ID="txtUserID" runat="server" />
        <asp:RequiredFieldValidator ID="rfvUserID" runat="server" ControlToValidate="txtUserID" />
        <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <asp:RequiredFieldValidator ID="rfvPassword" runat="server" ControlToValidate="txtPassword" />
        <asp:TextBox ID="txtVfyCode" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtVfyCode" />
        <asp:CheckBox ID="ckbKeepSession" runat="server" />
        <asp:Button ID="btnSubmit" runat="server" OnClick="btnSubmit_Click" />
        <asp:Label ID="lblLoginInfo" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
