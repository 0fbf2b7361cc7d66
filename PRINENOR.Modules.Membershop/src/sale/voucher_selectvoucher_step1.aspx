<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.voucher_selectvoucher_step1"
    CodeBehind="voucher_selectvoucher_step1.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>选择代金券</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>代金券代码</th><th>代金券名称</th><th>代金券面值</th><th>限最低消费金额</th><th>领用数量</th><th>已发放数量</th><th>已用数量</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Voucher_Code") %>" /></td><td><%# Eval("Voucher_Code") %></td><td><%# Eval("Voucher_Name") %></td><td><%# Eval("Face_Value") %></td><td><%# Eval("Limit_MinConsumeAmount_PerBill") %></td><td><%# Eval("Got_Quantity") %></td><td><%# Eval("Distributed_Quantity") %></td><td><%# Eval("Used_Quantity") %></td><td><a href="voucher_selectvoucher_step2.aspx?vouchercode=<%# Eval("Voucher_Code") %>&amp;donateflag=0&amp;usingflag=0">选券号</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
    </form>
</body>
</html>
