<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.appointment.item_list"
    CodeBehind="item_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate><h3><%# Eval("Category_Name") %></h3><asp:Label ID="lblNodata" runat="server" /><asp:Repeater ID="rpItems" runat="server"><ItemTemplate><div class="row"><a href="item_view.aspx?itemID=<%# Eval("RID") %>"><%# Eval("Item_Name") %></a> <%# Eval("Price", "{0:F2}") %>/<%# Eval("Unit") %></div></ItemTemplate></asp:Repeater></ItemTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
    </form>
</body>
</html>
