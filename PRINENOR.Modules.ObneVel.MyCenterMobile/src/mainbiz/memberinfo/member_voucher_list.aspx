<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo.member_voucher_list"
    CodeBehind="member_voucher_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>使用标志</th><th>代金券编号</th><th>代金券名称</th><th>代金券面值</th><th>有效期-起始日期</th><th>有效期-过期日期</th><th>使用时间</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# PRINENOR.Modules.ObneVel.Core.Enums.VoucherConverter.VoucherUsingFlagConverter.Convert_Value_ToText(Eval("Using_Flag").ToString()) %></td><td><%# Eval("VoucherNo") %></td><td><%# Eval("Voucher_Name") %></td><td><%# Eval("Face_Value") %></td><td><%# Eval("Voucher_TakeEffect_Date") %></td><td><%# Eval("Voucher_Expire_Date") %></td><td><%# Eval("Used_Date") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <asp:DropDownList ID="ddlUsingFlag" runat="server" onchange="filterList()" />
        <asp:DropDownList ID="ddlExpiredFlag" runat="server" onchange="filterList()"><asp:ListItem Value="" Text="过期" /><asp:ListItem Value="0" Text="未过期" /><asp:ListItem Value="1" Text="已过期" /></asp:DropDownList>
    </form>
    <div id="divList"></div>
    <script type="text/javascript">
        function v(id) { var e = document.getElementById(id); return e ? e.value : ''; }
        function filterList() { location.search = '?usingflag=' + v('ddlUsingFlag') + '&expiredflag=' + v('ddlExpiredFlag'); }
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
