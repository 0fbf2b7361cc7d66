<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.pointcard_analysis_nav"
    CodeBehind="pointcard_analysis_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡分析</title>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="pointcard_analysis_fukuanfangshi.aspx">付款方式</a>
        <a href="pointcard_salerank_list.aspx">计次卡销售排行</a>
        <a href="memberpointcard_remaining_list.aspx">计次卡余次</a>
    </form>
</body>
</html>
