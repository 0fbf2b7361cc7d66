<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.master_dayreport"
    CodeBehind="master_dayreport.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>营业日报</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <br />日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="营业日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <br />充值赠送合计 <span id="span_czzstotal" runat="server"></span>
        消费优惠合计 <span id="span_xfyhtotal" runat="server"></span>
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <input type="button" value="查询" onclick="loadDayReport('master_dayreport_getstatdata.aspx', document.getElementById('hfShopCode').value)" />
        <table id="tbReport"></table>
    </form>
</body>
</html>
