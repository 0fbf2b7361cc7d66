<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.corporateaffairs.announcement_edit"
    CodeBehind="announcement_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>内部公告</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        标题 <prn:TextBox ID="txtTitle" runat="server" /><br />
        醒目 <asp:CheckBox ID="ckbHighlight" runat="server" />
        置顶 <asp:CheckBox ID="ckbSetTop" runat="server" />
        <table><tr id="trRelease" runat="server"><td></td></tr></table>
        状态 <asp:RadioButtonList ID="rblStatus" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="保存为草稿" /><asp:ListItem Value="2" Text="发布" Selected="True" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        内容 <textarea name="txtContent" rows="8" cols="80"><%= HttpUtility.HtmlEncode(announcementInfo.Content) %></textarea><br />
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 0 ? "add" : "update" %>')" /> <a href="announcement_editlist.aspx">公告列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
