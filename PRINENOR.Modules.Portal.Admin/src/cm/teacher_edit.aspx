<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.teacher_edit"
    CodeBehind="teacher_edit.aspx.cs" %>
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
        分类：<asp:DropDownList ID="ddlCategories" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtTeacherName" />
        姓名：<prn:TextBox ID="txtTeacherName" runat="server" />
        性别：<asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="男" Text="男" /><asp:ListItem Value="女" Text="女" /></asp:DropDownList>
        年龄：<prn:TextBox ID="txtTeacherAge" runat="server" />
        擅长：<prn:TextBox ID="txtBeGoodAt" runat="server" />
        照片：<prn:TextBox ID="txtTeacherPhoto" runat="server" /> <a href="teacher_edit_uploadpic.aspx" target="_blank" rel="opener">上传照片</a><% if (editMode == 1) { %> <a href="teacher_edit.aspx?act=deleteImage&amp;keyID=<%= hfKey.Value %>">删除照片</a><% } %>
        <br />简介：<textarea name="txtContent" rows="5" cols="60"><%= Server.HtmlEncode(teacherInfo.Teacher_Intro ?? "") %></textarea>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 1 ? "update" : "add" %>')" />
    </form>
</body>
</html>
