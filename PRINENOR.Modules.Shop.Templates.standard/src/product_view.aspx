<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.product_view"
    CodeBehind="product_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title><%= productInfo.Product_Name %></title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divNote" runat="server" class="note"></div>
        <div id="divMain" runat="server">
            <h1 class="productName"><%= productInfo.Product_Name %></h1>
            <div class="productImage"><%= PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.UIHelpers.ProductHelper.ShowProductImage(productInfo.Product_Image1) %></div>
            <div>品牌：<%= brandName %> 编号：<%= productInfo.Product_Code %></div>
            <div>售价：<span class="price">￥<%= productInfo.Price.ToString("F2") %></span> 市场价：￥<%= productInfo.Market_Price.ToString("F2") %></div>
            <div>库存：<%= productInfo.Stock_Count %><%= productInfo.Unit %> <a href="product_reviews.aspx?productID=<%= productInfo.Product_ID %>">评论</a>：<span id="spanCommentCount" runat="server"></span></div>
            <asp:Repeater ID="rpPromotionalActivities" runat="server">
                <ItemTemplate><div class="activity">促销：<%# Eval("Activity_Name") %></div></ItemTemplate>
            </asp:Repeater>
            <div class="desc"><%= productInfo.Product_Desc %></div>
            <div id="divRelatedProducts" runat="server" class="related">相关商品：
                <asp:Repeater ID="rpRelatedProducts" runat="server">
                    <ItemTemplate><a href="product_view.aspx?productID=<%# Eval("Product_ID") %>"><%# Eval("Product_Name") %></a> </ItemTemplate>
                </asp:Repeater>
            </div>
        </div>
        <asp:Label ID="lblHidden" runat="server" />
    </form>
    <% if (productInfo.Product_ID != 0) { %>
    <form id="formAddToCart" onsubmit="return addToCart(this)">
        <input type="hidden" name="productID" value="<%= productInfo.Product_ID %>" />
        <% if (productInfo.Is_Has_SKU == "1") { %>
        规格：<select name="SKUID"><% foreach (var sku in productInfo.SKUList) { %><option value="<%= sku.SKU_ID %>"><%= sku.SKU_Content %> ￥<%= sku.Sale_Price.ToString("F2") %></option><% } %></select>
        <% } %>
        数量：<input type="text" name="quantity" value="1" size="4" />
        <input type="submit" value="加入购物车" /> <a href="shoppingcart.aspx">去购物车结算</a>
    </form>
    <script type="text/javascript">
        // 加入购物车：product_addtocart.aspx 答 ok|件数|金额（去购物车）、NOTLOGIN（去登录）或错误文字
        function addToCart(f) {
            var parts = [];
            for (var i = 0; i < f.elements.length; i++) if (f.elements[i].name) parts.push(encodeURIComponent(f.elements[i].name) + '=' + encodeURIComponent(f.elements[i].value));
            var xhr = new XMLHttpRequest();
            xhr.open('POST', 'product_addtocart.aspx', false);
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.send(parts.join('&'));
            var r = xhr.responseText;
            if (r.indexOf('ok|') == 0) location.href = 'shoppingcart.aspx';
            else if (r == 'NOTLOGIN') location.href = 'member_login.aspx?returnurl=' + encodeURIComponent(location.pathname + location.search);
            else showResult(r);
            return false;
        }
    </script>
    <% } %>
</body>
</html>
