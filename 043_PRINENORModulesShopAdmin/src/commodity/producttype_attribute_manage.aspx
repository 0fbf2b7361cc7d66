<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttype_attribute_manage"
    CodeBehind="producttype_attribute_manage.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Attribute_Name") %></td><td><a href="producttype_attribute_edit.aspx?attributeID=<%# Eval("Attribute_ID") %>">修改</a> <a href="producttype_attributevalue_editlist.aspx?attributeID=<%# Eval("Attribute_ID") %>">属性值</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfProductTypeID" runat="server" />
    </form>
</body>
</html>
