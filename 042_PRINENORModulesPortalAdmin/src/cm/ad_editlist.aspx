<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.ad_editlist"
    CodeBehind="ad_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th>ID</th><th>广告名称</th><th>广告图片</th><th>排序</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("Ad_ID") %></td><td><%# Eval("Ad_Name") %></td><td><%# Eval("Ad_FilePath") %></td><td><%# Eval("Order_Index") %></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divMainData"></div>
    </form>
</body>
</html>
