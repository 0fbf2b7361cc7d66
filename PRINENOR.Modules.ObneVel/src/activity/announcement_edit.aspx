<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.activity.announcement_edit"
    CodeBehind="announcement_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>活动公告</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        公告标题 <prn:TextBox ID="txtTitle" runat="server" />
        醒目 <asp:CheckBox ID="ckbHighlight" runat="server" />
        置顶 <asp:CheckBox ID="ckbSetTop" runat="server" />
        公告内容 <textarea name="txtContent" rows="5" cols="60"><%= HttpUtility.HtmlEncode(announcementInfo.Content) %></textarea>
        <table><tr id="trRelease" runat="server"><td></td></tr></table>
        状态 <asp:RadioButtonList ID="rblStatus" runat="server" RepeatLayout="Flow"><asp:ListItem Value="1" Text="草稿" Selected="True" /><asp:ListItem Value="2" Text="发布" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="return postAct(document.getElementById('hfKey').value ? 'update' : 'add')" />
        <div id="divResult"></div>
        <a href="announcement_editlist.aspx">返回列表</a>
    </form>
</body>
</html>
