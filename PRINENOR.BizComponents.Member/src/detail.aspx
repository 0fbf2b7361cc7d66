<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_detail"
    CodeBehind="detail.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员详情</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <% string memberID = HttpUtility.UrlEncode(Request.QueryString["memberid"]); %>
        <a href="memberinfo/member_basicinfo.aspx?memberid=<%= memberID %>" target="ifrDetail">基本信息</a>
        <a href="memberinfo/member_accountbook_list.aspx?memberid=<%= memberID %>" target="ifrDetail">账户明细</a>
        <a href="memberinfo/member_pointbook_list.aspx?memberid=<%= memberID %>" target="ifrDetail">积分明细</a>
        <a href="memberinfo/member_consume_list.aspx?memberid=<%= memberID %>" target="ifrDetail">消费记录</a>
        <a href="memberinfo/member_consume_item_list.aspx?memberid=<%= memberID %>" target="ifrDetail">消费明细</a>
        <a href="memberinfo/member_order_list.aspx?memberid=<%= memberID %>" target="ifrDetail">商城订单</a>
        <a href="member_relationship_tree.aspx?memberid=<%= memberID %>" target="ifrDetail">关系树</a>
        <a href="/modules/membershop/member/memberinfo/member_consume_nav.aspx?memberid=<%= memberID %>" target="ifrDetail">消费充值</a>
        <a href="/modules/membershop/member/memberinfo/member_pointcard_nav.aspx?memberid=<%= memberID %>" target="ifrDetail">计次卡</a>
        <iframe name="ifrDetail" src="memberinfo/member_basicinfo.aspx?memberid=<%= memberID %>" style="width:100%;height:600px;border:0;"></iframe>
    </form>
</body>
</html>
