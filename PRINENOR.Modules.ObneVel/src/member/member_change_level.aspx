<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_change_level"
    CodeBehind="member_change_level.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员调级</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <input type="hidden" name="hfMemberID" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["memberid"]) %>" />
        <input type="hidden" name="hfLevelCode" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["levelcode"]) %>" />
        新级别 <asp:DropDownList ID="ddlMemberLevel" runat="server" />
        通知会员 <asp:CheckBox ID="ckbNotify" runat="server" />
        <input type="button" value="调级" onclick="return postAct('save')" />
        <a href="member_editlist.aspx">会员列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
