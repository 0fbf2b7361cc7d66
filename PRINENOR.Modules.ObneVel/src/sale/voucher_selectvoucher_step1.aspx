<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.voucher_selectvoucher_step1"
    CodeBehind="voucher_selectvoucher_step1.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>选择代金券</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td>代金券</td><td>领用数量</td><td>已发放数量</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Voucher_Code") %></td><td><%# Eval("Got_Quantity") %></td><td><%# Eval("Distributed_Quantity") %></td><td><a href="voucher_selectvoucher_step2.aspx?vouchercode=<%# Eval("Voucher_Code") %>">选择</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
    </form>
</body>
</html>
