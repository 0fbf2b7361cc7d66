<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.product_reviews"
    CodeBehind="product_reviews.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>商品评论</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><a href="product_view.aspx?productID=<%= productInfo.Product_ID %>"><%= productInfo.Product_Name %></a> 的评论</h3>
        <div><a href="?productID=<%= productID %>">全部</a> <a href="?productID=<%= productID %>&pjlx=h">好评</a> <a href="?productID=<%= productID %>&pjlx=z">中评</a> <a href="?productID=<%= productID %>&pjlx=c">差评</a></div>
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><div class="review"><%# Eval("Member_Name") %> <%# Eval("Product_Stars") %>星 <%# Eval("Reviewed_Date", "{0:yyyy-MM-dd HH:mm}") %> <%# Eval("SKU_Content") %><div><%# Eval("Reviewed_Content") %></div></div></ItemTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <div><%= PageInfo %></div>
    </form>
</body>
</html>
