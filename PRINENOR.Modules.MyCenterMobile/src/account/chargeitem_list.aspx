<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.account.chargeitem_list"
    CodeBehind="chargeitem_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table><tr><th>类型</th><th>编码</th><th>名称</th><th>单位</th><th>数量</th><th>已用</th><th>到期日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(Eval("Item_Type").ToString()) %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Quantity", "{0:0.##}") %></td><td><%# Eval("Consumed_Quantity", "{0:0.##}") %></td><td><%# Eval("Expire_Date", "{0:yyyy-MM-dd HH:mm}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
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
