<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_register_simple"
    CodeBehind="member_register_simple.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>新会员登记（简易）</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        会员卡号 <prn:TextBox ID="txtCardNo" runat="server" />
        手机号 <prn:TextBox ID="txtMobileNo" runat="server" />
        姓名 <prn:TextBox ID="txtName" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMustCreatePassword" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        确认密码 <prn:TextBox ID="txtPasswordConfirm" runat="server" TextMode="Password" />
        <input type="button" value="登记" onclick="return register()" />
        <input type="hidden" name="pwd" id="pwd" />
        <div id="divResult"></div>
        <script type="text/javascript">
            // the page reads the password from the posted form (pwd)
            function register() {
                document.getElementById('pwd').value = document.getElementById('txtPassword').value;
                return postAct('add');
            }
        </script>
    </form>
</body>
</html>
