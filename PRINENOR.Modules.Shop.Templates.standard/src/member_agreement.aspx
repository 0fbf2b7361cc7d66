<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.member_agreement"
    CodeBehind="member_agreement.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>会员注册协议</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>会员注册协议</h3>
        <div class="agreement"><%= content %></div>
    </form>
</body>
</html>
