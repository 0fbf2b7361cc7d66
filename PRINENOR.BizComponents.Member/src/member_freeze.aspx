<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_freeze"
    CodeBehind="member_freeze.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员挂失</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        会员ID <%= HttpUtility.HtmlEncode(Request.QueryString["memberid"]) %>
        <asp:CheckBox ID="ckbNotify" runat="server" Text="短信通知会员" />
        <input type="hidden" id="hfMemberID" name="hfMemberID" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["memberid"]) %>" />
        <input type="button" value="挂失" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
