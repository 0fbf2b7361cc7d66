<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.chargeitem_stockout_analysis_nav"
    CodeBehind="chargeitem_stockout_analysis_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>出库分析</title>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="chargeitem_stockoutsum_list.aspx">出库汇总（按项目）</a>
        <a href="chargeitem_stockoutsum_byclass_list.aspx">出库汇总（按出库类型）</a>
        <a href="chargeitem_stockinsufficient_list.aspx">库存不足</a>
    </form>
</body>
</html>
