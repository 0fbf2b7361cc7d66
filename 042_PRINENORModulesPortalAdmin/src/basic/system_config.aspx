<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.basic.system_config"
    CodeBehind="system_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtPortalName" runat="server" />
        <prn:TextBox ID="txtPortalPhone" runat="server" />
        <prn:TextBox ID="txtPortalSEOTitle" runat="server" />
        <prn:TextBox ID="txtPortalSEOKeywords" runat="server" />
        <prn:TextBox ID="txtPortalSEODescription" runat="server" />
        <prn:TextBox ID="txtPortalICPNo" runat="server" />
        <prn:TextBox ID="txtPortalCopyright" runat="server" />
        <prn:TextBox ID="txtPortalStatScripts" runat="server" />
        <prn:TextBox ID="txtPortalCustomInfo" runat="server" />
        <asp:DropDownList ID="ddlProductDataFrom" runat="server"><asp:ListItem Value="1" Text="收费项目" /><asp:ListItem Value="2" Text="Excel导入" /></asp:DropDownList>
        <asp:DropDownList ID="ddlMemberEnabled" runat="server"><asp:ListItem Value="1" Text="启用" /><asp:ListItem Value="0" Text="不启用" /></asp:DropDownList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= "save" %>')" />
    </form>
</body>
</html>
