<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_change_level"
    CodeBehind="changeLevel.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员调级</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        新会员级别 <asp:DropDownList ID="ddlMemberLevel" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" Text="短信通知会员" />
        <input type="hidden" id="hfLevelCode" name="hfLevelCode" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["levelcode"]) %>" />
        <input type="hidden" id="hfMemberID" name="hfMemberID" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["memberid"]) %>" />
        <input type="button" value="调级" onclick="return postAct('save')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
