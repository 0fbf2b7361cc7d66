<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.account.accountbook_list"
    CodeBehind="accountbook_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>日期</th><th>原余额</th><th>本次金额</th><th>现余额</th><th>说明</th><th>门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Operate_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Pre_Amount", "{0:F2}") %></td><td><%# Eval("This_Amount", "{0:F2}") %></td><td><%# Eval("After_Amount", "{0:F2}") %></td><td><%# Eval("Remark") %></td><td><%# Eval("Shop_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <div id="list"></div>
        <script type="text/javascript">
            function hv(id) { var e = document.getElementById(id); return e ? e.value : ''; }
            window.onload = function () {
                var x = new XMLHttpRequest();
                x.open('POST', pageName + '?act=PageTo', true);
                x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                x.onload = function () { document.getElementById('list').innerHTML = x.responseText; };
                x.send('pageIndex=1&rdCnt=' + hv('hfRdCnt') + '&pageSize=' + hv('hfPageSize') + '&sqlCondition=' + encodeURIComponent(hv('hfSQLCondition')) + '&customArgs=' + encodeURIComponent(hv('hfCustomArgs')));
            };
        </script>
    </form>
</body>
</html>
