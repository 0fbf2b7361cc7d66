<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage" %>
<%@ Register TagPrefix="uc" TagName="Product_TopX_List" Src="usercontrols/library/ControlBase/Product_TopX_List.ascx" %>
<%@ Register TagPrefix="uc" TagName="Product_HotKeywords" Src="usercontrols/library/ControlBase/Product_HotKeywords.ascx" %>
<%@ Register TagPrefix="uc" TagName="Current_MemberInfo" Src="usercontrols/library/ControlBase/Current_MemberInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="Flashsale_Activity_TopX_List" Src="usercontrols/library/ControlBase/Flashsale_Activity_TopX_List.ascx" %>
<%@ Register TagPrefix="uc" TagName="Article_TopX_List" Src="usercontrols/library/ControlBase/Article_TopX_List.ascx" %>
<%@ Register TagPrefix="uc" TagName="Friendlink_TopX_List" Src="usercontrols/library/ControlBase/Friendlink_TopX_List.ascx" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>商城首页</title>
</head>
<body>
    <form id="form1" runat="server">
    <div class="header">
        <%-- the main navigation and the product menu that 043's 刷新网站 writes, read on each request (Mono does not recompile a page whose #include file changed) --%>
        <%= System.IO.File.ReadAllText(Server.MapPath("/shop/include/mainnav_items.aspx")) %>
        <uc:Current_MemberInfo ID="current_memberinfo1" runat="server" />
        <input type="text" id="keywords" /> <a href="javascript:location.href='product_searchtrans.aspx?keywords='+encodeURIComponent(document.getElementById('keywords').value);">搜索</a>
        <uc:Product_HotKeywords ID="product_hotkeywords1" runat="server" />
    </div>
    <div class="categories">
        <%= System.IO.File.ReadAllText(Server.MapPath("/shop/include/main_product_menu.aspx")) %>
    </div>
    <div class="products">
        <uc:Product_TopX_List ID="product_topx_list1" runat="server" />
    </div>
    <div class="flashsales">
        <uc:Flashsale_Activity_TopX_List ID="flashsale_activity_topx_list1" runat="server" Activity_Type="1" />
    </div>
    <div class="articles">
        <uc:Article_TopX_List ID="article_topx_list1" runat="server" />
    </div>
    <div class="friendlinks">
        <uc:Friendlink_TopX_List ID="friendlink_topx_list1" runat="server" />
    </div>
    </form>
</body>
</html>
