<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.member._default"
    CodeBehind="default.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>微信扫码</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        在微信中打开本页时，以下面签好的 wx.config 调用扫一扫，扫会员卡找会员；不在微信中时从会员查询找。
        <script type="text/javascript">var wxConfig = <%= configString %>;</script>
        <a href="member_editlist.aspx">会员查询</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
