<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.adzone_edit"
    CodeBehind="adzone_edit.aspx.cs" %>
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
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtAdZoneName" />
        广告位名称：<prn:TextBox ID="txtAdZoneName" runat="server" />
        广告位描述：<prn:TextBox ID="txtAdZoneDesc" runat="server" />
        默认广告图片：<prn:TextBox ID="txtDefaultAd" runat="server" /> <a href="adzone_edit_uploadpic.aspx" target="_blank" rel="opener">上传图片</a><% if (editMode == 1) { %> <a href="adzone_edit.aspx?act=deleteImage&amp;keyID=<%= hfKey.Value %>">删除图片</a><% } %>
        默认广告链接：<prn:TextBox ID="txtDefaultAdLink" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 1 ? "update" : "add" %>')" />
    </form>
</body>
</html>
