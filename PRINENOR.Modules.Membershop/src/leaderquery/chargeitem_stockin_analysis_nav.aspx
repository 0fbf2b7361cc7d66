<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.chargeitem_stockin_analysis_nav"
    CodeBehind="chargeitem_stockin_analysis_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>入库分析</title>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="chargeitem_stockinsum_list.aspx">入库汇总（按项目）</a>
        <a href="chargeitem_stockinsum_byclass_list.aspx">入库汇总（按入库类型）</a>
        <a href="../goods/query/chargeitem_supplier_providesummary.aspx">供应商供货汇总</a>
        <a href="../goods/query/chargeitem_supplysource_analysis.aspx">商品供货渠道分析</a>
    </form>
</body>
</html>
