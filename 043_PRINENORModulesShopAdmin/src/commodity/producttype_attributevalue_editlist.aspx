<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.producttype_attributevalue_editlist"
    CodeBehind="producttype_attributevalue_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divMainData"><asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Value_ID") %>" /></td><td><%# Eval("Value_Text") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfAttributeID" runat="server" />
    </form>
</body>
</html>
