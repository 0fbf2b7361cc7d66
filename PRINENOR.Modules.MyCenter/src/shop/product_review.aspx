<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.shop.product_review"
    CodeBehind="product_review.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品评论</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" Text="商品评论" />
        <asp:Repeater ID="rpProducts" runat="server"><ItemTemplate><div class="item"><a href="/shop/product_view.aspx?productID=<%# Eval("Product_ID") %>"><%# Eval("Product_Name") %></a> <%# Eval("SKU_Content") %></div></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfProductID" runat="server" />
        <asp:HiddenField ID="hfOrderID" runat="server" />
        <asp:HiddenField ID="hfOrderItemID" runat="server" />
        <asp:HiddenField ID="hfSKUContent" runat="server" />
        <asp:HiddenField ID="hfProductImage" runat="server" />
        <% if (isReviewed) { %><div>您已评论过该商品。</div>
        <% } else if (!orderIsFinished) { %><div>订单完成（签收）后才能评论。</div>
        <% } else { %>
        <div>综合评分：<select name="ddlStars"><option value="5">5星</option><option value="4">4星</option><option value="3">3星</option><option value="2">2星</option><option value="1">1星</option></select></div>
        <div>评论内容：<textarea name="txtReviewContent" rows="4" cols="60"></textarea></div>
        <input type="button" value="提交评论" onclick="postAct('add', location.href)" />
        <% } %>
    </form>
</body>
</html>
