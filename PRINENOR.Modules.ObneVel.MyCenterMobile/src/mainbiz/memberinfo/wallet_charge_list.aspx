<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo.wallet_charge_list"
    CodeBehind="wallet_charge_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>充值单号</th><th>充值金额</th><th>赠送金额</th><th>充值合计</th><th>支付方式</th><th>充值日期</th><th>操作员</th><th>门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("BizNo") %></td><td><%# Eval("Pay_Amount") %></td><td><%# Eval("Donate_Amount") %></td><td><%# Eval("Charge_Amount") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Charge_Date") %></td><td><%# Eval("Operator_Code") %></td><td><%# Eval("Shop_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
    </form>
    <div id="divList"></div>
    <script type="text/javascript">
        function v(id) { var e = document.getElementById(id); return e ? e.value : ''; }
        window.onload = function () {
            var x = new XMLHttpRequest();
            x.open('POST', '?act=PageTo');
            x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            x.onload = function () { document.getElementById('divList').innerHTML = x.responseText; };
            x.send('pageIndex=' + v('hfCurrPage') + '&rdCnt=' + v('hfRdCnt') + '&pageSize=' + v('hfPageSize')
                + '&sqlCondition=' + encodeURIComponent(v('hfSQLCondition')) + '&customArgs=' + encodeURIComponent(v('hfCustomArgs')));
        };
    </script>
</body>
</html>
