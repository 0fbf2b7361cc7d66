<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.member.member_create_suc"
    CodeBehind="member_create_suc.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员办理成功</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        会员办理成功！
        <a href="member_create.aspx">继续办理</a> <a href="member_editlist.aspx">会员查询</a> <a href="../walletcharge/step1.aspx">钱包充值</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
