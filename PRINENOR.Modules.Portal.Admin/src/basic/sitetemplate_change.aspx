<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.basic.sitetemplate_change"
    CodeBehind="sitetemplate_change.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <div>当前模板：<%= PortalConfig.BizConfigInfo.Current_Template %></div>
        <asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>模板代码</th><th>模板名称</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="radio" name="template" value="<%# Eval("Template_Code") %>" /></td><td><%# Eval("Template_Code") %></td><td><%# Eval("Template_Name") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <input type="button" value="应用模板" onclick="return postAct('apply', location.href)" />
        <div id="divResult"></div>
    </form>
</body>
</html>
