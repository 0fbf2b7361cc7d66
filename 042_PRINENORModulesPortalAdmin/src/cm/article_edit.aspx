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
        <asp:DropDownList ID="ddlCategories" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtTitle" />
        <prn:TextBox ID="txtTitle" runat="server" />
        <prn:TextBox ID="txtTitleLinkURL" runat="server" />
        <prn:TextBox ID="txtArticleImage" runat="server" />
        <asp:CheckBox ID="ckbShowInView" runat="server" />
        <asp:CheckBox ID="ckbIsHighlight" runat="server" />
        <asp:CheckBox ID="ckbIsSetTop" runat="server" />
        <asp:CheckBox ID="ckbIsHeadline" runat="server" />
        <prn:TextBox ID="txtSummary" runat="server" />
        <asp:Label ID="lblContentLength" runat="server" />
        <prn:TextBox ID="txtArticleAuthor" runat="server" />
        <prn:TextBox ID="txtArticleFrom" runat="server" />
        <prn:TextBox ID="txtAttachment" runat="server" />
        <prn:TextBox ID="txtSEOTitle" runat="server" />
        <prn:TextBox ID="txtSEOKeywords" runat="server" />
        <prn:TextBox ID="txtSEODescription" runat="server" />
        <table><tr id="trRelease" runat="server"><td></td></tr></table>
        <asp:RadioButtonList ID="rblStatus" runat="server"><asp:ListItem Value="1" Text="暂不发布" /><asp:ListItem Value="2" Text="立即发布" Selected="True" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <textarea name="txtContent" rows="10" cols="80"><%= Server.HtmlEncode(articleInfo.Content ?? "") %></textarea>
        <input type="button" value="保存" onclick="return postAct('<%= flag == 1 ? "update" : "add" %>')" />
    </form>
</body>
</html>
