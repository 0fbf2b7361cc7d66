<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.chargeitem_sale_analysis_nav"
    CodeBehind="chargeitem_sale_analysis_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目销售分析</title>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="chargeitem_salerank_list.aspx">项目销售排行</a>
        <a href="sale_analysis_xiangmuxiaoshou.aspx">项目销售</a>
        <a href="sale_analysis_fenleixiaoshou.aspx">分类销售</a>
    </form>
</body>
</html>
