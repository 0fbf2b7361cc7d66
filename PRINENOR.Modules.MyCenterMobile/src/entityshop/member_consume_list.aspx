<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.entityshop.member_consume_list"
    CodeBehind="member_consume_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><HeaderTemplate><table><tr><th>消费日期</th><th>流水号</th><th>门店单号</th><th>类型</th><th>消费金额</th><th>优惠金额</th><th>实付金额</th><th>支付方式</th><th>获得积分</th><th>门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Consume_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("BizNo") %></td><td><%# Eval("Merchant_BizNo") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.ConsumeBizTypeConverter.Convert_Value_ToText(Eval("Settle_Type").ToString()) %></td><td><%# Eval("Consume_Amount", "{0:F2}") %></td><td><%# Eval("Discount_Amount", "{0:F2}") %></td><td><%# Eval("Pay_Amount", "{0:F2}") %></td><td><%# Eval("PayType_Desc") %></td><td><%# Eval("Donate_Points", "{0:0}") %></td><td><%# Eval("Shop_Name") %></td></tr><asp:Repeater ID="rpItems" runat="server"><HeaderTemplate><tr><td></td><td colspan="9"><table><tr><th>项目</th><th>规格</th><th>单位</th><th>单价</th><th>数量</th><th>优惠</th><th>金额</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Name") %></td><td><%# Eval("Item_Spec") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity", "{0:0.##}") %></td><td><%# Eval("Discounts", "{0:F2}") %></td><td><%# Eval("Charges", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></td></tr></FooterTemplate></asp:Repeater></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:DropDownList ID="ddlChargeBizType" runat="server" />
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
