<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.voucher.voucher_allocate"
    CodeBehind="voucher_allocate.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>代金券分配门店</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <br />起始券号 <prn:TextBox ID="txtBeginNumber" runat="server" />
        截止券号 <prn:TextBox ID="txtEndNumber" runat="server" />
        <br />门店 <prn:TextBox ID="txtShop" runat="server" />
        <asp:HiddenField ID="txtShop_hiddenValue" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        门店代码 <select onchange="document.getElementById('txtShop_hiddenValue').value=this.value;document.getElementById('txtShop').value=this.options[this.selectedIndex].text"><option value="">选择门店</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict().GetDataList("", "Shop_Code ASC").Rows) { %><option value="<%= r["Shop_Code"] %>"><%= r["Shop_Name"] %></option><% } %></select>
        <br /><input type="button" value="分配" onclick="return postAct('add')" />
        <a href="voucher_editlist.aspx">代金券列表</a> <a href="voucher_instances.aspx?vouchercode=<%= HttpUtility.UrlEncode(Request.QueryString["vouchercode"]) %>">券号列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
