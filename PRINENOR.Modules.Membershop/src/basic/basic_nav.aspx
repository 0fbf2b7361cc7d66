<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.basic_nav"
    CodeBehind="basic_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>基础资料</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="shop_editlist.aspx">门店管理</a> <a href="employee_editlist.aspx">员工管理</a> <a href="duty_editlist.aspx">职务管理</a> <a href="unit-list.aspx">计量单位</a> <a href="chargeitem_category_editlist.aspx">项目分类</a> <a href="producttype_editlist.aspx">商品类型</a> <a href="memberlevel_editlist.aspx">会员等级</a> <a href="member_extendcolumns_editlist.aspx">会员扩展字段</a> <a href="member_config.aspx">会员参数</a> <a href="merchant_editlist.aspx">商户管理</a> <a href="merchantcategory_editlist.aspx">商户分类</a> <a href="expresscompany_editlist.aspx">快递公司</a> <a href="shippingway_editlist.aspx">配送方式</a> <a href="areas_refresh.aspx">刷新地区</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
