<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.article_edit"
    CodeBehind="article_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        栏目：<asp:DropDownList ID="ddlCategories" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtTitle" />
        标题：<prn:TextBox ID="txtTitle" runat="server" />
        标题链接：<prn:TextBox ID="txtTitleLinkURL" runat="server" />
        文章图片：<prn:TextBox ID="txtArticleImage" runat="server" /> <a href="article_edit_uploadpic.aspx" target="_blank" rel="opener">上传图片</a><% if (editMode == 1) { %> <a href="article_edit.aspx?act=deleteImage&amp;articleID=<%= articleInfo.Article_ID %>">删除图片</a><% } %><br />
        在正文中显示图片：<asp:CheckBox ID="ckbShowInView" runat="server" />
        醒目：<asp:CheckBox ID="ckbIsHighlight" runat="server" />
        置顶：<asp:CheckBox ID="ckbIsSetTop" runat="server" />
        头条：<asp:CheckBox ID="ckbIsHeadline" runat="server" />
        摘要：<prn:TextBox ID="txtSummary" runat="server" />
        <asp:Label ID="lblContentLength" runat="server" />
        作者：<prn:TextBox ID="txtArticleAuthor" runat="server" />
        来源：<prn:TextBox ID="txtArticleFrom" runat="server" />
        附件：<prn:TextBox ID="txtAttachment" runat="server" /> <a href="article_edit_uploadattachment.aspx" target="_blank" rel="opener">上传附件</a><% if (editMode == 1) { %> <a href="article_edit.aspx?act=deleteAttachment&amp;articleID=<%= articleInfo.Article_ID %>">删除附件</a><% } %><br />
        SEO标题：<prn:TextBox ID="txtSEOTitle" runat="server" />
        SEO关键字：<prn:TextBox ID="txtSEOKeywords" runat="server" />
        SEO描述：<prn:TextBox ID="txtSEODescription" runat="server" />
        <table><tr id="trRelease" runat="server"><td>状态：<asp:RadioButtonList ID="rblStatus" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="暂不发布" /><asp:ListItem Value="2" Text="立即发布" Selected="True" /></asp:RadioButtonList></td></tr></table>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <br />内容：<textarea name="txtContent" rows="10" cols="80"><%= Server.HtmlEncode(articleInfo.Content ?? "") %></textarea>
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 1 ? "update" : "add" %>')" /> <a href="article_editlist.aspx">返回文章列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
