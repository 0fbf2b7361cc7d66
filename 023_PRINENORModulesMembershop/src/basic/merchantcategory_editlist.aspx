<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.merchantcategory_editlist"
    CodeBehind="merchantcategory_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Category_Code") %>" /></td><td><%# Eval("Category_Code") %></td><td><%# Eval("Category_Name") %></td><td><%# Eval("Status") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
