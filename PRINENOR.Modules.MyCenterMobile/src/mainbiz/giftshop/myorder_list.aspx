<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.mainbiz.giftshop.myorder_list"
    CodeBehind="myorder_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate><div class="row"><a href="/mycenter/mobile/giftshop/order_view.aspx?orderID=<%# Eval("RID") %>"><%# Eval("Order_No") %></a> <%# Eval("Create_Date", "{0:yyyy-MM-dd HH:mm}") %> <%# Eval("Order_Costs", "{0:0}") %>积分 <%# PRINENOR.Modules.Membershop.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(Eval("Order_Status").ToString()) %></div><asp:Repeater ID="rpItems" runat="server"><ItemTemplate><div class="row"><%# Eval("Item_Name") %> × <%# Eval("Quantity", "{0:0}") %></div></ItemTemplate></asp:Repeater></ItemTemplate></asp:Repeater>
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
