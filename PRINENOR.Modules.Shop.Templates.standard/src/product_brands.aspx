<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.product_brands"
    CodeBehind="product_brands.aspx.cs" %>
<%@ Register Src="usercontrols/library/ControlBase/Ads_TopX_List.ascx" TagName="Ads_TopX_List" TagPrefix="uc" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <uc:Ads_TopX_List ID="ads_mainBanner" runat="server" />
        <asp:Literal ID="literalLocation" runat="server" />
        <asp:Repeater ID="rpBrands" runat="server"><ItemTemplate><a href="product_brands.aspx?brandID=<%# Eval("Brand_ID") %>"><%# Eval("Brand_Name") %></a> </ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpProducts" runat="server"><ItemTemplate>
                <div class="product"><a href="product_view.aspx?productID=<%# Eval("Product_ID") %>"><%# PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.UIHelpers.ProductHelper.ShowProductImage(Eval("Product_Image1").ToString()) %>
                    <span class="name"><%# Eval("Product_Name") %></span></a> <span class="price">￥<%# Eval("Price", "{0:F2}") %></span></div>
            </ItemTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
    </form>
</body>
</html>
