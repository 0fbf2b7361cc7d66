<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.member.memberinfo.member_consume_nav"
    CodeBehind="member_consume_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>member_consume_nav</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <a href="member_chargebook_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">消费单据</a> <a href="member_consume_item_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">消费明细</a> <a href="member_point_consume_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">积分消费</a> <a href="member_chargeitem_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">会员项目</a> <a href="member_walletcharge_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">充值记录</a> <a href="member_walletwithdraw_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">提现记录</a> <a href="member_voucher_list.aspx?memberid=<%= HttpUtility.UrlEncode(Request.QueryString["memberid"]) %>">代金券</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
