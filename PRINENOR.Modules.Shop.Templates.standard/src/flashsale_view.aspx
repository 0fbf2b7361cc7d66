<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.flashsale_view"
    CodeBehind="flashsale_view.aspx.cs" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>限时抢购</title>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divNote" runat="server" class="note"></div>
        <div id="divMain" runat="server">
            <h1 class="activityName"><%= string.IsNullOrEmpty(activityInfo.Activity_Name) ? productInfo.Product_Name : activityInfo.Activity_Name %></h1>
            <div>抢购价：<span class="price">￥<%= activityInfo.Price.ToString("F2") %></span> 原价：￥<%= productInfo.Price.ToString("F2") %></div>
            <div>抢购时间：<%= activityInfo.Activity_Begin_Date.ToString("yyyy-MM-dd HH:mm") %> - <%= activityInfo.Activity_End_Date.ToString("yyyy-MM-dd HH:mm") %></div>
            <div>限量：<%= activityInfo.Total_Quantity %> 每人限购：<%= activityInfo.Limit_Quantity %> 已抢：<%= activityInfo.Ordered_Quantity %></div>
            <div class="activityDesc"><%= activityInfo.Activity_Desc %></div>
            <h2 class="productName"><a href="product_view.aspx?productID=<%= productInfo.Product_ID %>"><%= productInfo.Product_Name %></a></h2>
            <div class="productImage"><%= PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.UIHelpers.ProductHelper.ShowProductImage(productInfo.Product_Image1) %></div>
            <div>品牌：<%= brandName %> 编号：<%= productInfo.Product_Code %> 评论：<span id="spanCommentCount" runat="server"></span></div>
            <div class="desc"><%= productInfo.Product_Desc %></div>
        </div>
    </form>
    <% if (divMain.Visible) { %>
    <form id="formSettle" method="post" action="flashsale_settle.aspx?activityID=<%= activityInfo.Activity_ID %>"
        onsubmit="this.action='flashsale_settle.aspx?activityID=<%= activityInfo.Activity_ID %>&quantity='+encodeURIComponent(this.quantity.value);">
        <% if (productInfo.Is_Has_SKU == "1") { %>
        规格：<select name="SKUID"><% foreach (var sku in productInfo.SKUList) { %><option value="<%= sku.SKU_ID %>"><%= sku.SKU_Content %></option><% } %></select>
        <% } %>
        数量：<input type="text" name="quantity" value="1" size="4" />
        <input type="submit" value="立即抢购" />
    </form>
    <% } %>
</body>
</html>
