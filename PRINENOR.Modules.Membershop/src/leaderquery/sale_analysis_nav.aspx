<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.leaderquery.sale_analysis_nav"
    CodeBehind="sale_analysis_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>销售分析</title>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="sale_jingyingqushi_byday.aspx">经营趋势（按日）</a>
        <a href="sale_jingyingqushi_month.aspx">经营趋势（按月）</a>
        <a href="sale_analysis_xiangmuxiaoshou.aspx">项目销售</a>
        <a href="sale_analysis_fenleixiaoshou.aspx">分类销售</a>
        <a href="sale_analysis_fukuanfangshi.aspx">付款方式</a>
        <a href="sale_xiaofeidangci.aspx">消费档次</a>
        <a href="sale_analysis_xiaofeiqunti.aspx">消费群体</a>
        <a href="member_consumestat_list.aspx">会员消费统计</a>
        <a href="merchant_trans_stat_list.aspx">商户交易统计</a>
        <a href="employee_commision_list.aspx">员工提成</a>
        <a href="walletcharge_analysis_nav.aspx">充值分析</a>
        <a href="pointcard_analysis_nav.aspx">计次卡分析</a>
        <a href="membercreate_analysis_nav.aspx">会员办理分析</a>
    </form>
</body>
</html>
