<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.appointment.item_list"
    CodeBehind="item_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><div class="row"><a href="item_view.aspx?itemID=<%# Eval("RID") %>"><%# Eval("Item_Name") %></a> <%# Eval("Price", "{0:F2}") %>/<%# Eval("Unit") %></div></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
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
