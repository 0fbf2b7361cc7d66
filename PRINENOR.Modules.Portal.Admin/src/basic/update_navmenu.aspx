<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.basic.update_navmenu"
    CodeBehind="update_navmenu.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpHeaderNavMenuItems" runat="server"><ItemTemplate><li><a href="<%# Eval("Item_Link") %>"><%# Eval("Item_Name") %></a></li></ItemTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <input type="button" value="更新导航" onclick="return postAct('update')" />
        <div id="divResult"></div>
        <asp:Repeater ID="rpFooterNavMenuItems" runat="server" OnItemDataBound="rpFooterNavMenuItems_ItemDataBound"><ItemTemplate><li><a href="<%# Eval("Item_Link") %>"><%# Eval("Item_Name") %></a></li></ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpMobileHeaderNavMenuItems" runat="server"><ItemTemplate><li><a href="<%# Eval("Item_Link") %>"><%# Eval("Item_Name") %></a></li></ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpMobileFooterNavMenuItems" runat="server"><ItemTemplate><li><a href="<%# Eval("Item_Link") %>"><%# Eval("Item_Name") %></a></li></ItemTemplate></asp:Repeater>
    </form>
</body>
</html>
