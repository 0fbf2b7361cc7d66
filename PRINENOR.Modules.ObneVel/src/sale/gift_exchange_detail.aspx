<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.gift_exchange_detail"
    CodeBehind="gift_exchange_detail.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>礼品兑换单明细</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td>代码</td><td>礼品</td><td>单位</td><td>分值</td><td>数量</td><td>积分</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F0}") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount", "{0:F0}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
        <a href="gift_exchange_editlist.aspx">礼品兑换单</a>
    </form>
</body>
</html>
