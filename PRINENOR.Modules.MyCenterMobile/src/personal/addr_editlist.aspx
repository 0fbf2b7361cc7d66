<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.personal.addr_editlist"
    CodeBehind="addr_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>收货地址</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><div class="row"><%# Eval("Customer_Name") %> <%# Eval("Customer_Mobile") %> <%# Eval("Province_Name") %><%# Eval("City_Name") %><%# Eval("District_Name") %><%# Eval("Address") %> <a href="addr_edit.aspx?rid=<%# Eval("RID") %>">修改</a> <a href="javascript:delAddr(<%# Eval("RID") %>)">删除</a></div></ItemTemplate></asp:Repeater>
        <a href="addr_edit.aspx">新增收货地址</a>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <div id="list"></div>
        <script type="text/javascript">
            function hv(id) { var e = document.getElementById(id); return e ? e.value : ''; }
            function delAddr(id) {
                var x = new XMLHttpRequest();
                x.open('POST', pageName + '?act=Del', true);
                x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                x.onload = function () { showResult(x.responseText.substring(2)); window.onload(); };
                x.send('keyValue=' + id);
            }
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
