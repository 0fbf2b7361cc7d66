<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.basic.navmenuitem_edit"
    CodeBehind="navmenuitem_edit.aspx.cs" %>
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
        站点：<asp:DropDownList ID="ddlSiteType" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddlItemType" />
        菜单类型：<asp:DropDownList ID="ddlItemType" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtMenuItemName" />
        菜单名称：<prn:TextBox ID="txtMenuItemName" runat="server" />
        链接网址：<prn:TextBox ID="txtMenuItemLink" runat="server" />
        图标：<prn:TextBox ID="txtMenuItemIcon" runat="server" />
        打开方式：<asp:DropDownList ID="ddlOpenType" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtMenuItemLink" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 1 ? "update" : "add" %>')" /> <a href="../cm/navmenuitem_editlist.aspx">返回列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
