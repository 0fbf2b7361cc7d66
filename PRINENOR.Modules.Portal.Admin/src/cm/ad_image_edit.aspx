<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.ad_image_edit"
    CodeBehind="ad_image_edit.aspx.cs" %>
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
        广告名称：<prn:TextBox ID="txtAdName" runat="server" />
        广告图片：<prn:TextBox ID="txtAdImage" runat="server" /> <a href="ad_edit_uploadpic.aspx?type=1" target="_blank" rel="opener">上传图片</a><% if (editMode == 1) { %> <a href="ad_image_edit.aspx?act=deleteImage&amp;keyID=<%= hfKey.Value %>">删除图片</a><% } %>
        背景图片：<prn:TextBox ID="txtAdBgImage" runat="server" /> <a href="ad_edit_uploadpic.aspx?type=2" target="_blank" rel="opener">上传图片</a><% if (editMode == 1) { %> <a href="ad_image_edit.aspx?act=deleteBgImage&amp;keyID=<%= hfKey.Value %>">删除图片</a><% } %>
        背景颜色：<prn:TextBox ID="txtAdBgColor" runat="server" />
        广告链接：<prn:TextBox ID="txtAdLink" runat="server" />
        打开方式：<asp:DropDownList ID="ddlOpenType" runat="server" />
        宽度：<prn:TextBox ID="txtAdWidth" runat="server" />
        高度：<prn:TextBox ID="txtAdHeight" runat="server" />
        生效时间：<prn:TextBox ID="txtAdBeginTime" runat="server" />
        过期时间：<prn:TextBox ID="txtAdEndTime" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfZoneID" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 1 ? "update" : "add" %>')" /> <a href="ad_editlist.aspx?zoneID=<%= hfZoneID.Value %>">广告列表</a>
    </form>
</body>
</html>
