<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.commodity.product_importlog2"
    CodeBehind="product_importlog2.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th>项目名称</th><th>导入结果</th><th>导入失败原因</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("项目名称") %></td><td><%# Eval("导入结果") %></td><td><%# Eval("导入失败原因") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
