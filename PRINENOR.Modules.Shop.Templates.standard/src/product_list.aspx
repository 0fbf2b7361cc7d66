<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.product_list"
    CodeBehind="product_list.aspx.cs" %>

<%@ Register TagPrefix="uc" TagName="ProductCategory_TopX_List" Src="usercontrols/library/ControlBase/ProductCategory_TopX_List.ascx" %>
<%@ Register TagPrefix="uc" TagName="Product_TopX_List" Src="usercontrols/library/ControlBase/Product_TopX_List.ascx" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>商品列表</title>
</head>
<body>
    <form id="form1" runat="server">
        <div class="location"><asp:Literal ID="literalLocation" runat="server" /></div>
        <div class="side">
            <uc:ProductCategory_TopX_List ID="productCategory_topx_list1" runat="server" />
            <uc:Product_TopX_List ID="product_topx_list1" runat="server" />
        </div>
        <div class="filter">
            <asp:Repeater ID="rpSubCategories" runat="server">
                <ItemTemplate><a href="product_list.aspx?categoryID=<%# Eval("Category_ID") %>"><%# Eval("Category_Name") %></a> </ItemTemplate>
            </asp:Repeater>
            <asp:Repeater ID="rpBrands" runat="server">
                <ItemTemplate><a href="<%# BuildQueryLink("brandID", Eval("Brand_ID").ToString()) %>"><%# Eval("Brand_Name") %></a> </ItemTemplate>
            </asp:Repeater>
            <asp:Repeater ID="rpAttributes" runat="server" OnItemDataBound="rpAttributes_ItemDataBound">
                <ItemTemplate><div class="attribute"><%# Eval("Attribute_Name") %>：
                    <asp:Repeater ID="rpAttributeOptions" runat="server">
                        <ItemTemplate><a href="<%# BuildQueryLink("attr_" + Eval("Attribute_ID"), Eval("Value_ID").ToString()) %>"><%# Eval("Value_Text") %></a> </ItemTemplate>
                    </asp:Repeater></div>
                </ItemTemplate>
            </asp:Repeater>
            价格：<asp:TextBox ID="txtMinPrice" runat="server" Width="60" /> - <asp:TextBox ID="txtMaxPrice" runat="server" Width="60" />
            <asp:Button ID="btnSearch" runat="server" Text="筛选" OnClick="btnSearch_Click" />
        </div>
        <asp:Repeater ID="rpProducts" runat="server">
            <ItemTemplate>
                <div class="product"><a href="product_view.aspx?productID=<%# Eval("Product_ID") %>"><%# PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.UIHelpers.ProductHelper.ShowProductImage(Eval("Product_Image1").ToString()) %>
                    <span class="name"><%# Eval("Product_Name") %></span></a> <span class="price">￥<%# Eval("Price", "{0:F2}") %></span></div>
            </ItemTemplate>
        </asp:Repeater>
        <div class="pager"><%= PageInfo %></div>
        <asp:Label ID="lblHidden" runat="server" />
    </form>
</body>
</html>
