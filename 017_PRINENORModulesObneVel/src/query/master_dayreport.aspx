<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.query.master_dayreport"
    CodeBehind="master_dayreport.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>日报</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        门店 <prn:TextBox ID="txtShop" runat="server" />
        <asp:HiddenField ID="txtShop_hiddenValue" runat="server" /> <select onchange="document.getElementById('txtShop').value = this.value ? this.options[this.selectedIndex].text : ''; document.getElementById('txtShop_hiddenValue').value = this.value;"><option value="">门店</option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict().GetDataList("", "Shop_Code ASC").Rows) { %><option value="<%= r["Shop_Code"] %>"><%= r["Shop_Name"] %></option><% } %></select>
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        充值赠送合计 <span id="span_czzstotal" runat="server"></span>
        消费优惠合计 <span id="span_xfyhtotal" runat="server"></span>
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="查询" onclick="loadReport()" />
        <table id="tbReport"></table>
        <script type="text/javascript">
            // The report's figures (consume/master_dayreport_getstatdata.aspx) for the shop and dates chosen, one row a figure.
            function loadReport() {
                var xhr = new XMLHttpRequest(), d = null, el = function (id) { return document.getElementById(id); };
                xhr.open('GET', '../consume/master_dayreport_getstatdata.aspx?shopcode=' + encodeURIComponent(el('txtShop_hiddenValue').value) + '&begindate=' + encodeURIComponent(el('txtBeginDate').value) + '&enddate=' + encodeURIComponent(el('txtEndDate').value), false);
                xhr.send();
                try { d = JSON.parse(xhr.responseText); } catch (e) { el('tbReport').innerHTML = '<tr><td>' + xhr.responseText + '</td></tr>'; return; }
                var html = '';
                for (var k in d) html += '<tr><td>' + k + '</td><td>' + d[k] + '</td></tr>';
                el('tbReport').innerHTML = html;
                if (d.czzshj !== undefined) el('span_czzstotal').innerHTML = d.czzshj;
                if (d.xfyhhj !== undefined) el('span_xfyhtotal').innerHTML = d.xfyhhj;
            }
        </script>
    </form>
</body>
</html>
