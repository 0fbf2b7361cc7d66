<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.leaderquery.sale_analysis_nav"
    CodeBehind="sale_analysis_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>销售分析</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="sale_jingyingqushi_byday.aspx">经营趋势（按日）</a>
        <a href="sale_jingyingqushi_month.aspx">经营趋势（按月）</a>
        <a href="sale_analysis_xiangmuxiaoshou.aspx">项目销售</a>
        <a href="fenleixiaoshou.aspx">分类销售</a>
        <a href="sale_analysis_fukuanfangshi.aspx">付款方式</a>
        <a href="sale_xiaofeidangci.aspx">消费档次</a>
        <a href="sale_analysis_huiyuanbanliqushi_byday.aspx">会员办理趋势（按日）</a>
        <a href="sale_analysis_huiyuanbanliqushi_bymonth.aspx">会员办理趋势（按月）</a>
    </form>
</body>
</html>
