<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_importerrors"
    CodeBehind="member_importerrors.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>导入失败的记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><table class="listTable"><tr><td>会员姓名</td><td>会员卡号</td><td>手机号</td><td>导入失败原因</td></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("会员姓名") %></td><td><%# Eval("会员卡号") %></td><td><%# Eval("手机号") %></td><td><%# Eval("导入失败原因") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
