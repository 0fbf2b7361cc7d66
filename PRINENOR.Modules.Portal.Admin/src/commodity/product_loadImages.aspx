<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.commodity.product_loadImages"
    CodeBehind="product_loadImages.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th>ID</th><th>图片</th><th>封面</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("Image_ID") %></td><td><%# Eval("Product_Image") %></td><td><%# Eval("Is_Cover") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
    </form>
</body>
</html>
