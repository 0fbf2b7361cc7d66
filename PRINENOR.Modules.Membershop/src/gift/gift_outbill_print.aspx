<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_outbill_print"
    CodeBehind="gift_outbill_print.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <% if (billInfo != null) { %><table class="form"><tr><td><%= billInfo.Bill_No %></td><td><%= billInfo.Out_Class_Name %></td><td><%= billInfo.Receiver_Name %></td><td><%= billInfo.Bill_Amount %></td><td><%= billInfo.Register_Name %></td><td><%= billInfo.Register_Date %></td><td><%= billInfo.Remark %></td></tr></table><% } %>
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>编码</th><th>名称</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
