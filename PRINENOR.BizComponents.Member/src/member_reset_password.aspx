<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_reset_password"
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
        新密码 <prn:TextBox ID="txtNewPassword" runat="server" TextMode="Password" />
        确认新密码 <prn:TextBox ID="txtNewPasswordConfirm" runat="server" TextMode="Password" />
        <asp:CheckBox ID="ckbNotify" runat="server" Text="短信通知会员" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="hidden" id="hfMemberID" name="hfMemberID" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["memberid"]) %>" />
        <input type="button" value="重置密码" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
