<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.walletcharge_analysis_nav"
    CodeBehind="walletcharge_analysis_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>充值分析</title>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="sale_analysis_chongzhiqushi_byday.aspx">充值趋势（按日）</a>
        <a href="sale_analysis_chongzhiqushi_bymonth.aspx">充值趋势（按月）</a>
        <a href="walletcharge_analysis_fukuanfangshi.aspx">付款方式</a>
    </form>
</body>
</html>
