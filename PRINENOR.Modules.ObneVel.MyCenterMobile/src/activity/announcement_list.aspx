<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenterMobile.activity.announcement_list"
    CodeBehind="announcement_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>标题</th><th>发布日期</th><th>浏览次数</th></tr></HeaderTemplate><ItemTemplate><tr><td><a href="announcement_view.aspx?RID=<%# Eval("RID") %>"><%# Eval("Title") %></a></td><td><%# Eval("Release_Date") %></td><td><%# Eval("Hits") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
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
