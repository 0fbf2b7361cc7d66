<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.query.stat.walletcharge_analysis_fukuanfangshi"
    CodeBehind="walletcharge_analysis_fukuanfangshi.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>充值付款方式</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <table><tr><th>付款方式</th><th>金额</th></tr><asp:Repeater ID="rpMain" runat="server"><ItemTemplate><tr><td><%# Eval("PayType_Name") %></td><td><%# Eval("TotalCharges") %></td></tr></ItemTemplate></asp:Repeater></table>
        <asp:Label ID="lblHidden" runat="server" />
        日期 <prn:TextBox ID="txtBeginDate" runat="server" /> ~
        <prn:TextBox ID="txtEndDate" runat="server" />
        <input type="button" value="查询" onclick="location.href = '?issearch=1' + '&begindate=' + txtBeginDate.value + '&enddate=' + txtEndDate.value" />
        <asp:HiddenField ID="hfOrderBy" runat="server" />
        <a href="../../default.aspx">首页</a>
    </form>
</body>
</html>
