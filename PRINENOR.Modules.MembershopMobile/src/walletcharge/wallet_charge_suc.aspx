<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.walletcharge.wallet_charge_suc"
    CodeBehind="wallet_charge_suc.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>充值成功</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        充值成功！
        <a href="step1.aspx">继续充值</a> <a href="list.aspx">充值记录（撤销）</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
