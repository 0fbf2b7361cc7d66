<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.appointment.item_appointment"
    CodeBehind="item_appointment.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form2" runat="server">
        <asp:Repeater ID="rpCategories" runat="server"><HeaderTemplate><table><tr><th>分类编码</th><th>分类名称</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Category_Code") %></td><td><%# Eval("Category_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
