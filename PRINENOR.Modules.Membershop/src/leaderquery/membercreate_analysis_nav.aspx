<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.membercreate_analysis_nav"
    CodeBehind="membercreate_analysis_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员办理分析</title>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="sale_analysis_huiyuanbanliqushi_byday.aspx">会员办理趋势（按日）</a>
        <a href="sale_analysis_huiyuanbanliqushi_bymonth.aspx">会员办理趋势（按月）</a>
        <a href="member_createtype_stat.aspx">办卡方式统计</a>
        <a href="employee_introducedmember_list.aspx">员工发展会员</a>
        <a href="member_commission_log_list.aspx">会员推荐提成</a>
        <a href="member_commission_monthreport.aspx">会员推荐提成月报</a>
    </form>
</body>
</html>
