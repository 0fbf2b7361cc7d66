<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.cm.friendlinkcategory_editlist"
    CodeBehind="friendlinkcategory_editlist.aspx.cs" %>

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
            <HeaderTemplate><table class="listTable"></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("Category_ID") %></td><td><%# Eval("Category_Name") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <div id="divMainData"></div>
    </form>
</body>
</html>
