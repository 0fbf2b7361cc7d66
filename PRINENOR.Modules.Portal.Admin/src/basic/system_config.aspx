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
        网站名称：<prn:TextBox ID="txtPortalName" runat="server" /><br />
        联系电话：<prn:TextBox ID="txtPortalPhone" runat="server" /><br />
        SEO标题：<prn:TextBox ID="txtPortalSEOTitle" runat="server" /><br />
        SEO关键字：<prn:TextBox ID="txtPortalSEOKeywords" runat="server" /><br />
        SEO描述：<prn:TextBox ID="txtPortalSEODescription" runat="server" /><br />
        ICP备案号：<prn:TextBox ID="txtPortalICPNo" runat="server" /><br />
        版权信息：<prn:TextBox ID="txtPortalCopyright" runat="server" /><br />
        统计代码：<prn:TextBox ID="txtPortalStatScripts" runat="server" /><br />
        自定义信息：<prn:TextBox ID="txtPortalCustomInfo" runat="server" /><br />
        商品数据来源：<asp:DropDownList ID="ddlProductDataFrom" runat="server"><asp:ListItem Value="1" Text="收费项目" /><asp:ListItem Value="2" Text="Excel导入" /></asp:DropDownList><br />
        会员功能：<asp:DropDownList ID="ddlMemberEnabled" runat="server"><asp:ListItem Value="1" Text="启用" /><asp:ListItem Value="0" Text="不启用" /></asp:DropDownList><br />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= "save" %>')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
