<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage" %>
<%@ Register TagPrefix="uc" TagName="ProductCategory_TopX_List" Src="usercontrols/library/ControlBase/ProductCategory_TopX_List.ascx" %>
<%@ Register TagPrefix="uc" TagName="Product_TopX_List" Src="usercontrols/library/ControlBase/Product_TopX_List.ascx" %>
<%@ Register TagPrefix="uc" TagName="Product_HotKeywords" Src="usercontrols/library/ControlBase/Product_HotKeywords.ascx" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商城首页</title>
</head>
<body>
    <form id="form1" runat="server">
    <div class="header">
        <a href="default.aspx">首页</a> | <a href="shops.aspx">门店</a> | <a href="shoppingcart.aspx">购物车</a> | <a href="member_login.aspx">登录</a>
        <input type="text" id="keywords" /> <a href="javascript:location.href='product_searchtrans.aspx?keywords='+encodeURIComponent(document.getElementById('keywords').value);">搜索</a>
        <uc:Product_HotKeywords ID="product_hotkeywords1" runat="server" />
    </div>
    <div class="categories">
        <uc:ProductCategory_TopX_List ID="productCategory_topx_list1" runat="server" />
    </div>
    <div class="products">
        <uc:Product_TopX_List ID="product_topx_list1" runat="server" />
    </div>
    </form>
</body>
</html>
